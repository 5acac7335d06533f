/*
 * Polls two configured folders for acceptance and rejection XML messages and applies each one,
 * through the client wrapper, to the document it references. Process loads settings from a
 * per-login file beside the assembly and hands each folder to ProcessAperaks. ProcessAperaks
 * deserializes every top-level XML file, fetches the document card, answers a pending transport
 * ticket if needed, and dispatches to AcceptDocument or RejectDocument. Acceptance either calls a
 * plain accept or builds a buyer title with CreateAcceptInfo, edits its XML in UpdateTitle and
 * sends it with a ticket. A finished file is moved into a Success or ProcessingError subfolder
 * beside it, and a file left in place is retried on the next run. Init must come before Process,
 * the settings control or saving, since all of them use the wrapper.
 */
using Connector.Common;
using Connector.Modules.PelroRo.Core.Aperaks;
using Connector.Modules.PelroRo.UI;
using Syletro.Eds.Api;
using Syletro.Eds.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

// ReSharper disable once CheckNamespace
namespace Connector.Modules.PelroRo.Core
{
	public sealed class PelroRoDocumentProcess : IPelroRoModule
	{
		private const string DocumentTypeCodeUcdDic = "UCD_DIC";
		private const string DocumentTypeCodeUcdCsf = "UCD_CSF";
		private const string DocumentTypeCodeUcdCsfDic = "UCD_CSF_DIC";
		private const string DocumentTypeCodeUpdDop = "UPD_DOP";
		private const string DocumentTypeCodeUpdSf = "UPD_SF";
		private const string DocumentTypeCodeUpdSfDop = "UPD_SF_DOP";

		private readonly ILogger _logger = new Logger();

		/// <summary>
		/// A document whose type code is outside this set is moved to the error folder before
		/// accept or reject is tried; in AcceptDocument, UPD_SF and UCD_CSF take the plain accept
		/// call and the other four take the signed title path.
		/// </summary>
		private readonly HashSet<string> _supportedDocumentTypes = new HashSet<string>
		{
			DocumentTypeCodeUcdDic,
			DocumentTypeCodeUcdCsf,
			DocumentTypeCodeUcdCsfDic,
			DocumentTypeCodeUpdDop,
			DocumentTypeCodeUpdSf,
			DocumentTypeCodeUpdSfDop,
		};
		private const string AcceptancePerson = "ФЛПрин";
		private const string FirstName = "Имя";
		private const string FullName = "ФИО";
		private const string LastName = "Фамилия";
		private const string MiddleName = "Отчество";
		/// <summary>
		/// A document file name containing this prefix selects SupportedSignerStatusNewUpd for
		/// non-UCD types.
		/// </summary>
		private const string NewUpdPrefix = "ON_NSCHFDOPPR";
		private const string NodeAcceptancePerson = "СвЛицПрин";
		private const string NodeType = "element";
		private const string OtherInfo = "ИныеСвед";
		private const string OtherPerson = "ИнЛицо";
		private const string PowersBase = "ОснДоверФЛ";
		private const string ProcessingErrorFolder = "ProcessingError";
		private const string ProcessingSuccessFolder = "Success";
		private const string XpathUcdFullname = "//ИнфПок/Подписант/ЮЛ/ФИО";
		private const string XpathUpd = "//СодФХЖ4/СвПрин";
		/// <summary>
		/// Set to empty in the constructor, so every node that UpdateTitle creates is in no
		/// namespace.
		/// </summary>
		private readonly string _namespaceUri;
		private IClientWrapper _clientWrapper;
		private PelroRoSettings _setting;
		private SettingControl _settingControl;
		private string _settingPath;
		/// <summary>
		/// Set while Process runs; a call that arrives during a run returns at once without doing
		/// anything.
		/// </summary>
		private bool _taskResult;
		/// <summary>
		/// Allowed signer statuses per title kind; CreateAcceptInfo replaces a PersonType outside
		/// the matching set with that kind's default.
		/// </summary>
		private static readonly HashSet<SignerStatus> SupportedSignerStatusNewUpd = new HashSet<SignerStatus>
		{
			SignerStatus.AuthorizedEntity,
			SignerStatus.AuthorizedIndividual,
			SignerStatus.GoodsBuyer,
			SignerStatus.BuyerInformationFile,
		};
		private static readonly HashSet<SignerStatus> SupportedSignerStatusUcd = new HashSet<SignerStatus>
		{
			SignerStatus.GoodsDealer,
			SignerStatus.SellerInformation,
			SignerStatus.AuthorizedEntity,
			SignerStatus.AuthorizedIndividual,
		};
		private static readonly HashSet<SignerStatus> SupportedSignerStatusUpd = new HashSet<SignerStatus>
		{
			SignerStatus.GoodsDealer,
			SignerStatus.SellerInformation,
			SignerStatus.AuthorizedEntity,
			SignerStatus.AuthorizedIndividual,
		};
		/// <summary>
		/// Error codes searched for in exception messages; when one appears, the file stays in the
		/// folder for the next run instead of moving to the error folder.
		/// </summary>
		private static readonly HashSet<string> ExpectedExceptions = new HashSet<string>
		{
			"ER-10330",
			"ER-10325",
			"ER-20006",
			"ER-20010",
		};
		/// <summary>
		/// Ticket types that, when found on a document and needing a reply, get a signed reply
		/// before the accept or reject step.
		/// </summary>
		private static readonly HashSet<TransportDocumentType> TransportDocumentTypes = new HashSet<TransportDocumentType>
		{
			TransportDocumentType.InvoiceProductUpdCorrection,
            TransportDocumentType.InvoiceProductUpd,
            TransportDocumentType.InvoiceProductUpdCorrectionNew,
            TransportDocumentType.InvoiceProductUpdNewFormat,
            TransportDocumentType.InvoiceProductUcdCorrection,
            TransportDocumentType.InvoiceProductUcd
		};

		public List<DocumentEventType> EventTypes { get; } = new List<DocumentEventType>();

		public PelroRoDocumentProcess()
		{
			_namespaceUri = string.Empty;
		}

		public bool HasOwnSettings => true;

		public string Name => "Настройки модуля для компании Леруа Мерлен";

		public UserControl UserControl => CreateUserControl();

		public bool UseSubscription => false;
		public string ProjectHashCode => ProjectHashCodes.PelroRo;

		public void Dispose()
		{
			_settingControl?.Dispose();
		}

		/// <summary>
		/// Persists the settings control's current values through SaveSettings.
		/// </summary>
		public void EventProcessed()
		{
			SaveSettings();
		}

		public void Init(IClientWrapper clientWrapper)
		{
			_clientWrapper = clientWrapper;
		}

		/// <summary>
		/// Settings are reloaded on each call, so values saved from the settings control apply to
		/// the next run. The accept folder is handled before the reject folder, and a missing
		/// folder is skipped. Any exception is logged and ends the run, and the finally block
		/// clears the busy flag.
		/// </summary>
		public void Process(CancellationToken cancellationToken)
		{
			if (_taskResult)
			{
				return;
			}

			// Cancellation is checked once, before the flag is set, so a cancelled call leaves the
			// flag untouched; the loops below do not check it again.
			cancellationToken.ThrowIfCancellationRequested();
			_taskResult = true;
			try
			{
				_setting = LoadSettings();
				if (_setting.EnableProcess)
				{
					_logger.Write("Обработка апераков в модуле Леруа Мерлен.");
					if (Directory.Exists(_setting.AperakAcceptFolder))
					{
						ProcessAperaks<AcceptXml>(_setting.AperakAcceptFolder);
					}

					if (Directory.Exists(_setting.AperakRejectFolder))
					{
						ProcessAperaks<RejectXml>(_setting.AperakRejectFolder);
					}

					_logger.Write("Обработка APERAK Леруа Мерлен завершено.");
				}
			}
			catch (Exception ex)
			{
				_logger.Write("Ошибка в модуле для компании Леруа Мерлен.", ex);
			}
			finally
			{
				_taskResult = false;
			}
		}

		/// <summary>
		/// Builds the buyer acceptance data. UCD_DIC and UCD_CSF_DIC get role Decor (3) and default
		/// status AuthorizedEntity; a file name with the new UPD prefix gets role Deal (1) and
		/// default GoodsBuyer; any other gets Deal and GoodsDealer. Example: PersonType 5 on a UCD
		/// document is not in the UCD set, so status becomes 3 and OrgAuthority is filled. fileName
		/// is the document's own file name, not the message file path.
		/// </summary>
		private static UniversalDocumentAcceptInfo CreateAcceptInfo(AcceptXml acceptXml, string documentTypeCode, string fileName)
		{
			bool isUcd = documentTypeCode == DocumentTypeCodeUcdCsfDic || documentTypeCode == DocumentTypeCodeUcdDic;
			var role = (int)(isUcd ? SignerRole.Decor : SignerRole.Deal);
			// The cast checks no range; a value such as 9 becomes an undefined enum value until
			// the set checks below replace it.
			SignerStatus status = (SignerStatus)acceptXml.PersonType;
			if (isUcd)
			{
				if (!SupportedSignerStatusUcd.Contains(status))
				{
					status = SignerStatus.AuthorizedEntity;
				}
			}
			else if (fileName.Contains(NewUpdPrefix))
			{
				if (!SupportedSignerStatusNewUpd.Contains(status))
				{
					status = SignerStatus.GoodsBuyer;
				}
			}
			else if (!SupportedSignerStatusUpd.Contains(status))
			{
				status = SignerStatus.GoodsDealer;
			}

			var signerInfo = new DocumentSignerInfo
			{
				SignerAuthority = new SignerAuthority
				{
					Condition = (int)status,
					Authority = "Должностные обязанности",
					AuthorityScope = role,
				}
			};

			// Only status 3 gets the extra organisation authority text.
			if (status == SignerStatus.AuthorizedEntity)
			{
				signerInfo.SignerAuthority.OrgAuthority = "Доверенность";
			}

			// A date parse failure propagates to the try in AcceptDocument, which moves the
			// message file to the error folder.
			var date = acceptXml.AcceptanceDate.GetCorrectDate();
			UniversalDocumentAcceptInfo universalDocumentAcceptInfo;
			var info = new UniversalDocumentAcceptInfo
			{
				DealSummary = acceptXml.Comment,
				Date = date,
				DocumentSigner = new[] { signerInfo },
			};
			universalDocumentAcceptInfo = info;
			// Only the two DOP codes carry an explicit accepted result code.
			if (documentTypeCode == DocumentTypeCodeUpdDop || documentTypeCode == DocumentTypeCodeUpdSfDop)
			{
				var acceptanceCode = new AcceptanceCode
				{
					ResultCode = AcceptanceResultCode.ACCEPTED,
				};
				universalDocumentAcceptInfo.AcceptanceCode = acceptanceCode;
			}

			return universalDocumentAcceptInfo;
		}

		/// <summary>
		/// Needs one of the two sign-accept actions; without them the file stays in place and is
		/// retried on the next run.
		/// </summary>
		private void AcceptDocument(AcceptXml acceptXml, Document document, string fileName)
		{
			if (!document.Actions.HasFlag(Actions.SignAccept) && !document.Actions.HasFlag(Actions.SignAcceptDirectum))
			{
				_logger.Write($"Документ {document.Id} не имеет из доступных действий принятие. Обработка документа отложена.");
				return;
			}

			// The filter drops UPD_SF and UCD_CSF, so those two codes take the plain accept branch
			// and the remaining four take the signed title path.
			if (!_supportedDocumentTypes.Where(x => x != DocumentTypeCodeUpdSf && x != DocumentTypeCodeUcdCsf).Contains(document.DocumentTypeCode))
			{
				if (_clientWrapper.AcceptDocument(document))
				{
					AddCommentToDocument(acceptXml.DocumentId, acceptXml.Comment);
					MoveFileUnderProcessing(fileName, "Документ принят", ProcessingSuccessFolder);
				}
				else
				{
					MoveFileUnderProcessing(fileName, "Документ не принят", ProcessingErrorFolder);
				}
			}
			else
			{
				// The title path needs the configured certificate; without it the file goes to the
				// error folder.
				if (!_clientWrapper.CertificateInfo.IsExists)
				{
					_logger.Write("Не найден сертификат с отпечатком " + _clientWrapper.CertificateInfo.Thumbprint);
					MoveFileUnderProcessing(fileName, "Документ не принят", ProcessingErrorFolder);
					return;
				}

				UniversalDocumentAcceptInfo acceptInfo;
				try
				{
					_logger.Write($"Формирование титула покупателя для документа с id {document.Id}.");
					acceptInfo = CreateAcceptInfo(acceptXml, document.DocumentTypeCode, document.Filename);
				}
				catch (Exception ex)
				{
					_logger.Write("Ошибка создания титула.", ex);
					MoveFileUnderProcessing(fileName, "Документ не принят", ProcessingErrorFolder);
					return;
				}

				// A null result returns without moving the file, so the message is retried on the
				// next run.
				var fileContent = _clientWrapper.CreateDocumentAcceptTitleForUpdAndUcd(document.Id, acceptInfo);
				if (fileContent == null)
				{
					return;
				}

				_logger.Write("Редактирование титула покупателя.");
				// UpdateTitle logs and returns null when the XML cannot be edited.
				fileContent.Content = UpdateTitle(acceptXml, fileContent,
					document.DocumentTypeCode);
				try
				{
					// The date is parsed again here only for the log line; a failure returns and
					// leaves the file in place.
					var date = acceptXml.AcceptanceDate.GetCorrectDate();
					_logger.Write(
						$"Получение квитанции для документа Id = {document.Id}, Number = {document.Number}, по сертификату {_clientWrapper.CertificateInfo.Thumbprint} на дату {date} прошло успешно.");
				}
				catch (Exception ex)
				{
					_logger.Write($"Не удалось преобразовать дату принятия товара [{acceptXml.AcceptanceDate}].", ex);
					return;
				}

				// On success the message comment is added before the file is moved to Success, as
				// in the plain branch.
				if (_clientWrapper.AcceptDocumentWithTicket(fileContent, document.Id))
				{
					AddCommentToDocument(acceptXml.DocumentId, acceptXml.Comment);
					MoveFileUnderProcessing(fileName, "Документ принят", ProcessingSuccessFolder);
				}
				else
				{
					MoveFileUnderProcessing(fileName, "Документ не принят", ProcessingErrorFolder);
				}
			}
		}

		/// <summary>
		/// A failed comment insert is only logged, so the accept result and the file move still
		/// stand.
		/// </summary>
		private void AddCommentToDocument(long documentId, string comment)
		{
			try
			{
				_clientWrapper.ComClient.AddDocumentComment(documentId, comment,
					DocumentCommentVisibility.WithinOrganisation);
			}
			catch (Exception ex)
			{
				_logger.Write($"Ошибка вставки комментария в документ с Id {documentId}.", ex);
			}
		}

		/// <summary>
		/// Writes a default settings file when none exists at _settingPath; a write failure is only
		/// logged.
		/// </summary>
		private void CreateSettingFile()
		{
			_setting = new PelroRoSettings();
			try
			{
				using (var writer = new StreamWriter(_settingPath))
				{
					var serializer3 = new XmlSerializer(typeof(PelroRoSettings));
					var namespaces = new XmlSerializerNamespaces();
					serializer3.Serialize(writer, _setting, namespaces);
					_logger.Write(
						"Настройки модуля обработки УПД и УКД для компании Леруа Мерлен сохранены успешно");
				}
			}
			catch (Exception ex)
			{
				_logger.Write("Ошибка сохранения настроек в xml.", ex);
			}
		}

		/// <summary>
		/// Creates the settings control once and fills it from the settings file; later calls
		/// return the same instance, which SaveSettings reads back.
		/// </summary>
		private UserControl CreateUserControl()
		{
			if (_settingControl == null)
			{
				_settingControl = new SettingControl();
				_settingControl.Init(LoadSettings());
			}

			return _settingControl;
		}

		/// <summary>
		/// The settings file sits in a folder named by the connector login under the assembly's
		/// directory, so each login has its own file; the path is kept in _settingPath for
		/// SaveSettings.
		/// </summary>
		private PelroRoSettings LoadSettings()
		{
			var settingsDirectory = Path.Combine(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)
				?? throw new InvalidOperationException(), "Courier"), _clientWrapper.AccountConfigurations.ConnectorLogin);
			_settingPath = Path.Combine(settingsDirectory, "LMSettings.xml");
			if (_settingPath != null && !File.Exists(_settingPath))
			{
				CreateSettingFile();
			}

			_logger.Write("Настройки модуля файл " + _settingPath);
			// A null deserialization result yields default settings.
			return Utils.DeserializeFromFile<PelroRoSettings>(_settingPath) ?? new PelroRoSettings();
		}

		/// <summary>
		/// Moves the file into the named subfolder of its own directory and logs the reason
		/// together with both paths; a missing source file only logs the reason with a not-found
		/// note.
		/// </summary>
		private void MoveFileUnderProcessing(string fullFileName, string reason, string processingFolder)
		{
			if (File.Exists(fullFileName))
			{
				var directoryName = Path.GetDirectoryName(fullFileName);
				var fileName = Path.GetFileName(fullFileName);
				if (directoryName != null)
				{
					var fullPath = Path.Combine(directoryName, processingFolder, fileName);
					fullPath = CommonHelper.GetFreeFileName(fullPath);
					File.Move(fullFileName, fullPath);
					reason = reason + " " + fullFileName + ", XML файл перемещён по адресу " + fullPath;
				}
			}
			else
			{
				reason = reason + " Файл не найден [" + fullFileName + "].";
			}

			_logger.Write(reason);
		}

		/// <summary>
		/// Handles every .xml file directly in the folder, one at a time; exceptions are caught per
		/// file, so one failing file does not stop the rest.
		/// </summary>
		private void ProcessAperaks<T>(string aperakFolder) where T : class, IAperak
		{
			var files = Directory.GetFiles(aperakFolder, FileExtensions.GetSearchPatternByFileExtension(".xml"), SearchOption.TopDirectoryOnly);
			foreach (var f in files)
			{
				_logger.Write("Обработка файла " + f + ".");
				var aperak = Utils.DeserializeFromFile<T>(f);
				// An unreadable file goes straight to the error folder.
				if (aperak == null)
				{
					MoveFileUnderProcessing(f, "Не удалось прочитать XML файл", ProcessingErrorFolder);
				}
				else
				{
					try
					{
						_logger.Write($"Получение документа с Id {aperak.DocumentId}");
						var (isError, document) = _clientWrapper.GetDocumentCard(aperak.DocumentId);
						if (document == null)
						{
							// A fetch error leaves the file for the next run, while a document
							// that is simply unavailable moves the file to the error folder.
							if (isError)
							{
								_logger.Write($"Ошибка при получении карточки документа id [{aperak.DocumentId}] из СФЕРА Курьер. Обработка документа отложена.");
							}
							else
							{
								MoveFileUnderProcessing(f, $"Документ id [{aperak.DocumentId}] недоступен в СФЕРА Курьер.", ProcessingErrorFolder);
							}

							continue;
						}

						if (!_supportedDocumentTypes.Contains(document.DocumentTypeCode))
						{
							MoveFileUnderProcessing(f, "Тип документа [" + document.DocumentTypeCode + "] не поддерживается.",
								ProcessingErrorFolder);
							continue;
						}

						// With docflow completed, an accept message is moved to the error folder,
						// while a reject still goes to RejectDocument, which moves it if no reject
						// action exists.
						if (document.IsDocflowCompleted)
						{
							switch (aperak)
							{
								case AcceptXml _:
									MoveFileUnderProcessing(f, $"Документооборот по документу id [{document.Id}] завершен.", ProcessingErrorFolder);
									break;
								case RejectXml rejectXml:
									RejectDocument(rejectXml, document, f);
									break;
							}
						}
						else
						{
							// Only the first ticket of a transport type is considered; it is
							// fetched again in full before NeedReply and DocumentId are checked.
							var ticket = _clientWrapper.ComClient.TicketsGet(document.Id, false, false).FirstOrDefault(t => TransportDocumentTypes.Contains(t.Type));
							if (ticket != null)
							{
								ticket = _clientWrapper.ComClient.TicketGet(ticket.Id, false, false);
								if (ticket != null && ticket.NeedReply && ticket.DocumentId != null)
								{
									// After a successful signed reply the card is reloaded, so
									// that the actions checked below come from the current state.
									if (_clientWrapper.CreateSignedTicketReply(ticket))
									{
										(isError, document) = _clientWrapper.GetDocumentCard(document.Id);
										if (document == null)
										{
											if (isError)
											{
												_logger.Write($"Ошибка при получении карточки документа id [{aperak.DocumentId}] из СФЕРА Курьер. Обработка документа отложена.");
											}
											else
											{
												MoveFileUnderProcessing(f, $"Документ id [{aperak.DocumentId}] недоступен в СФЕРА Курьер.", ProcessingErrorFolder);
											}

											continue;
										}
									}
								}
							}

							_logger.Write($"Доступные действия для документа id [{document.Id}]: {document.Actions}.");
							switch (aperak)
							{
								case AcceptXml acceptXml:
									AcceptDocument(acceptXml, document, f);
									break;
								case RejectXml reject:
									RejectDocument(reject, document, f);
									break;
							}
						}
					}
					catch (Exception ex)
					{
						_logger.Write("Ошибка при обработке аперака " + f + ".", ex);
						// Expected error codes in the message leave the file for retry; any other
						// failure moves it to the error folder.
						if (!ExpectedExceptions.Any(x => ex.Message.Contains(x)))
						{
							MoveFileUnderProcessing(f, "Ошибка при обработке аперака " + f + ".", ProcessingErrorFolder);
						}
					}
				}
			}
		}

		/// <summary>
		/// Rejects with a request for clarification, using the reason from the message as the
		/// comment.
		/// </summary>
		private void RejectDocument(RejectXml rejectXml, Document document, string fileName)
		{
			if (string.IsNullOrEmpty(rejectXml.RejectReason))
			{
				MoveFileUnderProcessing(fileName, "В XML файле на отклонение пустой комментарий.", ProcessingErrorFolder);
			}
			else
			{
				// Proceeds only when both Remove and RemoveWithComment are set; otherwise a
				// completed document's file is moved to the error folder and an active one's file
				// waits for the next run.
				if (!document.Actions.HasFlag(Actions.Remove) || !document.Actions.HasFlag(Actions.RemoveWithComment))
				{
					if (document.IsDocflowCompleted)
					{
						MoveFileUnderProcessing(fileName, $"Ошибка отклонения документа. Документ id [{document.Id}] с завершенным документооборотом не имеет доступного действия для отклонения.", ProcessingErrorFolder);
						return;
					}
					_logger.Write($"Документ id [{document.Id}] не имеет доступного действия для отклонения. Обработка документа отложена.");
					return;
				}

				// требуется уточнение из документооборота
				if (_clientWrapper.RejectWithRequestClarification(document.Id, rejectXml.RejectReason))
				{
					MoveFileUnderProcessing(fileName, "Успешно обработан", ProcessingSuccessFolder);
				}
				else
				{
					MoveFileUnderProcessing(fileName, "Ошибка отклонения документа", ProcessingErrorFolder);
				}
			}
		}

		/// <summary>
		/// Reads the current values from the settings control and overwrites the file at the path
		/// last set by LoadSettings; a write failure is logged with its stack trace.
		/// </summary>
		private void SaveSettings()
		{
			// Going through UserControl creates the control if it is absent, and creating it loads
			// the settings file first.
			_setting = ((SettingControl)UserControl).GetSettings();
			try
			{
				using (var writer = new StreamWriter(_settingPath))
				{
					var serializer3 = new XmlSerializer(typeof(PelroRoSettings));
					var namespaces = new XmlSerializerNamespaces();
					serializer3.Serialize(writer, _setting, namespaces);
					_logger.Write(
						"Настройки модуля обработки УПД и УКД для компании Леруа Мерлен сохранены успешно.");
				}
			}
			catch (Exception ex)
			{
				_logger.Write(
					"Ошибка сохранения настроек в xml. Message " + ex.Message + " StackTrace " + ex.StackTrace, ex);
			}
		}

		/// <summary>
		/// Loads the generated title XML with resolvers disabled, inserts the acceptance person's
		/// name and serializes it again. For UCD codes the last, first and middle name attributes
		/// are set on the existing signer node. For other codes a nested person subtree, with a
		/// powers-basis attribute and a name element, is appended under the UPD node. Any failure
		/// is logged and null is returned.
		/// </summary>
		private byte[] UpdateTitle(AcceptXml acceptXml, FileContent updTicket, string documentTypeCode)
		{
			byte[] result = null;
			try
			{
				var xmlDocument = new XmlDocument { XmlResolver = null };
				using (MemoryStream ms = new MemoryStream(updTicket.Content))
				{
					using (XmlReader reader = XmlReader.Create(ms, new XmlReaderSettings { XmlResolver = null }))
					{
						xmlDocument.Load(reader);
					}
				}

				var isUcd = documentTypeCode == DocumentTypeCodeUcdDic || documentTypeCode == DocumentTypeCodeUcdCsfDic;
				var xpath = isUcd ? XpathUcdFullname : XpathUpd;
				// If the node is missing, the null-conditional calls skip attaching, and that part
				// of the title is saved unchanged.
				var nodeCreamPerson = xmlDocument.SelectSingleNode(xpath);
				var fullName = xmlDocument.CreateNode(NodeType, FullName, _namespaceUri);
				// GetPerson resolves the acceptance person string using the client wrapper; its
				// three name parts fill the attributes below.
				var person = acceptXml.AcceptancePerson.GetPerson(_clientWrapper);
				var lastNameAttribute = xmlDocument.CreateAttribute(LastName);
				lastNameAttribute.Value = person.LastName;
				var firstNameAttribute = xmlDocument.CreateAttribute(FirstName);
				firstNameAttribute.Value = person.FirstName;
				var middleNameAttribute = xmlDocument.CreateAttribute(MiddleName);
				middleNameAttribute.Value = person.MiddleName;
				if (isUcd)
				{
					nodeCreamPerson?.Attributes?.SetNamedItem(lastNameAttribute);
					nodeCreamPerson?.Attributes?.SetNamedItem(firstNameAttribute);
					nodeCreamPerson?.Attributes?.SetNamedItem(middleNameAttribute);
				}
				else
				{
					var supplyChainProcInformationPerson = xmlDocument.CreateNode(NodeType, NodeAcceptancePerson, _namespaceUri);
					nodeCreamPerson?.AppendChild(supplyChainProcInformationPerson);
					var otherPerson = xmlDocument.CreateNode(NodeType, OtherPerson, _namespaceUri);
					supplyChainProcInformationPerson.AppendChild(otherPerson);
					var acceptancePerson = xmlDocument.CreateNode(NodeType, AcceptancePerson, _namespaceUri);
					otherPerson.AppendChild(acceptancePerson);
					var powersBaseNode = xmlDocument.CreateAttribute(PowersBase);
					// Without a warranty number, the basis falls back to the same fixed duties
					// text used in CreateAcceptInfo.
					powersBaseNode.Value = string.IsNullOrEmpty(acceptXml.WarrantyNumber) ? "Должностные обязанности" : acceptXml.WarrantyNumber;
					acceptancePerson.Attributes?.SetNamedItem(powersBaseNode);
					// The warranty date becomes an extra info attribute only when present.
					if (!string.IsNullOrEmpty(acceptXml.WarrantyDate))
					{
						var otherInfo = xmlDocument.CreateAttribute(OtherInfo);
						otherInfo.Value = acceptXml.WarrantyDate;
						acceptancePerson.Attributes?.SetNamedItem(otherInfo);
					}

					fullName.Attributes?.SetNamedItem(lastNameAttribute);
					fullName.Attributes?.SetNamedItem(firstNameAttribute);
					fullName.Attributes?.SetNamedItem(middleNameAttribute);
					acceptancePerson.AppendChild(fullName);
				}

				using (var stream = new MemoryStream())
				{
					xmlDocument.Save(stream);
					result = stream.ToArray();
				}
			}
			catch (Exception ex)
			{
				_logger.Write("Ошибка обновление данных титула покупателя с updTicket.Filename - " + updTicket.Filename + ".", ex);
			}

			return result;
		}
	}
}
