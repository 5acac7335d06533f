/*
 * Implements a document-exchange module that automatically accepts incoming UPD and UCD documents
 * on behalf of the logged-in account. Init supplies the client wrapper, and it must come before
 * Process or UserControl, because LoadSettings reads the account login from it. Each Process run
 * reloads the per-account XML settings into _setting, lists the autosigner documents, and filters
 * them by type code. It then accepts each one through one of three paths chosen from the
 * document's available actions. The settings page is built lazily from the same file, and
 * EventProcessed writes its values back to _settingPath.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Connector.Common;
using Connector.Common.Core;
using Connector.Modules.Telvovik.UI;
using Syletro.Eds.Api;
using Syletro.Eds.Core;
using Document = Syletro.Eds.Api.Document;
using FileContent = Syletro.Eds.Api.FileContent;
using SignerAuthority = Syletro.Eds.Api.SignerAuthority;
using SignerRole = Connector.Common.UpdAcceptInfo.SignerRole;
using SignerStatus = Connector.Common.UpdAcceptInfo.SignerStatus;

namespace Connector.Modules.Telvovik.Core
{
    /// <summary>
    /// Процесс обработки ДО.
    /// </summary>
    public sealed class TelvovikProcess : ITelvovikModule
    {
        /// <summary>
        /// Дополнительный этап согласования для УКД.
        /// </summary>
        private const int ThreeStage = 3;

        /// <summary>
        /// Дополнительный этап согласования для УПД.
        /// </summary>
        private const int TwoStage = 2;

        /// <summary>
        /// Список исключений, для которых обработка будет перезапущена.
        /// </summary>
        private static readonly ISet<string> ExpectedExceptions = new HashSet<string>
        {
            "ER-10330",
            "ER-15000",
            "ER-15001",
            "ER-15002",
            "Ошибка соединения:",
            "ER-10325",
            "ER-20000",
            "ER-20005",
            "ER-20006",
            "ER-20010",
            "ER-20121"
        };

        /// <summary>
        /// Список поддерживаемых типов документов УК.
        /// </summary>
        private static readonly ISet<string> SupportedDocumentTypes = new HashSet<string>
        {
            "UCD_DIC",
            "UCD_CSF",
            "UCD_CSF_DIC",
            "UPD_DOP",
            "UPD_SF",
            "UPD_SF_DOP"
        };

        /// <summary>
        /// Список поддерживаемых типов документов траспортных (Спецификации и т.п.).
        /// </summary>
        private static readonly ISet<TransportDocumentType> SupportedTransportDocumentTypes = new HashSet<TransportDocumentType>
        {
            TransportDocumentType.OrderSpecification,
            TransportDocumentType.ConsignmentNote,
            TransportDocumentType.SpInvoice,
            TransportDocumentType.TrnAppendix,
            TransportDocumentType.SpAppendix,
            TransportDocumentType.SpMovingAppendix,
            TransportDocumentType.PurchasingOrder,
            TransportDocumentType.CorrectionRequest,
            TransportDocumentType.OrderListSpecification,
            TransportDocumentType.ConsignmentSpecification,
            TransportDocumentType.ConsignmentListSpecification
        };

        /// <summary>
        /// Клиент.
        /// </summary>
        private IClientWrapper _clientWrapper;

        /// <summary>
        /// Настройки модуля.
        /// </summary>
        private TelvovikSettings _setting;

        /// <summary>
        /// Визуальное представление настроек.
        /// </summary>
        private SettingControl _settingControl;

        /// <summary>
        /// Полный путь до файла настроек.
        /// </summary>
        private string _settingPath;

        /// <summary>
        /// Результат обработки задачи.
        /// </summary>
        private bool _taskResult;

        /// <summary>
        /// Инициализация объекта.
        /// </summary>
        public TelvovikProcess()
        {
        }

        /// <summary>
        /// Типы обрабатываемых событий.
        /// </summary>
        public List<DocumentEventType> EventTypes { get; } = new List<DocumentEventType>();

        /// <summary>
        /// Флаг, отображающий наличия отдельной страницы настроек.
        /// </summary>
        public bool HasOwnSettings => true;

        /// <summary>
        /// Наименование модуля.
        /// </summary>
        public string Name => "Настройки модуля для компании Evvivo";

        /// <summary>
        /// Визуальное представление для страницы настроек.
        /// </summary>
        public UserControl UserControl => CreateUserControl();

        /// <summary>
        /// Флаг, отображающий необходимость подписки на События ДО.
        /// </summary>
        public bool UseSubscription => false;

        /// <summary>
        /// Хэш-код проекта.
        /// </summary>
        public string ProjectHashCode => ProjectHashCodes.Telvovik;

        /// <summary>
        /// Освобождение неуправляемых ресурсов.
        /// </summary>
        public void Dispose()
        {
            // The settings control exists only if UserControl was read at least once, hence the
            // null-conditional call.
            _settingControl?.Dispose();
        }

        /// <summary>
        /// Обработка событий.
        /// </summary>
        public void EventProcessed()
        {
            ((SettingControl)UserControl).GetSettings().SaveSettings(_settingPath);
        }

        /// <summary>
        /// Инициализация клиента.
        /// </summary>
        public void Init(IClientWrapper clientWrapper)
        {
            // Stored for later use by Process, LoadSettings and the settings page; nothing is
            // validated here.
            _clientWrapper = clientWrapper;
        }

        /// <summary>
        /// Обработка процесса.
        /// </summary>
        public void Process(CancellationToken cancellationToken)
        {
            // _taskResult acts as a busy flag, so a call that arrives while a pass is still
            // running returns at once instead of processing the same documents twice.
            if (_taskResult)
            {
                return;
            }

            // The flag is raised before any work starts; the finally block below lowers it again.
            _taskResult = true;
            // Throws OperationCanceledException if cancellation was already requested when the
            // pass begins.
            cancellationToken.ThrowIfCancellationRequested();
            try
            {
                // Settings are reread on every pass, so edits to the XML file take effect on the
                // next run; this call also refreshes _settingPath.
                _setting = LoadSettings();
                // Both the module's own switch and the account's signing configuration must be
                // enabled; if either is off, the pass ends without listing documents.
                if (!_setting.EnableProcess || !_clientWrapper.AccountConfigurations.Sign.Enabled)
                {
                    return;
                }

                SignDocuments();
            }
            catch (Exception e)
            {
                // Any failure from loading settings or from the document loop is logged and
                // swallowed, so the caller never sees an exception from this point.
                Logger.Write("Ошибка в модуле для компании Evvivo.", e);
            }
            finally
            {
                // Lowering the flag here, even after an error, lets the next call run a full pass.
                _taskResult = false;
            }
        }

        /// <summary>
        /// Подписать документ.
        /// </summary>
        /// <param name="document">Документ.</param>
        /// <param name="user">Пользователь, выполнивший вход.</param>
        /// <param name="inn">ИНН.</param>
        private void AcceptDocument(Document document, User user, string inn)
        {
            Logger.Write($"Доступные действия для документа с идентификатором {document.Id}: {document.Actions}.");
            // The checks run from most to least specific. A document offering Accept,
            // ConfirmMercury and Subscribe together takes this first branch, not the reply-ticket
            // one.
            if (document.Actions.HasFlag(Actions.Accept) && document.Actions.HasFlag(Actions.ConfirmMercury))
            {
                // Builds and sends a buyer title filled in from the settings.
                AcceptWithTicket(document, user, inn);
                return;
            }

            if (document.Actions.HasFlag(Actions.Accept) && document.Actions.HasFlag(Actions.Subscribe))
            {
                // Accepts by signing the incoming transport ticket instead of building a title.
                SignReplyTicket(document);
                return;
            }

            if (document.Actions.HasFlag(Actions.Accept))
            {
                // Plain acceptance, used when Accept is the only relevant action.
                _clientWrapper.AcceptDocument(document);
                return;
            }

            // The document is left untouched and will be picked up again on a later pass.
            Logger.Write($"Документ [{document.Id}] не имеет из доступных действий принятие. Обработка документа отложена.");
        }

        /// <summary>
        /// Подписать титул покупателя.
        /// </summary>
        /// <param name="document">Документ.</param>
        /// <param name="user">Пользователь, выполнивший вход.</param>
        /// <param name="inn">ИНН.</param>
        private void AcceptWithTicket(Document document, User user, string inn)
        {
            // The signer role is chosen per format code. Only the three listed codes read it from
            // settings; every other code gets SignerRole.Buyer without any settings lookup.
            SignerRole authorityScope;
            switch (document.FormatCode)
            {
                case "1115133":
                    // Enum.TryParse accepts either a member name or a numeric string. A null or
                    // unrecognised value makes it return false, which aborts this document with
                    // ArgumentException.
                    if (!Enum.TryParse(_setting.Ucd736AuthorityScope, out authorityScope))
                    {
                        throw new ArgumentException($"Не удалось распознать полномочия подписанта [{_setting.Ucd736AuthorityScope}] для УКД по приказу 736");
                    }

                    break;
                case "1115125":
                    // Format codes 1115125 and 1115131 share the AuthorityScope setting and differ
                    // only in the error text.
                    if (!Enum.TryParse(_setting.AuthorityScope, out authorityScope))
                    {
                        throw new ArgumentException($"Не удалось распознать полномочия подписанта [{_setting.AuthorityScope}] для УПД");
                    }

                    break;
                case "1115131":
                    if (!Enum.TryParse(_setting.AuthorityScope, out authorityScope))
                    {
                        throw new ArgumentException($"Не удалось распознать полномочия подписанта [{_setting.AuthorityScope}] для УПД по приказу 820");
                    }

                    break;
                default:
                    authorityScope = SignerRole.Buyer;
                    break;
            }

            // Unlike the role, the status has no fixed fallback. The default branch still parses
            // _setting.Condition, so a bad value fails for every format code except 1115133 and
            // 1115131, which use their own settings.
            SignerStatus condition;
            switch (document.FormatCode)
            {
                case "1115133":
                    if (!Enum.TryParse(_setting.Ucd736Condition, out condition))
                    {
                        throw new ArgumentException($"Не удалось распознать тип статуса подписанта [{_setting.Ucd736Condition}]");
                    }

                    break;
                case "1115125":
                    if (!Enum.TryParse(_setting.Condition, out condition))
                    {
                        throw new ArgumentException($"Не удалось распознать тип статуса подписанта [{_setting.Condition}]");
                    }

                    break;
                case "1115131":
                    if (!Enum.TryParse(_setting.Upd820Condition, out condition))
                    {
                        throw new ArgumentException($"Не удалось распознать тип статуса подписанта [{_setting.Upd820Condition}]");
                    }

                    break;
                default:
                    if (!Enum.TryParse(_setting.Condition, out condition))
                    {
                        throw new ArgumentException($"Не удалось распознать тип статуса подписанта [{_setting.Condition}]");
                    }

                    break;
            }

            string dealSummary;
            switch (document.FormatCode)
            {
                case "1115133":
                    // The settings hold an index into a static list of phrases. For example,
                    // DealSummaryUcd = 1 picks the second entry, and an index past the end makes
                    // ElementAt throw ArgumentOutOfRangeException.
                    dealSummary = TelvovikSettings.DealSummaryUcdList.ElementAt(_setting.DealSummaryUcd);
                    break;
                case "1115125":
                case "1115131":
                    dealSummary = TelvovikSettings.DealSummaryUpdList.ElementAt(_setting.DealSummaryUpd);
                    break;
                default:
                    // Any format code other than the three listed falls back to the UCD phrase
                    // list.
                    dealSummary = TelvovikSettings.DealSummaryUcdList.ElementAt(_setting.DealSummaryUcd);
                    break;
            }

            var acceptInfo = CreateAcceptInfo(authorityScope, condition, user, inn, dealSummary);
            // The client builds the title content from the accept info; a null result means no
            // title could be made.
            var contentTitle = _clientWrapper.CreateDocumentAcceptTitleForUpdAndUcd(document.Id, acceptInfo);

            // With no title the method returns quietly, so the document stays unaccepted and is
            // retried on a later pass.
            if (contentTitle == null)
            {
                return;
            }

            // Only when KndFormatCode.IsUpd reports true is the title rewritten with the user who
            // handled the route stage chosen in settings. Other titles are sent as built.
            if (KndFormatCode.IsUpd(document.FormatCode))
            {
                // Throws if the route stage setting is unsupported or no login can be found, which
                // aborts this document.
                var processedByLogin = GetProcessedByLogin(document);
                var processedById = _clientWrapper.ComClient.UserIdByLogin(processedByLogin, UserDirectory.Exchange);
                var processedByUser = _clientWrapper.ComClient.UserInfo(processedById);

                Logger.Write("Редактирование титула покупателя.");
                contentTitle.Content = contentTitle.UpdateTitle(processedByUser);
            }

            // Sends the title, possibly edited, as the acceptance for the document.
            _clientWrapper.AcceptDocumentWithTicket(contentTitle, document.Id);
        }

        /// <summary>
        /// Формирование свойств подписантов.
        /// </summary>
        /// <param name="authorityScope">Полномочия.</param>
        /// <param name="condition">Статус подписанта.</param>
        /// <param name="user">Текущий сотрудник.</param>
        /// <param name="inn">ИНН.</param>
        /// <param name="dealSummary">Резюме сделки.</param>
        /// <returns>Параметры подписантов.</returns>
        private UniversalDocumentAcceptInfo CreateAcceptInfo(
            SignerRole authorityScope,
            SignerStatus condition,
            User user,
            string inn,
            string dealSummary)
        {
            Logger.Write("Формирование титула покупателя.");
            // The signing date is the local machine time at the moment the title is built.
            var acceptInfo = new UniversalDocumentAcceptInfo
            {
                DealSummary = dealSummary,
                Date = DateTime.Now,
                DocumentSigner = new[]
                {
                    new DocumentSignerInfo
                    {
                        // An empty Authority setting falls back to the fixed text "Должностные
                        // обязанности". An empty AuthorityOrg is sent as null rather than as an
                        // empty string.
                        SignerAuthority = new SignerAuthority
                        {
                            Condition = (int)condition,
                            Authority = string.IsNullOrEmpty(_setting.Authority) ? "Должностные обязанности" : _setting.Authority,
                            AuthorityScope = (int)authorityScope,
                            OrgAuthority = string.IsNullOrEmpty(_setting.AuthorityOrg) ? null : _setting.AuthorityOrg
                        },
                        Signer = new InfoSigner
                        {
                            Title = user.Title,
                            Person = user.Person,
                            Inn = inn,
                            Name = user.Company,
                            SignerType = SignerType.Person
                        }
                    }
                }
            };
            // The result holds exactly one signer, always of type Person, built from the logged-in
            // user's profile and the company INN.
            return acceptInfo;
        }

        /// <summary>
        /// Создание настроек.
        /// </summary>
        /// <returns>Визуальное представление настроек.</returns>
        private UserControl CreateUserControl()
        {
            // The control is created once and reused, so later reads of UserControl return the
            // same instance that Dispose releases.
            if (_settingControl == null)
            {
                _settingControl = new SettingControl();
                // The control is filled from the settings file; LoadSettings needs _clientWrapper
                // to be set, so Init must have been called first.
                _settingControl.Init(LoadSettings());
            }

            return _settingControl;
        }

        /// <summary>
        /// Получить логин подписанта предыдущего этапа.
        /// </summary>
        /// <param name="doc">Документ.</param>
        /// <returns>Логин подписанта предыдущего этапа.</returns>
        private string GetProcessedByLogin(Document doc)
        {
            // Starts empty so that any branch that finds nothing reaches the check at the end and
            // throws.
            var result = string.Empty;
            // RouteStage values are plain strings. A null or unknown setting falls to the default
            // branch and throws.
            switch (_setting.RouteStage)
            {
                case RouteStage.N:
                    // Stage N uses the connector's own login without querying the route.
                    result = _clientWrapper.AccountConfigurations.Login;
                    break;
                case RouteStage.N1:
                    {
                        // The route is fetched from the server for each document.
                        var routeStages = _clientWrapper.ComClient.DocumentRoute(doc.Id);
                        Logger.Write($"Количество этапов для документа {routeStages.Length}.");

                        if (routeStages.Length >= 2)
                        {
                            // Takes the next-to-last stage, so a route of 4 stages yields index 2.
                            // A null stage entry gives a null login, which the check below
                            // rejects.
                            result = routeStages[routeStages.Length - 2]?.ProcessedByLogin;
                        }

                        Logger.Write($"Полученный ProcessedByLogin = {result}.");
                        break;
                    }

                case RouteStage.N2:
                    {
                        var routeStages = _clientWrapper.ComClient.DocumentRoute(doc.Id);
                        Logger.Write($"Количество этапов для документа {routeStages.Length}.");

                        if (routeStages.Length >= 3)
                        {
                            // Takes the stage two before the last, so a route of 4 stages yields
                            // index 1, and a route of 2 stages leaves the result empty.
                            result = routeStages[routeStages.Length - 3]?.ProcessedByLogin;
                        }

                        Logger.Write($"Полученный ProcessedByLogin = {result}.");
                        break;
                    }

                default:
                    throw new ArgumentException("Указанный этап маршрута не поддерживается.");
            }

            if (string.IsNullOrEmpty(result))
            {
                // Reached when the route is too short or the stage has no login; the caller's
                // catch decides whether the document is retried.
                throw new ArgumentNullException($"Не удалось получить processedByLogin по документу с id [{doc.Id}]. Этап маршрута - {_setting.RouteStage}");
            }

            return result;
        }

        /// <summary>
        /// Загрузка настроек из файла.
        /// </summary>
        /// <returns>Настройки модуля.</returns>
        private TelvovikSettings LoadSettings()
        {
            // Settings live in a "Courier" folder next to the executing assembly; if the directory
            // cannot be resolved, InvalidOperationException is thrown.
            var settingFolder = System.IO.Path.Combine(
                System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? throw new InvalidOperationException(),
                "Courier");

            // Each connector login gets its own subfolder, so several accounts keep separate
            // settings.
            var accountDir = System.IO.Path.Combine(settingFolder, _clientWrapper.AccountConfigurations.ConnectorLogin);
            // This path is stored because EventProcessed saves to it later.
            _settingPath = System.IO.Path.Combine(accountDir, "TelvovikSettings.xml");
            if (!System.IO.File.Exists(_settingPath))
            {
                // On first use a file with default values is written before it is read back.
                new TelvovikSettings().SaveSettings(_settingPath);
            }

            Logger.Write($"Настройки модуля файл [{_settingPath}].");
            // If deserialization returns null, default settings are used and the file is left as
            // it is.
            var settings = Utils.DeserializeFromFile<TelvovikSettings>(_settingPath)
                           ?? new TelvovikSettings();
            return settings;
        }

        /// <summary>
        /// Подписать документы.
        /// </summary>
        private void SignDocuments()
        {
            Logger.Write("Получение списка документов.");
            // A card is fetched for every listed document, and ToList fetches them all before any
            // signing starts. Cards whose Item1 flag is true, or whose type code is null or not in
            // SupportedDocumentTypes, are dropped.
            var docs = _clientWrapper.GetDocumentListForAutosigner(CancellationToken.None)
                .Select(document => _clientWrapper.GetDocumentCard(document.Id))
                .Where(x => !x.Item1 && SupportedDocumentTypes.Contains(x.Item2?.DocumentTypeCode))
                .Select(x => x.Item2)
                .ToList();

            Logger.Write($"В соответствие со списком обрабатываемых типов документов и фильтрами обработки, получено документов: {docs.Count}.");
            // The user and company are looked up once per pass, and only when there is at least
            // one document.
            if (docs.Any())
            {
                var userId = _clientWrapper.ComClient.UserIdByLogin(_clientWrapper.AccountConfigurations.Login, UserDirectory.Exchange);
                var user = _clientWrapper.ComClient.UserInfo(userId);
                var company = _clientWrapper.GetMyCompany();

                foreach (var doc in docs)
                {
                    try
                    {
                        // Completed document flows are skipped without any action.
                        if (doc.IsDocflowCompleted)
                        {
                            Logger.Write($"Документооборот по документу с id [{doc.Id}] завершен.");
                            continue;
                        }

                        // The account's DaysBefore value and the document date decide whether the
                        // document may be acted on now; if not, it is deferred to a later pass.
                        var isDataValid = CommonHelper.CheckDaysBefore(_clientWrapper.AccountConfigurations.Sign.DaysBefore, doc.Date);
                        if (!isDataValid)
                        {
                            Logger.Write($"Действия по документу id [{doc.Id}] отложены. Дата документа {doc.Date:d}.");
                            continue;
                        }

                        // The company INN fills the signer block of any title built for this
                        // document.
                        AcceptDocument(doc, user, company.Inn);
                    }
                    catch (Exception e)
                    {
                        // Matching is by substring, so a message containing "ER-20005" anywhere
                        // counts as a match. Matching errors are logged with the full exception.
                        if (ExpectedExceptions.Any(x => e.Message.Contains(x)))
                        {
                            Logger.Write($"Ошибка обработки документа {doc.Id}.", e);
                            continue;
                        }

                        // Other errors are logged with only their message. In both cases the loop
                        // moves on to the next document.
                        Logger.Write("Ожидаемая ошибка: " + e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Подписать и принять ответный протокол.
        /// </summary>
        /// <param name="document">Документ.</param>
        private void SignReplyTicket(Document document)
        {
            // Picks the first incoming ticket whose type is in SupportedTransportDocumentTypes. If
            // there is none, transportDocument is null.
            var transportDocument = _clientWrapper.ComClient.TicketsGet(document.Id, false, false).FirstOrDefault(x => x.Direction == Direction.In && SupportedTransportDocumentTypes.Contains(x.Type))?.Content;

            // Without a valid certificate the method does nothing and writes no log entry, so the
            // document is retried later.
            if (_clientWrapper.CertificateInfo.IsValid())
            {
                // The signature is computed over the transport ticket's content. When no ticket
                // was found, null is passed to GetSignature.
                var data = new SignedContent
                {
                    Content = _clientWrapper.GetSignature(transportDocument?.Content)
                };
                // The signature alone is sent as the acceptance for the document.
                _clientWrapper.AcceptDocumentWithTicket(data, document.Id);
            }
        }
    }
}
