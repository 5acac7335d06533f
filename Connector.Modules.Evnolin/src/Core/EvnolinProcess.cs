/*
 * Polls a configured folder for APERAK status XML files. For each file it looks up the referenced
 * document through the client wrapper, then either accepts the document with a buyer title or
 * rejects it with a clarification request. Process is the entry point: it reloads settings from an
 * XML file on each run and goes through CheckAperakFolder, SearchFiles, ProcessFile and
 * ProcessAperak, then Accept or the reject call, and file outcomes are passed to Helper. Init must
 * run before Process, UserControl or EventProcessed, because LoadSettings reads the login from the
 * wrapper to build the settings path. A static flag stops a second Process call from running while
 * one is active, across instances.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Sphere.Shared.Core;
using Connector.Common;
using Connector.Modules.Evnolin.Core.Aperaks;
using Connector.Modules.Evnolin.UI;
using Connector.Modules.Evnolin.UI.Settings;
using Syletro.Eds.Api;
using Syletro.Eds.Core;
using Person = Syletro.Eds.Api.Person;
using SignerStatus = Connector.Common.UpdAcceptInfo.SignerStatus;

namespace Connector.Modules.Evnolin.Core
{
    /// <summary>
    /// Обработка документов УПД для компании Слата.
    /// Входящие: Обработка апераков. Принятие или отклонение УПД.
    /// </summary>
    public sealed class EvnolinProcess : IEvnolinModule
    {
        #region Fields

        /// <summary>
        /// Известные исключения, при обработке которых будет пропускаться перемещение в ManualProcessing.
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
        /// Известные исключения модуля.
        /// </summary>
        private static readonly HashSet<string> ModuleExpectedExceptions = new HashSet<string>
        {
            "ERC-00001",
            "ERC-00002"
        };

        /// <summary>
        /// Флаг, репрезентующий процесс взаимодействия с данными.
        /// </summary>
        private static bool _taskResult;
        /// <summary>
        /// Клиент для взаимодействия с сервисом.
        /// </summary>
        private IClientWrapper _clientWrapper;
        /// <summary>
        /// Настройки плагина.
        /// </summary>
        private EvnolinSettings _setting;

        /// <summary>
        /// Путь к файлу настроек.
        /// </summary>
        private string _settingsFilePath;
        /// <summary>
        /// Контрол.
        /// </summary>
        private SettingControl _settingControl;
        #endregion

        #region Properties

        /// <inheritdoc />
        public bool HasOwnSettings => true;

        /// <inheritdoc />
        public string Name => "Настройки модуля для компании Слата";

        /// <inheritdoc />
        public UserControl UserControl => CreateUserControl();

        /// <inheritdoc />
        public bool UseSubscription => false;

        /// <inheritdoc />
        public string ProjectHashCode => ProjectHashCodes.Evnolin;
        #endregion

        #region Constructors

        public EvnolinProcess()
        {
        }

        #endregion

        #region Methods

        /// <inheritdoc />
        public void Dispose()
        {
            // Null when UserControl was never read, since the control is only created on first
            // access.
            _settingControl?.Dispose();
        }

        /// <inheritdoc />
        public void EventProcessed()
        {
            // Reading UserControl creates the control if needed, which calls LoadSettings and so
            // sets _settingsFilePath before SaveSettings uses it. The values saved are whatever
            // the form fields hold at this moment.
            Helper.SaveSettings(((SettingControl)UserControl).GetSettings(), _settingsFilePath);
        }

        /// <inheritdoc />
        public void Init(IClientWrapper clientWrapper)
        {
            // Must be called before any member that loads settings or calls the service.
            _clientWrapper = clientWrapper;
        }

        /// <inheritdoc />
        public void Process(CancellationToken cancellationToken)
        {
            // A run already in progress makes this call a no-op. Because the flag is static, that
            // run may belong to this instance or another one.
            if (_taskResult)
            {
                return;
            }
            // Cancellation is checked once, before the flag is set, so a cancelled token throws
            // without leaving the flag set. It is not checked again inside the file loop.
            cancellationToken.ThrowIfCancellationRequested();
            _taskResult = true;
            try
            {
                // If the file is missing, LoadSettings writes defaults first. EnableProcess then
                // defaults to false, so nothing is processed until it is switched on.
                _setting = LoadSettings();

                if (_setting.EnableProcess)
                {
                    ProcessAperaks();
                }
            }
            catch (Exception ex)
            {
                // Any exception escaping the aperak pass, including a settings load failure, is
                // logged here and not passed to the caller.
                Logger.Write("Ошибка в модуле.", ex);
            }
            finally
            {
                // Cleared even after a failure, so the next poll can run.
                _taskResult = false;
            }
        }

        /// <summary>
        /// Перевод документа в Accepted.
        /// </summary>
        /// <param name="aperak">Информация аперака.</param>
        /// <param name="document">Информация о документа.</param>
        /// <returns>True - при удачном принятии.</returns>
        private bool Accept(StatusMessage aperak, Document document)
        {
            // Without the SendReceiveTicket action the method returns false before any service
            // call, and ProcessAperak passes that false to Helper.ProcessResult.
            if (!document.Actions.HasFlag(Actions.SendReceiveTicket))
            {
                Logger.Write($"Документ [{document.Id}] не имеет из доступных действий принятие. Обработка документа отложена.");
                return false;
            }

            UniversalDocumentAcceptInfo universalDocumentAcceptInfo;
            // The signer is the account's own user, found by its configured login in the local
            // auth directory. Its name and title go into the buyer title.
            long userId = _clientWrapper.ComClient.UserIdByLogin(_clientWrapper.AccountConfigurations.Login,
                UserDirectory.LocalAuth);
            User userInfo = _clientWrapper.ComClient.UserInfo(userId);

            try
            {
                Logger.Write($"Формирование титула покупателя для документа с id [{document.Id}].");
                // Enum parsing failures in CreateAcceptInfo throw. They are caught here and
                // reported as false instead of reaching the catch in ProcessAperak.
                universalDocumentAcceptInfo = CreateAcceptInfo(aperak, userInfo);
                if (universalDocumentAcceptInfo == null)
                    return false;
            }
            catch (Exception ex)
            {
                Logger.Write("Ошибка создания титула.", ex);
                return false;
            }
            // The service builds the buyer title file from the accept info. A null result ends the
            // method with false.
            FileContent fileContent = _clientWrapper.CreateDocumentAcceptTitleForUpdAndUcd(document.Id, universalDocumentAcceptInfo);
            if (fileContent == null)
                return false;
            Logger.Write("Редактирование титула покупателя.");
            // The generated content goes through Helper.UpdateTitle with the same user before it
            // is sent. The accept call's result becomes the method's result.
            fileContent.Content = Helper.UpdateTitle(fileContent, userInfo);
            return _clientWrapper.AcceptDocumentWithTicket(fileContent, document.Id);
        }

        /// <summary>
        /// Проверка директории, на наличие файлов с определённым расширением.
        /// </summary>
        /// <exception cref="Exception">Отстутствует папка по заданному пути.</exception>
        private void CheckAperakFolder()
        {
            // Both an empty setting and a path that does not exist raise ERC-00001. ProcessAperaks
            // drops that code silently, so a misconfigured folder makes each poll do nothing.
            if (string.IsNullOrEmpty(_setting.AperakFolder) || !Directory.Exists((_setting.AperakFolder)))
            {
                throw new Exception("ERC-00001: Не удалось найти путь к папке с апераками." +
                    $" Путь {_setting.AperakFolder}.");
            }
        }

        /// <summary>
        /// Создание титула покупателя для загрузки.
        /// </summary>
        /// <param name="aperak">Информация аперака.</param>
        /// <param name="userInfo">Информация о пользователе.</param>
        /// <returns>Титул покупателя для загрузки в ящик</returns>
        private UniversalDocumentAcceptInfo CreateAcceptInfo(StatusMessage aperak, User userInfo)
        {
            Ensure.NotNull(userInfo, nameof(userInfo));
            Ensure.NotNull(userInfo.Person, nameof(userInfo.Person));

            // The signer's Inn and Name come from the account's own company, not from the aperak.
            Company myCompany = _clientWrapper.GetMyCompany();

            Person person =
                new Person(userInfo.Person.LastName, userInfo.Person.FirstName, userInfo.Person.MiddleName);

            InfoSigner signer = new InfoSigner
            {
                Inn = myCompany.Inn,
                Person = person,
                Title = userInfo.Title,
                Name = myCompany.Name,
                SignerType = SignerType.PhysicalPerson
            };

            // Enum.TryParse here is case-sensitive, so the stored Status must be an exact
            // SignerStatus name. The settings control writes such a name through
            // SelectedValue.ToString(), and the default is AuthorizedEntity. Any other value
            // throws, and Accept turns that into false.
            if (!Enum.TryParse(_setting.Upd.Signer.Status, out SignerStatus status))
            {
                throw new Exception($"Не удалось распознать тип статуса подписанта [{_setting.Upd.Signer.Status}]");
            }

            if (!Enum.TryParse(_setting.Upd.Signer.AuthorityScope, out Connector.Common.UpdAcceptInfo.SignerRole authorityScope))
            {
                throw new Exception($"Не удалось распознать полномочия подписанта [{_setting.Upd.Signer.AuthorityScope}]");
            }

            // Condition and AuthorityScope carry the enums' integer values, not their names.
            DocumentSignerInfo documentSignerInfo = new DocumentSignerInfo
            {
                SignerAuthority = new SignerAuthority()
                {
                    Condition = (int)status,
                    Authority = _setting.Upd.Signer.Authority,
                    AuthorityScope = (int)authorityScope
                },
                Signer = signer
            };

            // The organisation authority basis is filled in only for the AuthorizedEntity status.
            // For other statuses it stays unset even when configured.
            if (status == SignerStatus.AuthorizedEntity)
            {
                documentSignerInfo.SignerAuthority.OrgAuthority = _setting.Upd.Signer.OrgAuthority;
            }

            // StatusDate is read in the EvnolinSettings.FormatDate form (day.month.four-digit
            // year) under the invariant culture, and it becomes the buyer title date.
            DateTime.TryParseExact(aperak.DocumentProcessing.StatusDate, $"{EvnolinSettings.FormatDate}", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime statusDateTime);


            UniversalDocumentAcceptInfo acceptTitle = new UniversalDocumentAcceptInfo();
            // основание к документу - комментарий к документу (при варианте принятия - пусто, при варианте отклонения - причина отклонения)
            acceptTitle.DealSummary = aperak.DocumentProcessing.Comment;
            // дата получения товаров
            acceptTitle.Date = statusDateTime;
            // подписант признания
            acceptTitle.DocumentSigner = new DocumentSignerInfo[] { documentSignerInfo };
            // The returned title carries exactly one signer entry.
            return acceptTitle;
        }

        /// <summary>
        ///     Создание новой вкладки настроек для установщика платформы.
        /// </summary>
        /// <returns>Вкладка настройки.</returns>
        private UserControl CreateUserControl()
        {
            // The first call builds the control and fills it from freshly loaded settings. Later
            // calls return the same instance, so unsaved edits on the form survive between reads.
            if (_settingControl != null)
            {
                return _settingControl;
            }

            _settingControl = new SettingControl();
            _settingControl.Init(LoadSettings());

            return _settingControl;
        }

        /// <summary>
        /// Получение инфомрации о документе по идентификатору.
        /// </summary>
        /// <param name="id">Идентификатор документа.</param>
        /// <param name="path">Путь к файлу.</param>
        /// <returns>Null - документ не найден; else - информация о документе.</returns>
        private Document GetDocument(long id, string path)
        {
            Logger.Write($"Получение документа с идентификатором [{id}]");
            (bool isError, Document document) = _clientWrapper.GetDocumentCard(id);
            // A lookup error or a missing document returns null without moving the file, so this
            // code leaves the aperak where it is for the next poll.
            if (isError || document == null)
            {
                Logger.Write($"Документ с идентификатором [{id}] не найден.");
                return null;
            }

            // Only the UPD_SF_DOP type code is handled. Any other type moves the file under
            // processing error and returns null.
            if (document.DocumentTypeCode != "UPD_SF_DOP")
            {
                Helper.MoveFileUnderProcessingError(path, $"Тип документа [{document.DocumentTypeCode}] не поддерживается.");
                return null;
            }

            // A document whose flow is already complete also moves the file away, so it is not
            // picked up again.
            if (document.IsDocflowCompleted)
            {
                Helper.MoveFileUnderProcessingError(path, $"Документооборот по документу с идентификатором [{document.Id}] завершен.");
                return null;
            }

            return document;
        }

        /// <summary>
        /// Загрузка настроек.
        /// </summary>
        /// <returns>Настройки.</returns>
        private EvnolinSettings LoadSettings()
        {
            // Resolves to assembly folder\Courier\connector login\EvnolinSettings.xml, one file
            // per connector login.
            _settingsFilePath = Path.Combine(Path.Combine(Path.Combine(
                    Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? throw new InvalidOperationException(), "Courier"),
                    _clientWrapper.AccountConfigurations.ConnectorLogin),
                "EvnolinSettings.xml");

            // A missing settings file is first created with defaults. A null deserialization
            // result still falls back to a default instance.
            if (!File.Exists(_settingsFilePath))
            {
                Helper.SaveSettings(new EvnolinSettings(), _settingsFilePath);
            }

            Logger.Write($"Настройки модуля файл [{_settingsFilePath}].");
            var setting = Utils.DeserializeFromFile<EvnolinSettings>(_settingsFilePath);

            return setting ?? new EvnolinSettings();
        }

        /// <summary>
        /// Обработка аперака.
        /// </summary>
        /// <param name="aperak">Аперак.</param>
        private void ProcessAperak(StatusMessage aperak, string fullFileName)
        {
            try
            {
                // GetDocument has already moved the file for unsupported or completed documents,
                // so a null here just stops.
                Document document = GetDocument(aperak.DocumentId, fullFileName);
                if (document == null)
                    return;
                Logger.Write($"Доступные действия для документа: [{document.Actions}].");
                bool result = false;

                // The status is matched by name ignoring case, so "accept" and "ACCEPT" both
                // select Accept. A value that is not an AperakStatus name makes Enum.Parse throw,
                // and the catch below handles it.
                switch ((AperakStatus)Enum.Parse(typeof(AperakStatus), aperak.DocumentProcessing.DocumentStatus, true))
                {
                    case AperakStatus.Accept:
                        result = Accept(aperak, document);
                        break;
                    case AperakStatus.Error:
                        // Rejection needs the RejectWithTicket action. Without it, only a log line
                        // is written and result stays false.
                        if (document.Actions.HasFlag(Actions.RejectWithTicket))
                            result = _clientWrapper.RejectWithRequestClarification(document.Id, aperak.DocumentProcessing.Comment);
                        else
                            Logger.Write($"Документ с id [{document.Id}] не имеет доступное действие - RejectWithTicket. Отклонение невозможно.");
                        break;
                    // Any other parsed status leaves result false.
                    default:
                        Logger.Write($"Документ с id [{document.Id}]. Case с AperakType.{aperak.DocumentProcessing.DocumentStatus} не найден.");
                        break;
                }
                // Reached for every parsed status with its result, including the unhandled ones.
                Helper.ProcessResult(result, fullFileName);
            }
            catch (Exception ex)
            {
                Logger.Write($"Ошибка при обработке аперака [{fullFileName}].", ex);
                // Substring match on the message. Expected service codes leave the file in the
                // folder; all other errors move it under processing error.
                if (!ExpectedExceptions.Any(x => ex.Message.Contains(x)))
                {
                    Helper.MoveFileUnderProcessingError(fullFileName, $"Ошибка при обработке аперака [{fullFileName}].");
                }
            }
        }

        /// <summary>
        /// Обработка апреаков.
        /// </summary>
        private void ProcessAperaks()
        {
            try
            {
                // The folder check runs before listing, so either ERC code can reach the catch
                // below. Any exception escaping ProcessFile also ends the whole pass, leaving the
                // remaining files for the next poll.
                CheckAperakFolder();
                foreach (string fullFileName in SearchFiles())
                {
                    ProcessFile(fullFileName);
                }
            }
            catch (Exception ex)
            {
                // Для графика КУРЬЕР.
                if (!ModuleExpectedExceptions.Any(x => ex.Message.Contains(x)))
                {
                    // Only unexpected errors are logged, and only as message text without the
                    // exception.
                    Logger.Write(ex.Message);
                }
            }
        }

        /// <summary>
        /// Обработка xml-файла Аперака.
        /// </summary>
        /// <param name="fullFileName">Полное имя.</param>
        private void ProcessFile(string fullFileName)
        {
            Logger.Write($"Обработка файла [{fullFileName}].");
            StatusMessage aperak = null;
            try
            {
                aperak = Utils.DeserializeFromFile<StatusMessage>(fullFileName);
            }
            catch (Exception ex)
            {
                Logger.Write($"Ошибка чтения файла [{fullFileName}].", ex);
            }
            // A read exception was logged above and is then treated like a null result: the file
            // is moved under processing error.
            if (aperak == null)
            {
                Helper.MoveFileUnderProcessingError(fullFileName, "Не удалось прочитать xml файл.");
                return;
            }
            // This method leaves a file alone when Helper.ValidationAperak returns false.
            if (Helper.ValidationAperak(aperak))
            { 
                ProcessAperak(aperak, fullFileName);
            }
        }

        /// <summary>
        /// Поиск файлов в каталоге с настройками.
        /// </summary>
        /// <returns>Файлы соотв. расширению.</returns>
        private IEnumerable<string> SearchFiles()
        {
            // The .xml pattern comes from FileExtensions, and only the top level of AperakFolder
            // is scanned.
            string filePattern = FileExtensions.GetSearchPatternByFileExtension(".xml");
            string[] packageNames = Directory.GetFiles(_setting.AperakFolder, filePattern, SearchOption.TopDirectoryOnly);
            // An empty folder is signalled with ERC-00002 instead of an empty list, and
            // ProcessAperaks swallows it without logging.
            if (!packageNames.Any())
            {
                string dirName = Path.GetDirectoryName(_setting.AperakFolder);
                throw new Exception("ERC-00002: В папке " + dirName + " файлов с расширением " + filePattern + " не найдено.");
            }
            Logger.Write($"Найдено файлов с расширением {filePattern}: {packageNames.Length}");
            // Directory.GetFiles returns an array snapshot, so files moved by Helper during the
            // loop do not disturb the enumeration.
            return packageNames;
        }
        #endregion

        /// <summary>
        /// Starts empty, and nothing in this class adds to it.
        /// </summary>
        public List<DocumentEventType> EventTypes { get; } = new List<DocumentEventType>();
    }
}
