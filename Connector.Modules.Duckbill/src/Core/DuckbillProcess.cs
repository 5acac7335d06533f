/*
 * Runs one pass of reply-file import. Process loads per-login settings and, when enabled,
 * ProccessAperaks reads each XML file in the configured folder as an Aperak, validates it and
 * checks its signer against the logged-in user. It then finds the matching incoming document and
 * either accepts it with a buyer title or rejects it with a clarification request. A static flag
 * keeps passes from overlapping. A file is deleted on success or finished docflow, moved to a
 * ProcessingError subfolder when unreadable, unsupported or hit by an unexpected error, and
 * otherwise left for a later pass.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Connector.Common;
using Connector.Modules.Duckbill.UI;
using Syletro.Eds.Api;
using Syletro.Eds.Core;
using UpdAcceptInfo = Connector.Common.UpdAcceptInfo;

namespace Connector.Modules.Duckbill.Core
{
    /// <summary>
    /// Процесс выполнения.
    /// </summary>
    public sealed class DuckbillProcess : IDuckbillModule
    {
        /// <summary>
        /// Поддерживаемые типы документов.
        /// </summary>
        private readonly string[] _supportedDocumentTypes =
        {
            "UPD_SF_DOP",
            "UCD_CSF_DIC"
        };

        /// <summary>
        /// Поддерживаемые входящие папки.
        /// </summary>
        private readonly List<DocumentFolder> _supportedDocumentFolder = new List<DocumentFolder>
        {
            DocumentFolder.Sbif_Inbox,
            DocumentFolder.Inbox,
            DocumentFolder.Expanded_Inbox,
            DocumentFolder.Open_Area
        };

        /// <summary>
        /// Per instance: the path written by this instance's LoadSettings, which EventProcessed
        /// saves to.
        /// </summary>
        private string _settingPath;

        /// <summary>
        /// Признак выполння задачи выполнения проверки.
        /// </summary>
        private static bool _taskResult;

        /// <summary>
        /// Клиент.
        /// </summary>
        private IClientWrapper _clientWrapper;

        /// <summary>
        /// Параметры обработки.
        /// </summary>
        private DuckbillSettings _setting;

        /// <summary>
        /// Списки исключений.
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
            "Ошибка соединения:"
        };

        /// <summary>
        /// Настройки.
        /// </summary>
        private SettingControl _settingControl;

        /// <summary>
        /// Признак наличия настроечной панели модуля.
        /// </summary>
        public bool HasOwnSettings => true;

        /// <summary>
        /// Получение списка отслеживаемых событий.
        /// </summary>
        public List<DocumentEventType> EventTypes { get; } = new List<DocumentEventType>();

        /// <summary>
        /// Наименование модуля.
        /// </summary>
        public string Name => "Настройки модуля для компании Ромашка";

        /// <summary>
        /// Интерфейс пользователя.
        /// </summary>
        public UserControl UserControl => CreateUserControl();

        /// <summary>
        /// Признак подписки.
        /// </summary>
        public bool UseSubscription => false;

        /// <summary>
        /// Хэш код проекта.
        /// </summary>
        public string ProjectHashCode => ProjectHashCodes.Duckbill;

        /// <summary>
        /// Освобождение ресурсов.
        /// </summary>
        public void Dispose()
        {
            // Disposes only the panel, and only if CreateUserControl has built it; the client
            // wrapper given to Init is not disposed here.
            _settingControl?.Dispose();
        }

        /// <summary>
        /// Сохранение настроечной панели.
        /// </summary>
        public void EventProcessed()
        {
            ((SettingControl)UserControl).GetSettings().SaveSettings(_settingPath);
        }

        /// <summary>
        /// Инициализация модуля.
        /// </summary>
        /// <param name="clientWrapper">Клиент.</param>
        public void Init(IClientWrapper clientWrapper)
        {
            // Stored for all later calls: LoadSettings, ProccessAperaks and the accept and reject
            // helpers all dereference it, so Init must run before Process or before the settings
            // panel is first requested.
            _clientWrapper = clientWrapper;
        }

        /// <summary>
        /// Выполнение действия.
        /// </summary>
        /// <param name="cancellationToken">Токен отмены.</param>
        public void Process(CancellationToken cancellationToken)
        {
            // The flag is static, so it is shared by every instance: while one pass runs, any
            // other call to Process on any instance returns at once without doing work.
            if (_taskResult)
            {
                return;
            }

            // Set before the try so the finally below always clears it, even when loading settings
            // or processing throws; otherwise every later pass would return early.
            _taskResult = true;
            try
            {
                // Cancellation is checked only once, before any work; a pass that has started runs
                // through all of its files.
                cancellationToken.ThrowIfCancellationRequested();
                // Settings are reread on each pass, so edits saved from the panel take effect on
                // the next call. A freshly created default file has EnableProcess false and no
                // folder, so nothing is processed until it is configured.
                _setting = LoadSettings();
                if (_setting.EnableProcess)
                {
                    ProccessAperaks();
                }
            }
            catch (Exception e)
            {
                // All failures are logged and swallowed, so the caller never receives an exception
                // from a pass.
                Logger.Write("Ошибка в модуле.", e);
            }
            finally
            {
                _taskResult = false;
            }
        }

        /// <summary>
        /// Принятие документа.
        /// </summary>
        /// <param name="aperak">Сущность ответного документа.</param>
        /// <param name="document">Документ.</param>
        /// <param name="userInfo">Данные пользователя.</param>
        /// <param name="client">Сведения о компании.</param>
        /// <returns>Признак успешного принятия.</returns>
        private bool AcceptDocument(Aperak aperak, Document document, User userInfo, Client client)
        {
            UniversalDocumentAcceptInfo signatoryInfo;
            try
            {
                Logger.Write($"Формирование титула покупателя для документа с id [{document.Id}].");
                // Only building the signer info is guarded here; failures in the client calls
                // below propagate to the per-file catch in ProccessAperaks.
                signatoryInfo = CreateAcceptInfo(
                    aperak,
                    document.DocumentTypeCode,
                    userInfo,
                    client);

                if (signatoryInfo == null)
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Logger.Write("Ошибка создания титула.", e);
                return false;
            }

            // Asks the client to generate the buyer title file for this document from the signer
            // info built above.
            var file = _clientWrapper.CreateDocumentAcceptTitleForUpdAndUcd(
                document.Id,
                signatoryInfo);

            if (file == null)
            {
                return false;
            }

            // Only UPD titles get the extra accepting-person block that UpdateTitle adds; UCD
            // titles are sent exactly as generated.
            if (document.DocumentTypeCode == "UPD_SF_DOP")
            {
                Logger.Write("Редактирование титула покупателя.");
                file.Content = file.UpdateTitle(userInfo);
            }

            // The result of this call is what ProccessAperaks treats as success, and success
            // decides whether the reply file is deleted.
            return _clientWrapper.AcceptDocumentWithTicket(file, document.Id);
        }

        /// <summary>
        /// Создание информации о подписантах  для УПД.
        /// </summary>
        /// <param name="aperak">Ответ аперака.</param>
        /// <param name="documentTypeCode">Код типа документа УПД.</param>
        /// <param name="signer">Подписант.</param>
        /// <param name="client">Сведения о клиенте.</param>
        /// <returns>Информация о подписантах.</returns>
        private UniversalDocumentAcceptInfo CreateAcceptInfo(
            Aperak aperak,
            string documentTypeCode,
            Signer signer,
            Client client)
        {
            // UPD_SF_DOP maps to the shipper status and role. Every other type maps to the
            // recipient ones, and the type check in ProccessAperaks lets only UCD_CSF_DIC through
            // besides UPD_SF_DOP.
            SignerStatus status = documentTypeCode == "UPD_SF_DOP"
                ? SignerStatus.Организация__грузоотправитель
                : SignerStatus.Организация__получатель;

            UpdAcceptInfo.SignerRole role = documentTypeCode == "UPD_SF_DOP"
                ? UpdAcceptInfo.SignerRole.Организация__грузоотправитель__руководитель_организации_или_иное_уполномоченное_лицо
                : UpdAcceptInfo.SignerRole.Организация__получатель__руководитель_организации_или_иное_уполномоченное_лицо;

            // The return value is ignored because ValidationAperak has already checked AcceptDate
            // against the same format, so every aperak that reaches this point parses.
            DateTime.TryParseExact(
                aperak.AcceptDate,
                DuckbillSettings.FormatDate,
                CultureInfo.InvariantCulture,
                DateTimeStyles.None,
                out var acceptDate);

            // TextComment becomes the deal summary and the parsed date becomes the title date. The
            // signer's title and name come from the current user, while INN, name and registration
            // details come from the company returned by GetMyCompany.
            var accessInfo = new UniversalDocumentAcceptInfo
            {
                DealSummary = aperak.TextComment,
                Date = acceptDate,
                DocumentSigner = new[]
                {
                    new DocumentSignerInfo
                    {
                        // Condition and AuthorityScope carry the enum values chosen above, stored
                        // as plain integers.
                        SignerAuthority = new SignerAuthority
                        {
                            Condition = (int)status,
                            Authority = UI.DuckbillSettings.Authority,
                            AuthorityScope = (int)role
                        },
                        Signer = new InfoSigner
                        {
                            Title = signer.Title,
                            Person = signer.Person,
                            Inn = client.Inn,
                            Name = client.Name,
                            SignerType = SignerType.Юр_лицо,
                            RegistrationRequisites = client.RegistrationRequisites
                        }
                    }
                }
            };

            return accessInfo;
        }

        /// <summary>
        /// Создание настроечной панели.
        /// </summary>
        /// <returns>Панель.</returns>
        private UserControl CreateUserControl()
        {
            // The panel is built once and cached, so every later read of the UserControl property
            // returns the same instance. Building it also calls LoadSettings, which is one of the
            // two points where _settingPath gets set.
            if (_settingControl == null)
            {
                _settingControl = new SettingControl();
                _settingControl.Init(LoadSettings());
            }

            return _settingControl;
        }

        /// <summary>
        /// Загрузка параметров модуля.
        /// </summary>
        /// <returns>Настройки.</returns>
        private DuckbillSettings LoadSettings()
        {
            // Builds the path Courier/<connector login>/DuckbillSettings.xml under the assembly's
            // folder, so each account login has its own settings file. Assigning the field here is
            // what lets EventProcessed save back to the same file.
            _settingPath = Path.Combine(
                Path.Combine(
                    Path.Combine(
                    Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)
                    ?? throw new InvalidOperationException(), "Courier"),
                _clientWrapper.AccountConfigurations.ConnectorLogin), "DuckbillSettings.xml");

            // A missing file is first written with defaults, so the read below normally finds a
            // file; a failed save is only logged by SaveSettings.
            if (!File.Exists(_settingPath))
            {
                new DuckbillSettings().SaveSettings(_settingPath);
            }

            Logger.Write($"Настройки модуля файл [{_settingPath}].");
            // If deserialization yields null, defaults are used in memory and the file on disk is
            // not rewritten.
            return Utils.DeserializeFromFile<DuckbillSettings>(_settingPath) ?? new DuckbillSettings();
        }

        /// <summary>
        /// Обработка апераков.
        /// </summary>
        private void ProccessAperaks()
        {
            // An empty or nonexistent folder ends the pass before any client calls are made.
            if (string.IsNullOrEmpty(
                    _setting.AperakFolder)
                || !Directory.Exists(_setting.AperakFolder))
            {
                Logger.Write("Не задан путь для папки с апераками.");
                return;
            }

            // Only files directly in the folder are taken, so the ProcessingError subfolder that
            // failed files are moved into is never rescanned.
            var aperaks = Directory.GetFiles(
                _setting.AperakFolder,
                FileExtensions.GetSearchPatternByFileExtension(".xml"),
                SearchOption.TopDirectoryOnly);

            Logger.Write($"Найдено {aperaks.Length} апераков.");

            // The current user is resolved once per pass, by account login in the certificate user
            // directory, and is reused for every file.
            long currentUser = _clientWrapper.ComClient.UserIdByLogin(
                _clientWrapper.AccountConfigurations.Login,
                UserDirectory.Сертификаты);
            var userInfo = _clientWrapper.ComClient.UserInfo(currentUser);
            var myCopmany = _clientWrapper.GetMyCompany();

            foreach (string fileName in aperaks)
            {
                Logger.Write($"Обработка файла [{fileName}].");
                Aperak aperak;
                // A read that throws and a read that returns null are handled the same way: the
                // file is moved aside so it is not retried.
                try { aperak = Utils.DeserializeFromFile<Aperak>(fileName); }
                catch (Exception) { aperak = null; }
                if (aperak == null)
                {
                    fileName.MoveFileUnderProcessingError("Не удалось прочитать XML файл");
                    continue;
                }

                // Invalid files are neither moved nor deleted; ValidationAperak has already logged
                // why, and they are read again on every later pass.
                if (!aperak.ValidationAperak())
                {
                    continue;
                }

                // The expected name is last, first and middle name joined by single spaces, so
                // parts A, B and C give "A B C". The aperak's Signer must equal this exactly,
                // including case and spacing, or the file is skipped and left in place.
                string fullName = userInfo.Person.LastName + " " + userInfo.Person.FirstName + " "
                    + userInfo.Person.MiddleName;
                if (aperak.Signer != fullName)
                {
                    Logger.Write($"Указанный в апераке подписант [{aperak.Signer}]" +
                        " не соответствует текущему пользователю.");
                    continue;
                }

                try
                {
                    var documents = new List<Document>();
                    // One filter object is reused with only its folder changed, so matches by
                    // reply file name are collected from all four supported incoming folders.
                    var filter = new ApiDocumentFilter { FileName = aperak.FileName };
                    foreach (var folder in _supportedDocumentFolder)
                    {
                        filter.Folder = folder;
                        var docs = _clientWrapper.ComClient.DocumentList(filter);
                        if (docs.Any())
                        {
                            documents.AddRange(docs);
                        }
                    }

                    if (documents.Count >= 1)
                    {
                        Logger.Write(
                            $"По fileName [{aperak.FileName}] найдены документы с id : " +
                            $"{string.Join(",", documents.Select(x => x.Id))}");
                    }
                    else
                    {
                        Logger.Write($"Документ по fileName [{aperak.FileName}] не найден.");
                        continue;
                    }

                    // When several documents share the file name, the one with the highest id
                    // wins: ids 105 and 230 give 230. FirstOrDefault always finds it, because
                    // maxId was taken from the same list.
                    long maxId = documents.Max(b => b.Id);

                    Logger.Write($"Получение документа по id [{maxId}].");
                    var document = documents.FirstOrDefault(x => x.Id == maxId);

                    // Documents of any other type are moved aside as unsupported instead of being
                    // retried.
                    if (!_supportedDocumentTypes.Contains(document.DocumentTypeCode))
                    {
                        fileName.MoveFileUnderProcessingError(
                            $"Тип документа [{document.DocumentTypeCode}] не поддерживается");
                        continue;
                    }

                    // Outgoing tickets still needing a reply are answered first, and only after
                    // that is the card fetched, so the actions checked below are read after those
                    // replies.
                    SignTickets(document.Id);

                    // The full card replaces the list entry because the docflow state and Actions
                    // flags checked below come from it. On error the file is left for a later
                    // pass.
                    var (error, doc) = _clientWrapper.GetDocumentCard(document.Id);
                    if (error || doc == null)
                    {
                        continue;
                    }

                    document = doc;

                    // A finished docflow with neither accept nor reject available leaves nothing
                    // to do, so the reply file is deleted instead of being retried.
                    if (document.IsDocflowCompleted
                        && !document.Actions.HasFlag(Actions.Отправить_подписание_ЗД)
                        && !document.Actions.HasFlag(Actions.Не_согласовать))
                    {
                        Logger.Write($"Документооборот по документу с id [{aperak.FileName}] завершен." +
                                     $" Файл [{fileName}] будет удален.");
                        File.Delete(fileName);
                        continue;
                    }

                    Logger.Write($"Доступные действия для документа: {document.Actions}.");

                    bool success = false;
                    // Parsing here ignores case, but ValidationAperak already demanded an
                    // exact-case name. A numeric Result such as "5" passes that check as an
                    // undefined value and lands in the default branch.
                    switch (Enum.Parse(typeof(AperakType), aperak.Result, true))
                    {
                        case AperakType.Accept:
                            {
                                if (document.Actions.HasFlag(Actions.Отправить_подписание_ЗД))
                                {
                                    success = AcceptDocument(
                                        aperak,
                                        document,
                                        userInfo,
                                        myCopmany);
                                }
                                else
                                {
                                    Logger.Write($"Документ с id [{document.Id}] не имеет доступное действие " +
                                                 "- \"Принятие с квитанцией\". Принятие невозможно.");
                                }

                                break;
                            }
                        case AperakType.Reject:
                            if (document.Actions.HasFlag(Actions.Не_согласовать))
                            {
                                success = _clientWrapper.RejectWithRequestClarification(
                                    document.Id,
                                    aperak.TextComment);
                            }
                            else
                            {
                                Logger.Write($"Документ с id [{document.Id}] не имеет доступное действие" +
                                             " - \"Отклонение с квитанцией\". Отклонение невозможно.");
                            }

                            break;
                        default:
                            Logger.Write(
                                $"Документ с id [{document.Id}]. Case с AperakType.{aperak.Result} не найден.");
                            break;
                    }

                    // Only a successful accept or reject deletes the file. A missing action, an
                    // unmatched case or a false result from the client leaves the file for the
                    // next pass.
                    if (success)
                    {
                        Logger.Write(
                            $"Обработка документа с id [{aperak.FileName}] завершена. Файл [{fileName}] будет удален.");
                        File.Delete(fileName);
                    }
                }
                catch (Exception e)
                {
                    Logger.Write($"Ошибка при обработке аперака [{fileName}].", e);

                    // An error whose message contains one of the listed codes or the
                    // connection-error prefix leaves the file in place for retry; any other error
                    // moves it to ProcessingError.
                    if (!ExpectedExceptions.Any(x => e.Message.Contains(x)))
                    {
                        fileName.MoveFileUnderProcessingError(
                            $"Ошибка при обработке аперака [{fileName}]");
                    }
                }
            }
        }

        /// <summary>
        /// Подписание квитанций по документам.
        /// </summary>
        /// <param name="documentId">Id документа.</param>
        private void SignTickets(long documentId)
        {
            // Fetches each of the document's tickets by id to read its details. Only outgoing
            // tickets marked as needing a reply get a signed reply; all others are ignored.
            foreach (long ticketId in _clientWrapper.ComClient
                         .TicketsGet(documentId, false, false).Select(x => x.Id))
            {
                var details = _clientWrapper.ComClient
                    .TicketGet(ticketId, false, false);

                if (details.NeedReply
                    && details.Direction == Direction.Исходящий)
                {
                    _clientWrapper.CreateSignedTicketReply(details);
                }
            }
        }
    }
}
