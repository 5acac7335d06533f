/*
 * Runs one pass over a folder of XML status files and applies each file's accept or error decision
 * to the matching electronic document through the client wrapper. Process loads the settings.
 * ProcessFiles then reads and validates each file, fetches its document with GetDocument, checks
 * it, and hands it to ProcessDocument. ProcessDocument signs, accepts with a buyer title, rejects
 * with a clarification request, or rejects. A true result deletes the file; other outcomes keep
 * it, move it into a ProcessingError folder at once, or leave the two-day age check to move it.
 * Init must run before Process, because settings loading and every document call use the stored
 * client wrapper.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using JetBrains.Annotations;
using Syletro.Eds.Api;
using Syletro.Eds.Core;
using Connector.Common;
using Connector.Modules.Garrano.Core.Aperak;
using Connector.Modules.Garrano.UI;
using Ninject;
using Sphere.Shared.Core;
using Person = Syletro.Eds.Api.Person;

namespace Connector.Modules.Garrano.Core
{
    public sealed class GarranoProccess : IGarranoModule
    {
        /// <summary>
        /// Set by each LoadSettings call. EventProcessed reads UserControl first, which loads
        /// settings on first access, so the path is filled before the save.
        /// </summary>
        private string _settingsFilePath;
        /// <summary>
        /// Static, so it is shared by every instance: true while a pass runs and reset in the
        /// finally block.
        /// </summary>
        private static bool _taskResult;

        private IClientWrapper _clientWrapper;

        private SettingControl _settingControl;
        private GarranoSettings _settings;

        public List<DocumentEventType> EventTypes { get; } = new List<DocumentEventType>();

        public bool HasOwnSettings => true;

        public string Name => "Настройки модуля для компании Melvania";

        /// <summary>
        /// Each read returns the same cached SettingControl, which is created and filled from the
        /// settings file on first access.
        /// </summary>
        public UserControl UserControl => CreateUserControl();

        public bool UseSubscription => false;
        public string ProjectHashCode => ProjectHashCodes.Garrano;

        /// <summary>
        /// Substrings matched against exception messages. A match means the file is left in place
        /// for the next run instead of being moved to ProcessingError. RejectDocument passes a
        /// match on to its caller.
        /// </summary>
        private static readonly HashSet<string> ExpectedExceptions = new HashSet<string>
        {
            "ER-10330",
            "ER-10325",
            "ER-15000",
            "ER-15001",
            "ER-15002",
            "ER-20000",
            "ER-20005",
            "ER-20006",
            "ER-20010",
            "ER-20121",
            "Ошибка соединения:",
        };

        public void Dispose()
        {
            _settingControl?.Dispose();
        }

        /// <summary>
        /// Copies the control's current values into its settings object and writes them to the path
        /// found by LoadSettings.
        /// </summary>
        public void EventProcessed()
        {
            var settings = ((SettingControl)UserControl).GetSettings();
            Helper.SaveSettings(settings, _settingsFilePath);
        }

        public void Init(IClientWrapper clientWrapper)
        {
            _clientWrapper = clientWrapper;
        }

        /// <summary>
        /// Работает основной процесс, который после запуска выполняется один раз, после перезапуска сервиса.
        /// </summary>
        /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
        public void Process(CancellationToken cancellationToken)
        {
            // While a pass is running, in this or any other instance, a further call returns
            // without doing anything.
            if (_taskResult)
            {
                return;
            }

            try
            {
                _taskResult = true;
                cancellationToken.ThrowIfCancellationRequested();

                // Settings are re-read on every pass, so changes saved to the file apply from the
                // next call.
                _settings = LoadSettings();

                // Nothing is processed when the module is switched off, the folder is empty text,
                // or the folder does not exist.
                if (_settings is { EnableProcess: true } && !string.IsNullOrEmpty(_settings.AperakFolder) && Directory.Exists(_settings.AperakFolder))
                {
                    ProcessFiles(cancellationToken);
                }
            }
            catch (OperationCanceledException)
            {
                Logger.Write("Завершение работы модуля по причине отмены выполнения.");
            }
            catch (Exception ex)
            {
                Logger.Write("Ошибка в модуле.", ex);
            }
            finally
            {
                // Reset even after a failure or cancellation, so the next call can run.
                _taskResult = false;
            }
        }

        /// <summary>
        /// Builds the buyer title from the status comment, the status date and the current
        /// connector user, then accepts the document with that title. Returns false when
        /// AcceptWithTicket is not offered, when building the title data throws, or when no title
        /// content comes back. Errors from the user lookup and from the final accept reach the
        /// catch in ProcessDocument.
        /// </summary>
        private bool AcceptDocument(StatusMessage aperak, Document document)
        {
            Ensure.NotNull(aperak, "aperak");
            Ensure.NotNull(document, "document");

            if (!document.Actions.HasFlag(Actions.AcceptWithTicket))
            {
                Logger.Write($"Документ с id [{document.Id}] не имеет доступное действие - AcceptWithTicket. Принятие невозможно.");
                return false;
            }

            UniversalDocumentAcceptInfo acceptInfo;
            // The user is found by the account login in the common directory. Its name and job
            // title fill the signer data and the UpdateTitle block.
            var userOid = _clientWrapper.ComClient.UserIdByLogin(_clientWrapper.AccountConfigurations.Login, UserDirectory.CommonUserDirectory);
            var userInfo = _clientWrapper.ComClient.UserInfo(userOid);
            FileContent fileContent;

            try
            {
                Logger.Write($"Формирование титула покупателя для документа с id [{document.Id}].");
                // The exact date parse and the company lookup inside CreateAcceptInfo can throw;
                // those errors are logged here and turned into false.
                acceptInfo = CreateAcceptInfo(aperak, userInfo);
            }
            catch (Exception ex)
            {
                Logger.Write("Ошибка создания титула.", ex);
                return false;
            }
            
            fileContent = _clientWrapper.CreateDocumentAcceptTitleForUpdAndUcd(document.Id, acceptInfo);

            if (fileContent == null)
            {
                return false;
            }
            
            //Редактирование титула если документ с типом - UPD_SF_DOP
            if (document.DocumentTypeCode == "UPD_SF_DOP")
            {
                Logger.Write($"Редактирование титула покупателя.");
                // Adds the receiving-person block with the user's job title and name under the
                // acceptance node before the title is sent.
                fileContent.Content = Helper.UpdateTitle(fileContent, userInfo);
            }

            return _clientWrapper.AcceptDocumentWithTicket(fileContent, document.Id);
        }
        
        /// <summary>
        /// DealSummary gets the status comment. Date gets StatusDate parsed exactly with FormatDate
        /// and the invariant culture, so text in any other layout throws a FormatException.
        /// </summary>
        private UniversalDocumentAcceptInfo CreateAcceptInfo(StatusMessage aperak, Signer userInfo)
        {
            var comment = aperak.DocumentProcessing.Comment;
            var statusDate = DateTime.ParseExact(
                aperak.DocumentProcessing.StatusDate,
                GarranoSettings.FormatDate,
                CultureInfo.InvariantCulture
            );
            var myCompany = _clientWrapper.GetMyCompany();
            // One signer entry, acting on job duties. The numeric Condition and AuthorityScope
            // values are fixed here and passed to the API unchanged.
            var signer = new DocumentSignerInfo
            {
                SignerAuthority = new SignerAuthority
                {
                    Condition = 5,
                    Authority = @"Должностные обязанности",
                    AuthorityScope = 3,
                },
            };
            var personinfo = new Person
            {
                FirstName = userInfo.Person.FirstName,
                MiddleName = userInfo.Person.MiddleName,
                LastName = userInfo.Person.LastName,
            };
            // The signer combines the user's name and job title with the INN, name and
            // registration requisites of the own company returned by GetMyCompany.
            var infosigner = new InfoSigner
            {
                Title = userInfo.Title,
                Person = personinfo,
                Inn = myCompany.Inn,
                Name = myCompany.Name,
                SignerType = SignerType.EmployeeReprOrgWhoIsSignedDocumentsOnPower,
                RegistrationRequisites = myCompany.RegistrationRequisites,
            };
            signer.Signer = infosigner;
            var acceptInfo = new UniversalDocumentAcceptInfo();
            acceptInfo.DealSummary = comment;
            acceptInfo.Date = statusDate;
            acceptInfo.DocumentSigner = new[] { signer };
            return acceptInfo;
        }
        
        /// <summary>
        /// Creates the control once and reuses it afterwards. The control's constructor needs
        /// GarranoModule.Kernel to be set already.
        /// </summary>
        [UsedImplicitly]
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
        /// Returns null on any lookup failure, which makes ValidationDocument fail for the file. An
        /// unexpected error also moves the file to ProcessingError; an expected one leaves it in
        /// place for the next pass.
        /// </summary>
        private Document GetDocument(long id, string fileName)
        {
            try
            {
                Logger.Write($"Получение документа с идентификатором [{id}].");
                return _clientWrapper.ComClient.Document(id);
            }
            catch (Exception ex)
            {
                Logger.Write($"Ошибка при получение документа с идентификатором [{id}].");

                if (!ExpectedExceptions.Any(x => ex.Message.Contains(x)))
                {
                    Helper.MoveFileUnderProcessingError(fileName, "Ошибка при обработке аперака [" + fileName + "].");
                }

                return null;
            }
        }

        /// <summary>
        /// The path becomes &lt;assembly
        /// folder&gt;\Courier\&lt;ConnectorLogin&gt;\GarranoSettings.xml and is kept in
        /// _settingsFilePath for EventProcessed. A null deserialization falls back to defaults.
        /// </summary>
        private GarranoSettings LoadSettings()
        {
            //Важно! Файл настроек создаётся отдельно для каждого пакета.
            var filepath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)
                               ?? throw new InvalidOperationException("Не удалось получить путь к папке Коннектора");
            filepath = Path
                .Combine(
                    Path.Combine(Path.Combine(filepath, "Courier"), _clientWrapper.AccountConfigurations.ConnectorLogin),
                    "GarranoSettings.xml");
            _settingsFilePath = filepath;

            // A missing file is first written with default values, so the read below has a file to
            // work from.
            if (!File.Exists(_settingsFilePath))
            {
                Helper.SaveSettings(new GarranoSettings(), _settingsFilePath);
            }

            Logger.Write("Настройки модуля файл " + _settingsFilePath + ".");
            var settings = Utils.DeserializeFromFile<GarranoSettings>(_settingsFilePath);
            return settings ?? new GarranoSettings();
        }

        /// <summary>
        /// Chooses the action from the decision and the actions the document offers, taking the
        /// first case that matches. Accept signs when Sign is offered and otherwise accepts with a
        /// title. Error rejects with a clarification request when that is offered and otherwise
        /// rejects plainly. For example, an Accept on a document that offers both Sign and
        /// AcceptWithTicket is signed. Any exception gives false, and an unexpected one also moves
        /// the file.
        /// </summary>
        private bool ProcessDocument(StatusMessage aperak, Document document, string fileName)
        {
            var result = false;

            try
            {
                Logger.Write($"Доступные действия для документа с идентификатором {document.Id}: {document.Actions}");

                // Parsing ignores case, so "accept" selects Accept.
                switch ((AperakType)Enum.Parse(typeof(AperakType), aperak.DocumentProcessing.DocumentStatus, true))
                {
                    case AperakType.Accept when document.Actions.HasFlag(Actions.Sign):
                        result = _clientWrapper.SignDocument(document, false);
                        break;
                    case AperakType.Accept when document.Actions.HasFlag(Actions.AcceptWithTicket):
                        result = AcceptDocument(aperak, document);
                        break;
                    case AperakType.Error when document.Actions.HasFlag(Actions.RejectWithTicket):
                        result = _clientWrapper.RejectWithRequestClarification(document.Id, aperak.DocumentProcessing.Comment);
                        break;
                    case AperakType.Error when document.Actions.HasFlag(Actions.Reject):
                        result = RejectDocument(document.Id, aperak.DocumentProcessing.Comment);
                        break;
                    default:
                        // With no matching action the result stays false, and the caller keeps the
                        // file until the age check moves it.
                        Logger.Write($"Документ с идентификатором [{document.Id}] не имеет доступных действий для типа аперака:\r\nAccept: Sign, AcceptWithTicket\r\nError: Reject, RejectWithTicket");
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Write("Ошибка при обработке аперака [" + fileName + "].", ex);

                if (!ExpectedExceptions.Any(x => ex.Message.Contains(x)))
                {
                    Helper.MoveFileUnderProcessingError(fileName, "Ошибка при обработке аперака [" + fileName + "].");
                }
            }

            return result;
        }

        /// <summary>
        /// Reads only the .xml files at the top level of the folder, one at a time. Cancellation is
        /// checked before each file, so a cancel stops the pass between documents.
        /// </summary>
        private void ProcessFiles(CancellationToken cancellationToken)
        {
            var extension = ".xml";
            var aperaks = Helper.SearchFiles(_settings.AperakFolder, extension);

            if (aperaks.Any())
            {
                foreach (var file in aperaks)
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    Logger.Write($"Обработка файла {file}.");
                    StatusMessage aperak = Helper.DeserializeAperak(file);
                    if (Helper.ValidationAperak(aperak))
                    {
                        Document document = GetDocument(aperak.DocumentId, file);
                        if (Helper.ValidationDocument(document))
                        {
                            var isSucceeded = ProcessDocument(aperak, document, file);
                            // Only a true result deletes the file. False keeps it for another pass
                            // until it is more than two days old.
                            if (isSucceeded)
                            {
                                File.Delete(file);
                                Logger.Write("Файл [" + file + "] был удален.");
                            }
                            else
                            {
                                Helper.CheckCreateTimeAperak(file, "Аперак создан более 2 суток назад, повторной попытки обработки не будет.");
                            }
                        }
                        else
                        {
                            // A document that is missing, already finished, or of an unsupported
                            // type is retried the same way until the two-day limit is reached.
                            Helper.CheckCreateTimeAperak(file, "Ошибка проверки документа");
                        }
                    }
                    else
                    {
                        // A status file that fails validation is moved at once, without the
                        // two-day wait.
                        Helper.MoveFileUnderProcessingError(file, "Ошибка проверки аперака");
                    }
                }

                Logger.Write("Обработка апераков завершена.");
            }
        }

        /// <summary>
        /// Expected error messages are passed on to the caller, so the file is kept for another
        /// attempt.
        /// </summary>
        private bool RejectDocument(long documentId, string comment)
        {
            var result = false;

            try
            {
                _clientWrapper.ComClient.DocumentReject(documentId, comment);
                Logger.Write($"Документ с id [{documentId}] успешно отклонён с комментарием [{comment}].");
                result = true;
            }
            catch (Exception ex)
            {
                Logger.Write($"Ошибка отклонения документа с id [{documentId}].", ex);

                // A rethrown expected error reaches the catch in ProcessDocument, which keeps the
                // file. Any other error ends here, and the method returns false.
                if (ExpectedExceptions.Any(x => ex.Message.Contains(x)))
                {
                    throw;
                }
            }

            return result;
        }
    }
}
