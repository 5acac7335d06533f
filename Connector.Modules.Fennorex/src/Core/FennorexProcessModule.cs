/*
 * Runs one account's module cycle: it processes aperak XML files from a folder, then either
 * downloads documents through the subscription or marks new events of the listed types as
 * processed. Init must run before Process or the settings UI, since settings paths and all server
 * calls read the client wrapper it stores. Settings are reread from a per-login XML file on each
 * Process call, and a static flag keeps Process from running in more than one instance at once.
 * Each aperak file ends in a result folder, stays for a retry, or is deleted when its docflow is
 * complete.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Connector.Common;
using Connector.Common.Core;
using Connector.Common.Settings;
using Connector.Common.UpdAcceptInfo;
using Connector.Modules.Fennorex.Core.Aperak;
using Connector.Modules.Fennorex.Core.DownloadDocument;
using Connector.Modules.Fennorex.UI;
using CourierPlatform.Core.Interfaces;
using Syletro.Eds.Api;
using Syletro.Eds.Core;
using Ninject;
using UserControl = Connector.Modules.Fennorex.UI.SettingControl;
using Document = Syletro.Eds.Api.Document;
using SignerStatus = Connector.Common.UpdAcceptInfo.SignerStatus;

namespace Connector.Modules.Fennorex.Core
{
    public sealed class FennorexProcessModule : IFennorexModule, IAdditionalModule
    {
        /// <summary>
        /// An exception message containing either code is dropped silently by ProcessAperaks
        /// instead of being logged.
        /// </summary>
        private static readonly HashSet<string> ModuleExpectedExceptions = new HashSet<string>()
        {
            "ERC-00001",
            "ERC-00002"
        };

        /// <summary>
        /// Типы событий 
        /// </summary>
        public List<DocumentEventType> EventTypes { get; } = new List<DocumentEventType>()
        {
            DocumentEventType.NotifyAboutAcceptance,  //Извещение о получении (AperakP04004)
            DocumentEventType.NotifyAboutSending,     //Извещение об отправке (AperakP04003)
            DocumentEventType.InvoicePosted,          //Пришел счет-фактура (UPD_SF, UPD_SF_INV)
            DocumentEventType.DuplicateInvoicePosted, //Пришел дубликат счета-фактуры (UPD_SF_DOP, UPD_SF_DOP_INV)
            DocumentEventType.AdditionalInvoicePosted,//Пришел счет-фактура на доп (UPD_DOP, UPD_DOP_INV)
            DocumentEventType.InformalDocumentPosted, //Пришел неформализованный документ (UPD_INF)
            DocumentEventType.BuyerTitlePosted,       //Пришел документ покупателя (UCD_CSF, UCD_DIC)
            DocumentEventType.ReceiptConfirmation,    // Сообщение UTLQKN
            DocumentEventType.BuyerReceiptNotice,     // Статуc титула участника документооборота 3
            DocumentEventType.GovernmentDocument
        };

        /// <summary>
        /// Per instance, so EventProcessed saves to the path computed by this account's
        /// LoadSettings.
        /// </summary>
        private string _settingsFilePath;

        /// <summary>
        /// Documents with this format code get the CE signer role and Authorized status in the
        /// accept title.
        /// </summary>
        private const string FormatCodeUcd736 = "1115133";
        /// <summary>
        /// Result folder names passed to Helper.MoveFileUnderProcessing: success, failed action,
        /// and rejected input (too old, invalid, unknown status or missing document).
        /// </summary>
        private const string FolderProcessed = "Processed";
        private const string FolderProcessingError = "ProcessingError";
        private const string FolderError = "Error";
        /// <summary>
        /// Folder under the assembly directory that holds each login's settings file.
        /// </summary>
        private const string FolderCourier = "Courier";
        private const string ExtensionXml = ".xml";
        /// <summary>
        /// A document filename containing this text forces Authorized signer status whatever its
        /// format code.
        /// </summary>
        private const string NewUpdPrefix = "ON_NSCHFDOPPR";

        /// <summary>
        /// Static, so it is shared by every instance: while any instance is inside Process, calls
        /// on all instances return at once.
        /// </summary>
        private static bool _taskResult;

        private readonly IBaseFilterHandler _baseFilterHandler;
        private readonly ISubscriptionEventManager _subscriptionEventManager;
        private readonly ConnectorSettings _connectorSettings;
        /// <summary>
        /// Owned by the module: Init sets its table prefix and Dispose disposes it.
        /// </summary>
        private readonly ISqliteDatabase _database;

        /// <summary>
        /// Set in Init; its Download section is handed to the subscription download.
        /// </summary>
        private Account _account;

        private IClientWrapper _clientWrapper;
        /// <summary>
        /// Replaced on each Process call from the settings file.
        /// </summary>
        private FennorexSettings _setting;
        /// <summary>
        /// Created once on first access of UserControl and disposed in Dispose.
        /// </summary>
        private UserControl _settingControl;

        /// <inheritdoc />
        public FennorexProcessModule(ISqliteDatabase database, ISubscriptionEventManager subscriptionEventManager,
            IBaseFilterHandler baseFilterHandler, ConnectorSettings connectorSettings)
        {
            _database = database;
            _subscriptionEventManager = subscriptionEventManager;
            _baseFilterHandler = baseFilterHandler;
            _connectorSettings = connectorSettings;
        }

        /// <inheritdoc />
        public bool HasOwnSettings => true;

        /// <inheritdoc />
        public string Name => "Настройки модуля для компании Лама";

        /// <inheritdoc />
        public System.Windows.Forms.UserControl UserControl => CreateUserControl();

        /// <inheritdoc />
        public bool UseSubscription => true;

        /// <inheritdoc />
        public string ProjectHashCode => ProjectHashCodes.Fennorex;

        /// <inheritdoc />
        public void Dispose()
        {
            _settingControl?.Dispose();
            _database.Dispose();
        }

        /// <inheritdoc />
        public void EventProcessed()
        {
            // Reading UserControl creates the control on first use, which also loads settings and
            // sets the path; the values are taken from the control, not from the file.
            Helper.SaveSettings(((SettingControl) UserControl).GetSettings(), _settingsFilePath);
        }

        /// <inheritdoc />
        public void Init(IClientWrapper clientWrapper)
        {
            _clientWrapper = clientWrapper;
            // Gives the database the connector login as its table name prefix before this module
            // queries it.
            _database.SetTableNamePrefix(_clientWrapper.AccountConfigurations.ConnectorLogin);
            _account = _clientWrapper.AccountConfigurations;

            FennorexModule.Kernel.Get<ISettingsDecorator>().InitSettings();
        }

        /// <inheritdoc />
        public void Process(CancellationToken cancellationToken)
        {
            // Returns without work while another Process call on any instance holds the flag.
            if (_taskResult)
                return;
            // Outside the try, so cancellation before work starts reaches the caller instead of
            // being logged.
            cancellationToken.ThrowIfCancellationRequested();
            try
            {
                // Settings are reread each run, so file edits take effect on the next cycle and
                // the settings path is recomputed.
                _setting = LoadSettings();
                // Raised only after settings load; the finally block lowers it on every exit,
                // including exceptions.
                _taskResult = true;

                if (_setting.EnableAperak)
                {
                    ProcessAperaks();
                }

                if (_setting.EnableDownloadBySubscription)
                {
                    // The GLN table is cleared and reloaded before each subscription download; its
                    // result is ignored, so a missing file leaves the table empty and city names
                    // null.
                    GlnHelper.LoadGlnTable(_setting.GlnFilePath);
                    FennorexDownloadDocumentSubscription fennorexDownloadDocumentSubscription =
                        new FennorexDownloadDocumentSubscription(_clientWrapper, _clientWrapper.ComClient, _database,
                            _connectorSettings, _account.Download, EventTypes, _subscriptionEventManager, _baseFilterHandler);
                    fennorexDownloadDocumentSubscription.Process(cancellationToken);
                }
                else
                {
                    // With subscription download off, each new event of a listed type is marked
                    // processed without downloading anything; ToList takes the event list before
                    // any event is marked.
                    var subscriptionEventManager = FennorexModule.Kernel.Get<ISubscriptionEventManager>();
                    foreach (var documentEvent in _database.GetNewEvents()
                        .Where(x => EventTypes.Contains(x.EventType))
                        .ToList())
                    {
                        subscriptionEventManager.SetEventProcessed(documentEvent.Id, documentEvent.EventType,
                            typeof(FennorexProcessModule), _clientWrapper.AccountConfigurations.ConnectorLogin, _database);
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Write("Ошибка в модуле.", exception);
            }
            finally
            {
                // Lowered even after an exception so the next cycle is not blocked.
                _taskResult = false;
            }
        }

        /// <summary>
        /// Builds the buyer accept info, asks the server for a title ticket, and accepts with it; a
        /// null ticket returns false without calling accept.
        /// </summary>
        private bool AcceptDocument(StatusMessage aperak, Document document)
        {
            UniversalDocumentAcceptInfo acceptInfo = CreateAcceptInfo(aperak, document);
            Logger.Write("Создание титула покупателя в Сфера Курьер");
            FileContent ticket = _clientWrapper.CreateDocumentAcceptTitleForUpdAndUcd(aperak.DocumentId, acceptInfo);
            return ticket != null && _clientWrapper.AcceptDocumentWithTicket(ticket, aperak.DocumentId);
        }

        private UniversalDocumentAcceptInfo CreateAcceptInfo(StatusMessage aperak, Document document)
        {
            Logger.Write("Формирование титула покупателя");

            // Example: format code 1115133 gives CE role and Authorized; another code with a
            // filename containing ON_NSCHFDOPPR gives Buyer and Authorized; otherwise Buyer and
            // InformationContent.
            SignerRole signerRole = (document.FormatCode == FormatCodeUcd736) ? SignerRole.CE : SignerRole.Buyer;
            SignerStatus signerStatus = (document.Filename.Contains(NewUpdPrefix)) ? SignerStatus.Authorized :
                (document.FormatCode == FormatCodeUcd736) ? SignerStatus.Authorized : SignerStatus.InformationContent;

            // The signer is the user found by the account's configured login, with requisites from
            // the account's own company.
            long userId = _clientWrapper.ComClient.UserIdByLogin(_clientWrapper.AccountConfigurations.Login,
                UserDirectory.User);
            User user = _clientWrapper.ComClient.UserInfo(userId);
            Syletro.Eds.Api.Company company = _clientWrapper.GetMyCompany();

            Person person = new Person
            {
                FirstName = user.Person.FirstName,
                MiddleName = user.Person.MiddleName,
                LastName = user.Person.LastName,
            };
            // Expects day.month.four-digit year; on a parse failure date stays DateTime.MinValue
            // and is sent as is.
            DateTime.TryParseExact(aperak.DocumentProcessing.StatusDate,
                "dd.MM.yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None,
                out DateTime date);

            UniversalDocumentAcceptInfo acceptInfo = new UniversalDocumentAcceptInfo
            {
                DealSummary = aperak.DocumentProcessing.Comment,
                Date = date,
                DocumentSigner = new[]
                {
                    new DocumentSignerInfo
                    {
                        // Enum values are sent as their integer codes; the authority text is fixed
                        // for every title.
                        SignerAuthority = new SignerAuthority
                        {
                            Condition = (int) signerStatus,
                            Authority = "Должностные обязанности",
                            AuthorityScope = (int) signerRole
                        },
                        Signer = new InfoSigner
                        {
                            Title = user.Title,
                            Person = person,
                            Inn = company.Inn,
                            Name = company.Name,
                            SignerType = SignerType.Person,
                            RegistrationRequisites = company.RegistrationRequisites,
                        }
                    }
                }
            };
            return acceptInfo;
        }

        /// <summary>
        /// Settings are loaded into the control only when it is first created; later accesses
        /// return the same control unchanged.
        /// </summary>
        private UserControl CreateUserControl()
        {
            if (_settingControl == null)
            {
                _settingControl = new UserControl();
                _settingControl.Init(LoadSettings());
            }

            return _settingControl;
        }

        /// <summary>
        /// Throws InvalidOperationException when the assembly location has no directory part.
        /// </summary>
        private FennorexSettings LoadSettings()
        {
            // Path is <assembly folder>\Courier\<connector login>\FennorexSettings.xml.
            _settingsFilePath = Path.Combine(
                Path.Combine(
                    Path.Combine(
                        Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ??
                        throw new InvalidOperationException(),
                        FolderCourier),
                    _clientWrapper.AccountConfigurations.ConnectorLogin),
                "FennorexSettings.xml");
            // A missing file is first written with defaults so the read below always finds one.
            if (!File.Exists(_settingsFilePath))
            {
                Helper.SaveSettings(new FennorexSettings(), _settingsFilePath);
            }

            Logger.Write($"Настройки модуля файл [{_settingsFilePath}].");
            // A null deserialization result falls back to default settings.
            return Utils.DeserializeFromFile<FennorexSettings>(_settingsFilePath) ?? new FennorexSettings();
        }

        [SuppressMessage("Globalization", "CA1303:Do not pass literals as localized parameters",
            Justification = "Удалить при переходе на WPF.")]
        private void ProcessAperaks()
        {
            try
            {
                // A failed directory check or an empty search ends the pass quietly.
                if (!Helper.CheckDirectory(_setting.AperakPath))
                {
                    return;
                }

                string[] files = Helper.SearchFiles(_setting.AperakPath, "xml");
                if (!files.Any())
                {
                    return;
                }

                Logger.Write("Обработка файлов:");

                foreach (string filename in files)
                {
                    // Files are handled one by one; ProcessFile catches its own errors, but an
                    // exception escaping it ends the loop here.
                    ProcessFile(filename);
                }

                Logger.Write("Обработка файлов завершена.");
            }
            catch (Exception ex)
            {
                // Unexpected errors are logged by message only, without the exception itself.
                if (!ModuleExpectedExceptions.Any(x => ex.Message.Contains(x)))
                {
                    Logger.Write(ex.Message);
                }
            }
        }

        [SuppressMessage("Style", "IDE0076:Недопустимый глобальный фрагмент SuppressMessageAttribute", Justification = "<Ожидание>")]
        [SuppressMessage("Globalization", "CA1303:Не передавайте литералы как локализованные данные",
            Justification = "В дальнейшем переделать модуль и удалить эту аттрибут", Scope = "member",
            Target = "~M:Connector.Modules.Fennorex.Core.FennorexProcessModule.ProcessFile(System.String)")]
        private void ProcessFile(string fileName)
        {
            Logger.Write($"Обработка файла {fileName}");

            try
            {
                FileInfo fileInfo = new FileInfo(fileName);
                // Example: a file created three days ago fails CreationTime + 2 days < now and
                // goes to Error unread.
                if (fileInfo.CreationTime.AddDays(2) < DateTime.Now)
                {
                    Helper.MoveFileUnderProcessing(fileName, FolderError, "Аперак старше 2 дней и не будет обработан.");
                    return;
                }

                StatusMessage aperak = Utils.DeserializeFromFile<StatusMessage>(fileName);
                if (aperak == null)
                {
                    // Thrown so the catch below moves the file to ProcessingError rather than
                    // Error.
                    throw new ArgumentNullException($"Не удалось десериализовать аперак из файла [{fileName}].");
                }

                if (!Helper.ValidationAperak(aperak))
                {
                    Helper.MoveFileUnderProcessing(fileName, FolderError,
                        "Не пройдена проверка аперака на наличие всех обязательных полей.");
                    return;
                }

                (bool documentWorkflowExists, Document document) =
                    _clientWrapper.GetDocument(aperak.DocumentId);

                // If the workflow exists but the document was not returned, the file stays in
                // place and is retried next pass; otherwise it goes to Error.
                if (document == null)
                {
                    if (documentWorkflowExists)
                    {
                        Logger.Write($"Документ с идентификатором [{aperak.DocumentId}] не получен. " +
                                     $"Будет произведена повторная обработка аперака [{fileName}].");
                    }
                    else
                    {
                        Helper.MoveFileUnderProcessing(fileName, FolderError,
                            $"Документ с идентификатором [{aperak.DocumentId}] не найден.");
                    }

                    return;
                }

                // A completed docflow deletes the file instead of moving it; if deletion fails
                // only a log line is written and the file is met again next pass.
                if (document.IsDocflowCompleted)
                {
                    Logger.Write($"Документооборот по документу с id [{document.Id}] завершен." +
                                 $" Файл [{fileName}] будет удален.");
                    try
                    {
                        File.Delete(fileName);
                        Logger.Write($" Файл [{fileName}] удален.");
                    }
                    catch
                    {
                        Logger.Write($"Ошибка удаления файла [{fileName}].");
                    }

                    return;
                }

                string strAperakType = aperak.DocumentProcessing.DocumentStatus;
                // Case-insensitive parse; an unrecognised status moves the file to Error.
                if (!Enum.TryParse(strAperakType, true, out AperakType aperakType))
                {
                    Helper.MoveFileUnderProcessing(fileName, FolderError,
                        $"В файле [{fileName}] указан неизвестный статус [{strAperakType}].");
                    return;
                }

                // Starts false, so a status with no defined action lands in ProcessingError.
                bool result = false;
                switch (aperakType)
                {
                    case AperakType.Accept:
                        result = AcceptDocument(aperak, document);
                        break;
                    case AperakType.Error:
                        // Rejection is attempted only after every pending ticket has been signed;
                        // && skips it otherwise.
                        result = SignTickets(document.Id) &&
                                 _clientWrapper.RejectWithRequestClarification(document.Id,
                                     aperak.DocumentProcessing.Comment);
                        break;
                    case AperakType.Delivery:
                        result = SignTickets(document.Id);
                        break;
                    default:
                        Logger.Write($"Документ id [{document.Id}]. Для AperakType.{strAperakType} не определены действия.");
                        break;
                }

                // Success goes to Processed; a false result from any action goes to
                // ProcessingError.
                if (result)
                {
                    Helper.MoveFileUnderProcessing(fileName, FolderProcessed,
                        $"Обработка файла [{fileName}] произведена успешно.");
                }
                else
                {
                    Helper.MoveFileUnderProcessing(fileName, FolderProcessingError,
                        $"Ошибка при обработке аперака [{fileName}].");
                }
            }
            catch (Exception ex)
            {
                Logger.Write($"Ошибка при обработке аперака [{fileName}].", ex);
                // Any exception during processing moves the file to ProcessingError after logging.
                Helper.MoveFileUnderProcessing(fileName, FolderProcessingError,
                    $"Обработка аперака [{fileName}] не может быть завершена.");
            }
        }

        /// <summary>
        /// Signs a reply for each of the document's tickets that is outgoing and needs a reply; a
        /// document with no such tickets yields true.
        /// </summary>
        private bool SignTickets(long documentId)
        {
            bool result = true;
            try
            {
                // The ticket list is fetched once and each ticket's details are then fetched by
                // id.
                foreach (long ticketId in _clientWrapper.ComClient.TicketsGet(documentId, false, false)
                    .Select(x => x.Id))
                {
                    TicketDetails ticketDetails = _clientWrapper.ComClient.TicketGet(ticketId, false, false);
                    if (!ticketDetails.NeedReply || ticketDetails.Direction != Direction.Outgoing)
                        continue;
                    // &= keeps signing the remaining tickets after one fails but makes the overall
                    // result false.
                    result &= _clientWrapper.CreateSignedTicketReply(ticketDetails);
                }
            }
            catch (Exception ex)
            {
                // An exception here is logged and counts as a failed signing.
                Logger.Write($"Ошибка подписания квитанций для документа id [{documentId}].", ex);
                result = false;
            }

            return result;
        }
    }
}
