/*
 * Reads new document events from a local SQLite store and keeps only create, send and
 * ticket-creation events. Depending on settings loaded at the start of each run, it saves incoming
 * documents and the matching tickets as zip files into configured folders, and marks events
 * processed through the subscription event manager. Process runs the steps in a fixed order:
 * DownloadDocuments for INVOICE-typed events, then DownloadTickets for all events, then every
 * event is marked processed again under the download-documents module's type. Ids of events whose
 * document save threw are kept in _failedDocumentEvents, and DownloadTickets skips those ids. Init
 * must run before Process, because Init sets the client wrapper and the table prefix.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Connector.Common;
using Connector.Modules.Calmelor.UI;
using Syletro.Eds.Api;
using Syletro.Eds.Core;
using Ninject;
using Sphere.Shared.Core;

namespace Connector.Modules.Calmelor.Core
{
	public sealed class CalmelorProcess : ICalmelorModule
	{
		/// <summary>
		/// Stage number passed to ChangeRoute when a document's route has a stage with no user, so
		/// the current login takes that stage.
		/// </summary>
		private const int FirstRouteStage = 1;
		private readonly ISqliteDatabase _database;

		/// <summary>
		/// Ticket types saved for incoming documents; any other type makes DownloadTicket return
		/// true without saving.
		/// </summary>
		private readonly HashSet<ExtendedDocumentType> _documentTypesIncomingTickets =
			new HashSet<ExtendedDocumentType>
			{
				ExtendedDocumentType.INVOICE,
				ExtendedDocumentType.IN_UPD_SF_KORR,
				ExtendedDocumentType.IN_UCD_CSF,
				ExtendedDocumentType.IN_UCD_CSF_KORR,
				ExtendedDocumentType.IN_UCD_CSF_DIC,
				ExtendedDocumentType.IN_UPD_SF,
				ExtendedDocumentType.UCD_CSF
			};

		/// <summary>
		/// Outgoing ticket types that are saved for documents with code UPD_DOP or UCD_DIC.
		/// </summary>
		private readonly HashSet<ExtendedDocumentType> _documentTypesUpdInfoAndUcdDic =
			new HashSet<ExtendedDocumentType>
			{
				ExtendedDocumentType.UCD_DIC,
				ExtendedDocumentType.UPD_DOP
			};

		/// <summary>
		/// Outgoing ticket types that are saved for documents with code UPD_SF or UCD_CSF.
		/// </summary>
		private readonly HashSet<ExtendedDocumentType> _documentTypesUpdInvoiceAndUcdInvoice =
			new HashSet<ExtendedDocumentType>
			{
				ExtendedDocumentType.UPD_DOP,
				ExtendedDocumentType.UPD_SF,
				ExtendedDocumentType.UPD_DOP_SF,
				ExtendedDocumentType.UCD_DOP_CSF,
				ExtendedDocumentType.UCD_CSF
			};

		/// <summary>
		/// Outgoing ticket types that are saved for documents with code UPD_SF_DOP or UCD_CSF_DIC.
		/// </summary>
		private readonly HashSet<ExtendedDocumentType> _documentTypesUpdInvoiceInfoAndUcdInvoiceDic =
			new HashSet<ExtendedDocumentType>
			{
				ExtendedDocumentType.UCD_DIC,
				ExtendedDocumentType.UPD_DOP,
				ExtendedDocumentType.UPD_SF,
				ExtendedDocumentType.UPD_DOP_SF,
				ExtendedDocumentType.UPD_SF_DOP,
				ExtendedDocumentType.UCD_DOP_CSF,
				ExtendedDocumentType.UCD_CSF
			};

		private IClientWrapper _clientWrapper;
		private UI.CalmelorSettings _settings;
		private UI.SettingControl _settingControl;
		/// <summary>
		/// True while Process is running; a call that arrives during a run returns at once.
		/// </summary>
		private bool _taskResult;
		/// <summary>
		/// Holds ids of events whose document save threw in DownloadDocuments, so DownloadTickets
		/// does not mark them processed.
		/// </summary>
		private readonly HashSet<long> _failedDocumentEvents = new HashSet<long>();

		/// <summary>
		/// Process keeps only events whose type is one of the three added here.
		/// </summary>
		public CalmelorProcess(ISqliteDatabase database)
		{
			_database = database;
			EventTypes.Add(DocumentEventType.Create);
			EventTypes.Add(DocumentEventType.Send);
			EventTypes.Add(DocumentEventType.CreateTicket);
		}

		public List<DocumentEventType> EventTypes { get; } = new List<DocumentEventType>();
		public bool HasOwnSettings => true;
		public string Name => "Настройки модуля для компании Pelbevel";
		/// <summary>
		/// Each access goes through CreateUserControl, which builds the control once and then
		/// returns the cached instance.
		/// </summary>
		public System.Windows.Forms.UserControl UserControl => CreateUserControl();
		public bool UseSubscription => true;
		public string ProjectHashCode => ProjectHashCodes.Calmelor;

		public void Dispose()
		{
			_settingControl?.Dispose();
			_database.Dispose();
		}

		public void EventProcessed()
		{
			// Saves whatever the settings control currently holds; if the control was not built
			// yet, reading UserControl builds it from the stored settings first.
			Helper.SaveSettings(((UI.SettingControl)UserControl).GetSettings(), _clientWrapper);
		}

		public void Init(IClientWrapper clientWrapper)
		{
			_clientWrapper = clientWrapper;
			// Database table names get the connector login as a prefix, so the later event queries
			// run against this account's tables.
			_database.SetTableNamePrefix(_clientWrapper.AccountConfigurations.ConnectorLogin);
		}

		public void Process(CancellationToken cancellationToken)
		{
			if (_taskResult) return;
			_taskResult = true;
			try
			{
				cancellationToken.ThrowIfCancellationRequested();

				// Settings are reloaded on every run, so changes take effect on the next call.
				_settings = Helper.LoadSettings(_clientWrapper);

				var documentEvents = _database
					.GetNewEvents()
					.Where(x => EventTypes.Contains(x.EventType))
					.ToList();

				if (!documentEvents.Any())
				{
					return;
				}

				var manager = CalmelorModule.Kernel.Get<ISubscriptionEventManager>();
				// With processing disabled, every filtered event is marked processed and nothing
				// is downloaded.
				if (!_settings.EnableProcess)
				{
					SetEventsProcessed(documentEvents, manager);
					return;
				}

				// Documents are saved only when incoming-document processing is on and both the
				// folder and the file name mask are set.
				if (_settings.ProcessInDocuments && !string.IsNullOrEmpty(_settings.InDocumentFolder) &&
				    !string.IsNullOrEmpty(_settings.InDocumentFileNameMask))
				{
					DownloadDocuments(documentEvents, manager, cancellationToken);
				}

				DownloadTickets(documentEvents, manager, cancellationToken);

				// Runs for every filtered event, whatever happened to it in the earlier steps.
				SetEventsProcessedByDownloadDocumentsConnectorModule(documentEvents, manager, cancellationToken);
			}
			catch (OperationCanceledException)
			{
				Logger.Write("Завершение работы модуля по причине отмены выполнения.");
			}
			catch (Exception e)
			{
				Logger.Write("Ошибка в модуле для компании Pelbevel.", e);
			}
			finally
			{
				// Clearing the flag in finally means a cancelled or failed run does not block
				// later calls.
				_taskResult = false;
			}
		}

		private void SetEventsProcessedByDownloadDocumentsConnectorModule(
			IEnumerable<DocumentEvent> documentEvents,
			ISubscriptionEventManager manager,
			CancellationToken cancellationToken)
		{
			var downloadDocumentsModule = CalmelorModule.Kernel.Get<IDownloadDocument>();
			foreach (var documentEvent in documentEvents)
			{
				cancellationToken.ThrowIfCancellationRequested();
				manager.SetEventProcessed(
					documentEvent.Id,
					documentEvent.EventType,
					downloadDocumentsModule.GetType(),
					_clientWrapper.AccountConfigurations.ConnectorLogin,
					_database);
			}
		}

		private System.Windows.Forms.UserControl CreateUserControl()
		{
			if (_settingControl != null) return _settingControl;
			_settingControl = new UI.SettingControl(_clientWrapper);
			_settingControl.Init(Helper.LoadSettings(_clientWrapper));
			return _settingControl;
		}

		private void DownloadDocuments(
			ICollection<DocumentEvent> documentEvents,
			ISubscriptionEventManager manager,
			CancellationToken cancellationToken)
		{
			Ensure.NotNull(documentEvents, nameof(documentEvents));

			// Only events whose ExtendedTicketType is INVOICE are considered for saving a
			// document.
			var documents = documentEvents.Where(x => x.ExtendedTicketType == ExtendedDocumentType.INVOICE);
			foreach (var documentEvent in documents)
			{
				cancellationToken.ThrowIfCancellationRequested();
				try
				{
					var (hasErrors, document) = _clientWrapper.GetDocument(documentEvent.DocumentId);
					// A document that cannot be loaded is logged and skipped, and its event is not
					// marked processed here.
					if (hasErrors || document == null)
					{
						Logger.Write(
							$"Не удалось загрузить документ с id [{documentEvent.DocumentId}].");
						continue;
					}

					// Only Send events for documents from another company are saved; every other
					// event goes straight to being marked processed.
					if (document.SenderId != _clientWrapper.CompanyId &&
					    documentEvent.EventType == DocumentEventType.Send)
					{
						var documentRouteStage =
							_clientWrapper.ComClient.DocumentRoute(documentEvent.DocumentId).ToList();
						// If any route stage has no assigned or processing user, only the two
						// combined type codes are rerouted to the current login and then saved.
						// Otherwise the document is saved only if the current login appears on
						// some stage.
						if (RouteHasNoStageWithAnyUser(documentRouteStage))
						{
							if (document.DocumentTypeCode == "UPD_SF_DOP" ||
							    document.DocumentTypeCode == "UCD_CSF_DIC")
							{
								_clientWrapper.ChangeRoute(
									document.Id,
									FirstRouteStage,
									_clientWrapper.AccountConfigurations.Login,
									UserDirectory.Contractors_ART);
								SaveDocumentByFolder(document);
							}
						}
						else if (RouteHasStageWithCurrentUser(
							documentRouteStage,
							_clientWrapper.AccountConfigurations.Login))
						{
							SaveDocumentByFolder(document);
						}
					}

					manager.SetEventProcessed(
						documentEvent.Id,
						documentEvent.EventType,
						GetType(),
						_clientWrapper.AccountConfigurations.ConnectorLogin,
						_database);
				}
				catch (Exception e)
				{
					// The event is not marked processed, and its id makes DownloadTickets skip it
					// in this run.
					_failedDocumentEvents.Add(documentEvent.Id);
					Logger.Write(
						$"Произошла ошибка загрузки документа [{documentEvent.DocumentId}] из СФЕРА Курьер.",
						e);
				}
			}
		}

		private void DownloadTickets(
			ICollection<DocumentEvent> documentEvents,
			ISubscriptionEventManager manager,
			CancellationToken cancellationToken)
		{
			Ensure.NotNull(documentEvents, nameof(documentEvents));

			var connectorLogin = _clientWrapper.AccountConfigurations.ConnectorLogin;
			foreach (var documentEvent in documentEvents)
			{
				cancellationToken.ThrowIfCancellationRequested();
				// An event whose document failed to save stays open, so the document is tried again.
				if (_failedDocumentEvents.Contains(documentEvent.Id)) continue;
				// Events with no ticket need no work and are marked processed at once.
				if (!documentEvent.TicketId.HasValue)
				{
					manager.SetEventProcessed(
						documentEvent.Id,
						documentEvent.EventType,
						GetType(),
						connectorLogin,
						_database);
					continue;
				}

				var ticket = _clientWrapper.ComClient.
					TicketGet(documentEvent.TicketId.Value, false, false);

				// A ticket that cannot be fetched also marks the event processed, so the event is
				// not tried again.
				if (ticket == null)
				{
					manager.SetEventProcessed(
						documentEvent.Id,
						documentEvent.EventType,
						GetType(),
						connectorLogin,
						_database);
					continue;
				}

				// Follows the same route rules as DownloadDocuments, but the reroute branch
				// applies only to INVOICE or IN_UPD_SF tickets.
				var documentRouteStage = _clientWrapper.ComClient.DocumentRoute(documentEvent.DocumentId);
				if (RouteHasNoStageWithAnyUser(documentRouteStage))
				{
					if (ticket.ExtendedType == ExtendedDocumentType.INVOICE
					    || ticket.ExtendedType == ExtendedDocumentType.IN_UPD_SF)
					{
						var document = _clientWrapper.GetDocument(documentEvent.DocumentId).document;
						// A missing document leaves the event unmarked.
						if (document == null) continue;
						if (document.DocumentTypeCode == "UPD_SF_DOP" ||
						    document.DocumentTypeCode == "UCD_CSF_DIC")
						{
							_clientWrapper.ChangeRoute(
								document.Id,
								FirstRouteStage,
								_clientWrapper.AccountConfigurations.Login,
								UserDirectory.Contractors_ART);
							ticket.DocumentId = document.Id;
							// False means the ticket folder or mask is not set; the event stays
							// unmarked.
							if (!DownloadTicket(document, ticket)) continue;
						}
					}
				}
				else if (RouteHasStageWithCurrentUser(
					documentRouteStage,
					_clientWrapper.AccountConfigurations.Login))
				{
					var document = _clientWrapper.GetDocument(documentEvent.DocumentId).document;
					if (document == null) continue;
					ticket.DocumentId = document.Id;
					if (!DownloadTicket(document, ticket))
					{
						continue;
					}
				}

				// Reached in every other case, including routes that match neither branch, so
				// those events are closed without saving anything.
				manager.SetEventProcessed(
					documentEvent.Id,
					documentEvent.EventType,
					GetType(),
					connectorLogin,
					_database);
			}
		}

		/// <summary>
		/// Returns false only when ticket processing for the document's direction is on but its
		/// folder or mask is empty, and true in every other case, whether or not a file was saved.
		/// Example: an outgoing UPD_SF document with a UCD_DIC ticket is not in the UPD_SF set, so
		/// nothing is saved and the method returns true.
		/// </summary>
		private bool DownloadTicket(Document document, TicketDetails ticket)
		{
			// Для входящих документов
			if (document.SenderId != _clientWrapper.CompanyId)
			{
				// Проверка, нужно ли скачивать квитанции
				if (!_settings.ProcessInTickets)
				{
					return true;
				}

				// Проверка, заполнены ли данные о пути и маске файла
				if (string.IsNullOrEmpty(_settings.InTicketsFolder) ||
				    string.IsNullOrEmpty(_settings.InTicketsFileNameMask))
				{
					return false;
				}

				// Проверка, подходит ли тип квитанции
				if (!_documentTypesIncomingTickets.Contains(ticket.ExtendedType))
				{
					return true;
				}

				// Проверка контрагента и типа документа
				if (CheckContragent(document.SellerCode) && CheckDocumentType(document.DocumentTypeCode))
				{
					Helper.TicketSaveToZip(ticket, Direction.In, _settings);
				}
			}
			else // Для исходящих документов
			{
				// Проверка, нужно ли скачивать квитанции
				if (!_settings.ProcessOutTickets)
				{
					return true;
				}

				// Проверка, заполнены ли данные о пути и маске файла
				if (string.IsNullOrEmpty(_settings.OutTicketsFolder) ||
				    string.IsNullOrEmpty(_settings.OutTicketsFileNameMask))
				{
					return false;
				}


				// Document type codes other than the six listed save nothing and fall through to
				// return true.
				switch (document.DocumentTypeCode)
				{
					case "UPD_SF":
					case "UCD_CSF":
						{
							if (_documentTypesUpdInvoiceAndUcdInvoice.Contains(ticket.ExtendedType))
							{
								Helper.TicketSaveToZip(ticket, Direction.Out, _settings);
							}

							break;
						}
					case "UPD_DOP":
					case "UCD_DIC":
						{
							if (_documentTypesUpdInfoAndUcdDic.Contains(ticket.ExtendedType))
							{
								Helper.TicketSaveToZip(ticket, Direction.Out, _settings);
							}

							break;
						}
					case "UPD_SF_DOP":
					case "UCD_CSF_DIC":
						{
							if (_documentTypesUpdInvoiceInfoAndUcdInvoiceDic.Contains(ticket.ExtendedType))
							{
								Helper.TicketSaveToZip(ticket, Direction.Out, _settings);
							}

							break;
						}
				}
			}

			return true;
		}

		/// <summary>
		/// Passes when the filter is off; when it is on, the Iuedo of some configured contragent
		/// must equal the seller code, so an empty list rejects every document.
		/// </summary>
		private bool CheckContragent(string sellerCode)
		{
			return !_settings.UseContragentFilter || _settings.Contragents.Any(x => x.Iuedo == sellerCode);
		}

		/// <summary>
		/// Passes when the filter is off; when it is on, the type code must appear in the list, so
		/// an empty list rejects every document.
		/// </summary>
		private bool CheckDocumentType(string documentTypeCode)
		{
			return !_settings.UseDownloadDocumentFilter ||
			       _settings.DownloadDocumentFilter.Any(x => x == documentTypeCode);
		}

		private void SetEventsProcessed(
			ICollection<DocumentEvent> documentEvents,
			ISubscriptionEventManager manager)
		{
			Ensure.NotNull(documentEvents, nameof(documentEvents));
			foreach (var documentEvent in documentEvents)
			{
				manager.SetEventProcessed(
					documentEvent.Id,
					documentEvent.EventType,
					GetType(),
					_clientWrapper.AccountConfigurations.ConnectorLogin,
					_database);
			}
		}

		private void SaveDocumentByFolder(Document document)
		{
			Ensure.NotNull(document, nameof(document));

			try
			{
				Logger.Write($"Загрузка входящего документа с id [{document.Id}].");

				var docinfo = _clientWrapper.GetDocinfo(document.Id);

				// The name is built before the filters are checked, so GetDocinfo is called even
				// for documents the filters then skip.
				var fileName = Helper.BuildDocumentName(_settings.InDocumentFileNameMask, docinfo);
				var filePath = Path.Combine(_settings.InDocumentFolder, fileName);

				if (CheckContragent(document.SellerCode) && CheckDocumentType(document.DocumentTypeCode))
				{
					Helper.DocumentSaveToZip(_clientWrapper, document.Id, filePath);
				}
			}
			catch (Exception e)
			{
				// Errors are logged and rethrown, so the caller leaves the event unprocessed.
				Logger.Write("При скачивании документа возникла ошибка", e);
				throw;
			}
		}

		/// <summary>
		/// True when at least one stage has neither an assigned login nor a processing login; an
		/// empty route gives false.
		/// </summary>
		private static bool RouteHasNoStageWithAnyUser(IEnumerable<DocumentRouteStage> documentRouteStage)
		{
			return documentRouteStage.Any(
				x => string.IsNullOrEmpty(x.UserLogin) &&
				     string.IsNullOrEmpty(x.ProcessedByLogin));
		}

		/// <summary>
		/// Case-insensitive ordinal match against either the assigned or the processing login;
		/// &amp;&amp; binds tighter than ||, so each side is its own null-or-empty guard plus
		/// match.
		/// </summary>
		private static bool RouteHasStageWithCurrentUser(
			IEnumerable<DocumentRouteStage> documentRouteStage,
			string login)
		{
			return documentRouteStage.Any(
				x =>
					!string.IsNullOrEmpty(x.UserLogin) && x.UserLogin.Equals(login, StringComparison.OrdinalIgnoreCase) ||
					!string.IsNullOrEmpty(x.ProcessedByLogin) && x.ProcessedByLogin.Equals(login, StringComparison.OrdinalIgnoreCase));
		}
	}
}
