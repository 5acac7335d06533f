/*
 * On each Process call, handles the documents of one connector account. With processing enabled,
 * it writes each document's status history to an XML file, accepts or rejects documents as told by
 * status-message XML files found in a folder, and saves the content of documents with Custom
 * events into folders. With processing disabled, it only marks ChangeStatus events as processed.
 * Settings come from a per-login XML file and are reloaded on every run. Init must run first,
 * because settings loading and every processing step read the client wrapper.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Connector.Common;
using Connector.Modules.PrineTo.Core.Aperak;
using Connector.Modules.PrineTo.Core.DocumentStatusMonitoring;
using Connector.Modules.PrineTo.UI;
using Syletro.Eds.Api;
using Syletro.Eds.Core;
using Ninject;
using Sphere.Shared.Core;
using UpdAcceptInfo = Connector.Common.UpdAcceptInfo;
using Person = Syletro.Eds.Api.Person;

namespace Connector.Modules.PrineTo.Core
{
    /// <summary>
    /// Модуль обработки документов.
    /// </summary>
    public sealed partial class PrineToProcess : IPrineToModule
    {
        private const string FormatCodeUcd736 = "1115133";
        private const string NewUpdPrefix = "ON_NSCHFDOPPR";

        /// <summary>
        /// This flag is static, so it is shared by all instances. While it is set, Process returns
        /// at once. It is cleared in Process's finally block, so an exception cannot leave it set.
        /// </summary>
        private static bool _taskResult;

        /// <summary>
        /// These entries are matched as substrings of exception messages. AcceptDocument treats a
        /// match as success. ProcessStatus treats a match as a reason to stop tracking the
        /// document. Both of them skip the connection-error entry. ProcessAperaks keeps the aperak
        /// file for a retry when any entry matches, including the connection one.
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

        private readonly ISqliteDatabase _database;
        /// <summary>
        /// An aperak whose document has a type code outside this set has its file moved to the
        /// error area, and the document is left untouched.
        /// </summary>
        private readonly HashSet<string> _supportedDocumentTypes = new HashSet<string>
        {
            "UPD_DOP",
            "UPD_SF_DOP",
            "UCD_DIC",
            "UCD_CSF",
            "UCD_CSF_DIC",
        };

        private IClientWrapper _clientWrapper;
        private PrineToSettings _setting;
        private SettingControl _settingControl;
        private string _settingsFilePath;

        public PrineToProcess(ISqliteDatabase database)
        {
            _database = database;
        }

        /// <summary>
        /// Доступные действия для документов.
        /// </summary>
        public List<DocumentEventType> EventTypes { get; } = new List<DocumentEventType>
        {
            DocumentEventType.Custom,
        };

        /// <inheritdoc />
        public bool HasOwnSettings => true;

        /// <inheritdoc />
        public string Name => "Настройки модуля для компании Альфа-Трейд";

        /// <inheritdoc />
        public UserControl UserControl => CreateUserControl();

        /// <inheritdoc />
        public bool UseSubscription => true;

        /// <inheritdoc />
        public string ProjectHashCode => ProjectHashCodes.PrineTo;

        /// <inheritdoc />
        public void Dispose()
        {
            _settingControl?.Dispose();
            ((IDisposable)_database).Dispose();
        }

        /// <inheritdoc />
        public void EventProcessed()
        {
            // Argument order matters here. Reading UserControl first runs LoadSettings if the
            // control does not exist yet, and that sets _settingsFilePath before it is passed as
            // the second argument.
            Helper.SaveSettings(((SettingControl)UserControl).GetSettings(), _settingsFilePath);
        }

        /// <inheritdoc />
        public void Init(IClientWrapper clientWrapper)
        {
            _clientWrapper = clientWrapper;
            // Table names are given the connector login as a prefix, so each account reads and
            // writes its own event and tracking tables.
            _database.SetTableNamePrefix(_clientWrapper.AccountConfigurations.ConnectorLogin);
        }

        /// <inheritdoc />
        public void Process(CancellationToken cancellationToken)
        {
            if (_taskResult)
            {
                return;
            }
            // This check runs only after the busy test. A call made while another run is active
            // returns without throwing, even if cancellation was requested.
            cancellationToken.ThrowIfCancellationRequested();

            _taskResult = true;

            try
            {
                // Settings are read again on every run, so changes saved from the settings control
                // apply from the next call.
                _setting = LoadSettings();
                var subscriptionEventManager = PrineToModule.Kernel.Get<ISubscriptionEventManager>();
                if (_setting.EnableProcess)
                {
                    // Statuses are written first, then aperak files are applied, then Custom
                    // events are saved. ProcessStatus does not mark events as processed, so the
                    // later steps still see the same new events.
                    ProcessStatus();
                    ProcessAperaks();
                    ProcessEvents(subscriptionEventManager);
                }
                else
                {
                    // When processing is off, only ChangeStatus events are marked as processed.
                    // Custom events stay new until processing is turned on again.
                    SetEventsProcessed(subscriptionEventManager);
                }
            }
            catch (Exception e)
            {
                Logger.Write("Ошибка в модуле.", e);
            }
            finally
            {
                _taskResult = false;
            }
        }

        /// <summary>
        /// Returns true when the caller may delete the aperak file. UCD_CSF documents use plain
        /// acceptance, which needs the Accept flag. Every other type needs AcceptWithTicket: a
        /// buyer title is built from the aperak and the current user, created on the server, and
        /// sent back with the acceptance. If acceptance succeeds, the first UTIN ticket of the
        /// aperak's document gets a signed reply.
        /// </summary>
        private bool AcceptDocument(StatusMessage aperak, Document document)
        {
            if (document.DocumentTypeCode == "UCD_CSF")
            {
                if ((document.Actions & Actions.Accept) == Actions.Accept)
                {
                    return _clientWrapper.AcceptDocument(document);
                }
                Logger.Write($"Документ с id [{document.Id}] не имеет доступное действие - \"Принятие\". Принятие невозможно.");
                return false;
            }

            if ((document.Actions & Actions.AcceptWithTicket) != Actions.AcceptWithTicket)
            {
                Logger.Write($"Документ с id [{document.Id}] не имеет доступное действие - \"Принятие с квитанцией\". Принятие невозможно.");
                return false;
            }
            // The signer is the user who matches the configured login in the local user directory.
            // Their name and title go into the buyer title.
            var id = _clientWrapper.ComClient.UserIdByLogin(_clientWrapper.AccountConfigurations.Login, UserDirectory.Local);
            var userInfo = _clientWrapper.ComClient.UserInfo(id);
            UniversalDocumentAcceptInfo acceptTitleInfo;
            try
            {
                Logger.Write($"Формирование титула покупателя для документа с id [{document.Id}].");
                // A file name containing NewUpdPrefix marks the new UPD layout. CreateAcceptInfo
                // then forces condition 5.
                var newUpd = document.Filename.Contains(NewUpdPrefix);
                acceptTitleInfo = CreateAcceptInfo(aperak, newUpd, userInfo, document.FormatCode);
                if (acceptTitleInfo == null)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logger.Write($"Ошибка формирования титула покупателя для документа с id [{document.Id}].", ex);
                return false;
            }

            try
            {
                Logger.Write("Создание титула покупателя в Сфера Курьер.");
                var docAcceptTitle = _clientWrapper.CreateDocumentAcceptTitleForUpdAndUcd(document.Id, acceptTitleInfo);
                if (docAcceptTitle == null)
                {
                    return false;
                }
                if (document.DocumentTypeCode == "UPD_SF_DOP")
                {
                    Logger.Write("Редактирование титула покупателя.");
                    // Only UPD_SF_DOP documents have their generated title content rewritten by
                    // Helper.UpdateTitle before acceptance.
                    docAcceptTitle.Content = Helper.UpdateTitle(docAcceptTitle, userInfo);
                }

                // A false result here falls through to return false, so the aperak file is kept
                // for another attempt.
                if (_clientWrapper.AcceptDocumentWithTicket(docAcceptTitle, document.Id))
                {
                    var acceptStatusNotification = _clientWrapper.ComClient.TicketsGet(aperak.DocumentId, false, false)
                        .ToList()
                        .FirstOrDefault(x => x.ExtendedType == ExtendedDocumentType.UTIN);
                    if (acceptStatusNotification != null)
                    {
                        _clientWrapper.CreateSignedTicketReply(acceptStatusNotification);
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.Write($"Ошибка принятия документа с id [{document.Id}].", ex);
                // A message that contains one of the expected codes counts as done, and the caller
                // deletes the file. A connection error is excluded, so it returns false and the
                // file is tried again on the next run.
                var exist = ExpectedExceptions.Any(x => x != "Ошибка соединения:" && ex.Message.Contains(x));
                if (exist)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the buyer-side acceptance data for one signer, taken from the user's name and
        /// title and the account's own company. Example: when formatCode equals FormatCodeUcd736,
        /// the role is Storekeeper and the condition is 5. For any other code, the role is
        /// ResponsibleForAccounting and the condition is 1, unless newUpd is true, which raises
        /// only the condition to 5.
        /// </summary>
        private UniversalDocumentAcceptInfo CreateAcceptInfo(StatusMessage aperak, bool newUpd, User userInfo, string formatCode)
        {
            Ensure.NotNull(userInfo, "userInfo");
            Ensure.NotNull(userInfo.Person, "Person");

            var person = new Person(userInfo.Person.LastName, userInfo.Person.FirstName, userInfo.Person.MiddleName);
            var company = _clientWrapper.GetMyCompany();
            var роль = formatCode == FormatCodeUcd736 ? UpdAcceptInfo.SignerRole.Storekeeper : UpdAcceptInfo.SignerRole.ResponsibleForAccounting;
            var условия = formatCode == FormatCodeUcd736 ? 5 : 1;
            if (newUpd)
            {
                условия = 5;
            }
            // The return value of TryParseExact is ignored. A StatusDate that is not in the
            // dd.MM.yyyy form leaves dateSigning at default(DateTime), and that value is used as
            // the title date.
            DateTime.TryParseExact(aperak.DocumentProcessing.StatusDate, "dd.MM.yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var dateSigning);
            var universalDocumentAcceptInfo = new UniversalDocumentAcceptInfo
            {
                DealSummary = aperak.DocumentProcessing.HandoverDescription,
                Date = dateSigning,
                DocumentSigner = new[]
                {
                    new DocumentSignerInfo
                    {
                        SignerAuthority = new SignerAuthority
                        {
                            Condition = условия,
                            Authority = "Должностные обязанности",
                            AuthorityScope = (int)роль,
                        },
                        Signer = new InfoSigner
                        {
                            Title = userInfo.Title,
                            Person = person,
                            Inn = company.Inn,
                            Name = company.Name,
                            SignerType = SignerType.Company,
                            RegistrationRequisites = company.RegistrationRequisites,
                        },
                    },
                },
            };
            return universalDocumentAcceptInfo;
        }

        /// <summary>
        /// The control is created once and then cached. Later reads of UserControl return the same
        /// instance, initialised from the settings that were on disk at first access.
        /// </summary>
        private UserControl CreateUserControl()
        {
            if (_settingControl != null)
            {
                return _settingControl;
            }
            _settingControl = new SettingControl();
            _settingControl.Init(LoadSettings());
            return _settingControl;
        }

        private PrineToSettings LoadSettings()
        {
            // The path is built as the executing assembly's directory, then "Courier", then the
            // connector login. The file "PrineToSettings.xml" sits inside it. This uses
            // _clientWrapper, so Init must have run first.
            var runningPath = Path.Combine(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? throw new InvalidOperationException(), "Courier"), _clientWrapper.AccountConfigurations.ConnectorLogin);
            _settingsFilePath = Path.Combine(runningPath, "PrineToSettings.xml");
            if (!File.Exists(_settingsFilePath))
            {
                // If the file is missing, default settings are written first, so that
                // deserialization below always has a file to read.
                Helper.SaveSettings(new PrineToSettings(), _settingsFilePath);
            }
            // If deserialization returns null, fresh defaults are used, which means processing
            // features are whatever PrineToSettings sets by default.
            return Utils.DeserializeFromFile<PrineToSettings>(_settingsFilePath) ?? new PrineToSettings();
        }

        /// <summary>
        /// Reads each XML file in the top level of AperakFolder as a status message and acts on the
        /// document it refers to. A successful action, or a document whose docflow is already
        /// complete, deletes the file. Unreadable files and unsupported document types are moved to
        /// the error area. Other failures leave the file in place for later runs.
        /// </summary>
        private void ProcessAperaks()
        {
            if (string.IsNullOrEmpty(_setting.AperakFolder) || !Directory.Exists(_setting.AperakFolder))
            {
                Logger.Write("Папка для обработки апераков не настроена.");
                return;
            }
            var files = Directory.GetFiles(_setting.AperakFolder, FileExtensions.GetSearchPatternByFileExtension(".xml"), SearchOption.TopDirectoryOnly);
            if (files.Length == 0)
            {
                return;
            }
            Logger.Write("Обработка апераков.");
            foreach (var file in files)
            {
                Logger.Write($"Обработка файла [{file}].");
                StatusMessage statusMessage = null;
                try
                {
                    statusMessage = Utils.DeserializeFromFile<StatusMessage>(file);
                }
                catch (Exception e)
                {
                    Logger.Write($"Ошибка чтения файла [{file}].", e);
                }
                if (statusMessage == null)
                {
                    Helper.MoveFileUnderProcessingError(file, "Не удалось прочитать XML файл.");
                    continue;
                }
                if (!Helper.ValidationAperak(statusMessage))
                {
                    // The file is left where it is here, so any move or cleanup for invalid
                    // aperaks has to happen inside ValidationAperak.
                    continue;
                }
                try
                {
                    Logger.Write($"Получение документа с id [{statusMessage.DocumentId}].");
                    var document = _clientWrapper.ComClient.Document(statusMessage.DocumentId);
                    if (document == null)
                    {
                        Logger.Write($"Документ с id [{statusMessage.DocumentId}] не найден.");
                        // The file stays in the folder, so the lookup is repeated on every run
                        // until the document appears.
                        continue;
                    }

                    if (!_supportedDocumentTypes.Contains(document.DocumentTypeCode))
                    {
                        Helper.MoveFileUnderProcessingError(file, $"Тип документа [{document.DocumentTypeCode}] не поддерживается");
                        continue;
                    }

                    if (document.IsDocflowCompleted)
                    {
                        Logger.Write($"Документооборот по документу с id [{statusMessage.DocumentId}] завершен. Файл [{file}] будет удален.");
                        File.Delete(file);
                        continue;
                    }

                    Logger.Write($"Доступные действия для документа: {document.Actions}.");
                    var isSuccessProcessing = false;
                    // The status text is matched to AperakType without regard to case. Text that
                    // matches no member throws, and the catch below handles it.
                    var aperakType = Enum.Parse(typeof(AperakType), statusMessage.DocumentProcessing.DocumentStatus, true);
                    switch (aperakType)
                    {
                        case AperakType.Accepted:
                            isSuccessProcessing = AcceptDocument(statusMessage, document);
                            break;
                        case AperakType.Declined:
                        case AperakType.Rejected:
                            // Declined and Rejected are handled the same way: both reject with a
                            // clarification request, using the aperak's comment.
                            isSuccessProcessing = _clientWrapper.RejectWithRequestClarification(document.Id, statusMessage.DocumentProcessing.Comment);
                            break;
                        default:
                            Logger.Write(
                                $"Документ с id [{document.Id}]. Case \"{nameof(statusMessage.DocumentProcessing.DocumentStatus)}\"\r\n\t\t\t\t\t\t\t\t\t\t\t- {aperakType} не найден.");
                            break;
                    }
                    if (isSuccessProcessing)
                    {
                        Logger.Write($"Обработка документа с id [{statusMessage.DocumentId}] завершена. Файл [{file}] будет удален.");
                        File.Delete(file);
                    }
                    else
                    {
                        var fileInfo = new FileInfo(file);
                        // A file that keeps failing is retried until it is two days old. Example:
                        // a file created 49 hours ago fails again, 49 > 48 hours, so it is moved
                        // to the error area instead of being kept.
                        if (fileInfo.CreationTime.AddDays(2) < DateTime.Now)
                        {
                            Helper.MoveFileUnderProcessingError(file, "Аперак старше 2 дней повторно обработан не будет.");
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Write($"Ошибка при обработке аперака [{file}].", ex);
                    // Unlike in AcceptDocument, the connection-error entry counts here too. A
                    // dropped connection leaves the file for the next run instead of moving it.
                    var exist = ExpectedExceptions.Any(x => ex.Message.Contains(x));
                    if (!exist)
                    {
                        Helper.MoveFileUnderProcessingError(file, $"Ошибка при обработке аперака [{file}]");
                    }
                }
            }
        }

        /// <summary>
        /// Saves the content of each new Custom event's document into the products or services
        /// folder, then marks the event as processed. An event is marked only after its save
        /// succeeds. A missing attachment, a failed card lookup or an exception leaves the event
        /// new, so it is tried again on the next run.
        /// </summary>
        private void ProcessEvents(ISubscriptionEventManager manager)
        {
            // Both folders are required even though each document goes to only one of them, so
            // configuring just one disables saving altogether.
            if (string.IsNullOrEmpty(_setting.ProductsFolder) || string.IsNullOrEmpty(_setting.ServicesFolder))
            {
                Logger.Write("Папки для сохранения файлов не настроены. Сохранение невозможно.");
                return;
            }

            // EventTypes holds only Custom, so every other event type is ignored here and left for
            // other steps.
            var events = _database.GetNewEvents().Where(documentEvent => EventTypes.Contains(documentEvent.EventType)).ToList();
            if (!events.Any())
            {
                return;
            }
            Logger.Write($"Найдено для загрузки документов: {events.Count}");

            foreach (var events1 in events)
            {
                try
                {
                    var fileContent = _clientWrapper.GetDocumentContent(events1.DocumentId);
                    if (fileContent == null)
                    {
                        Logger.Write("Вложение на стороне сервера не обнаружено.");
                        continue;
                    }
                    var (fail, document) = _clientWrapper.GetDocumentCard(events1.DocumentId);
                    if (fail || document == null)
                    {
                        continue;
                    }

                    Helper.SaveDocument(fileContent, events1.DocumentId, document.DocumentTypeCode, _setting.ProductsFolder, _setting.ServicesFolder);
                    manager.SetEventProcessed(events1.Id, events1.EventType, GetType(), _clientWrapper.AccountConfigurations.ConnectorLogin, _database);
                }
                catch (Exception e)
                {
                    Logger.Write($"Ошибка обработки события [{events1.Id}] по документу c id - [{events1.DocumentId}].", e);
                }
            }
        }

        /// <summary>
        /// Takes all new events, of any type, reduced to the first event per document. It rewrites
        /// each document's status history into StatusFolder as "&lt;id&gt;.xml". Events are not
        /// marked as processed here. Whether a document stays tracked depends on
        /// DeleteDocumentWithTrackingStatus being reached in the catch.
        /// </summary>
        private void ProcessStatus()
        {
            if (string.IsNullOrEmpty(_setting.StatusFolder))
            {
                Logger.Write("Папки для сохранения статусных сообщений не настроена. Сохранение невозможно.");
                return;
            }
            try
            {
                var events = _database.GetNewEvents()
                    .GroupBy(p => p.DocumentId, (documentId, group) => group.FirstOrDefault()).ToList();

                if (!events.Any())
                {
                    return;
                }
                Logger.Write("Отслеживание статусов документов.");
                var successUpdateFile = false;
                foreach (var documentEvent in events)
                {
                    try
                    {
                        var (fail, document) = _clientWrapper.GetDocumentCard(documentEvent.DocumentId);
                        if (fail || document == null)
                        {
                            continue;
                        }
                        var pathDirectory = Path.Combine(_setting.StatusFolder, document.Id + ".xml");
                        var documentHistory = _clientWrapper.ComClient.DocumentHistory(document.Id);
                        var xmlData = new XmlData
                        {
                            DocumentHistory = documentHistory,
                            FullFileName = pathDirectory,
                        };
                        // A failed write ends the whole method, not just this document. The
                        // documents after it are skipped, and the closing summary line is not
                        // logged.
                        if (!xmlData.UpdateFile())
                        {
                            successUpdateFile = false;
                            return;
                        }
                        Logger.Write($"Статусы для документа с id [{document.Id}] обновлены, и записаны в файл [{pathDirectory}]");
                        if (IsFinalStatus(document.Status))
                        {
                            Logger.Write($"Документ достиг конечного статуса [{document.Status}]. Слежение за статусами для документа прекращено.");
                        }
                        // The flag is never reset between documents. The summary therefore reports
                        // completion if at least one document was written, and the "already up to
                        // date" text otherwise.
                        successUpdateFile = true;
                    }
                    catch (Exception e)
                    {
                        // An expected service error, other than a connection error, is taken to
                        // mean the document is final, so its tracking record is deleted. An
                        // unexpected error is only logged, and the document is tried again next
                        // run.
                        var exist = ExpectedExceptions.Any(x => x != "Ошибка соединения:" && e.Message.Contains(x));
                        if (!exist)
                        {
                            Logger.Write($"Ошибка обновления статуса документа с id [{documentEvent.DocumentId}]. {e}");
                            continue;
                        }
                        _database.DeleteDocumentWithTrackingStatus(documentEvent.DocumentId);
                        Logger.Write($"Слежение за статусами для документа с id [{documentEvent.DocumentId}] прекращено. Документ в конечном статусе.");
                    }
                }
                Logger.Write(successUpdateFile ? "Отслеживание статусов завершено." : "Все документы уже имеют обновлённые статусы. Отслеживание завершено.");
            }
            catch (Exception e)
            {
                Logger.Write("Ошибка в модуле.", e);
            }
        }

        /// <summary>
        /// Used only when processing is disabled. Each ChangeStatus event is marked as processed
        /// without any other work. A failure on one event is logged and the loop moves on to the
        /// rest.
        /// </summary>
        private void SetEventsProcessed(ISubscriptionEventManager manager)
        {
            var eventList = _database.GetNewEvents()
                .Where(documentEvent => documentEvent.EventType == DocumentEventType.ChangeStatus);
            foreach (var events in eventList)
            {
                try
                {
                    manager.SetEventProcessed(events.Id, events.EventType, GetType(), _clientWrapper.AccountConfigurations.ConnectorLogin, _database);
                }
                catch (Exception e)
                {
                    Logger.Write($"Ошибка обработки события [{events.Id}] по документу c id - [{events.DocumentId}].", e);
                }
            }
        }
    }
}
