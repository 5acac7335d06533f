/*
 * Polls aperak replies and applies them to documents in the exchange service. A pass reloads the
 * settings and copies XML files from SFTP through FtpWeb into AperakFolderPath, moving the remote
 * copies to Processed. It then reads each local file, checks that it is addressed to the connector
 * login, and accepts or rejects the referenced document through IClientWrapper by its status code.
 * Handled files are deleted, unreadable or incomplete ones go to a ProcessingError subfolder, and
 * the rest wait for later passes until they are three days old. Init must come first, because
 * every step uses the client wrapper it stores.
 */
using Connector.Common;
using Connector.Modules.Valrolia.Model;
using Connector.Modules.Valrolia.UI;
using Syletro.Eds.Api;
using Syletro.Eds.Core;
using Ninject;
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Connector.Modules.Valrolia.Core
{
    public class ValroliaDocumentProcessModule : IValroliaModule
    {
        /// <summary>
        /// The flag is static, so it covers every instance. Process sets it for the length of a
        /// pass, and a call that finds it set returns at once.
        /// </summary>
        private static bool _taskResult;
        private IClientWrapper _clientWrapper;
        private string _settingpath;
        /// <summary>
        /// Reloaded at the start of each pass. FtpWeb and SaveAperak take folders and credentials
        /// from it.
        /// </summary>
        private ValroliaSettings _setting;
        /// <summary>
        /// Fetched at the start of each enabled pass. CreateAcceptInfo takes the signer's INN, name
        /// and registration data from it.
        /// </summary>
        private Company _myCompany;
        private SettingControl _settingControl;
        private Common.Settings.Proxy _proxy;

        public string Name
        {
            get { return "Настройки модуля для компании Valrolia"; }
        }

        public List<DocumentEventType> EventTypes { get; } = new List<DocumentEventType>();

        public bool UseSubscription
        {
            get { return false; }
        }

        /// <summary>
        /// Each read goes through CreateUserControl, which builds the control once and then returns
        /// the same instance.
        /// </summary>
        public UserControl UserControl => CreateUserControl();

        public bool HasOwnSettings
        {
            get { return true; }
        }

        public NLog.Logger Logger => ValroliaLogger.Logger;

        public string ProjectHashCode => ProjectHashCodes.Valrolia;

        public void Dispose()
        {
            _settingControl?.Dispose();
        }

        public void Process(CancellationToken cancellationToken)
        {
            if (_taskResult)
            {
                return;
            }
            // Cancellation is checked only here, before any work, and a pass in progress is not
            // interrupted.
            cancellationToken.ThrowIfCancellationRequested();
            try
            {
                _taskResult = true;
                // Settings are read from disk on every pass, so values saved from the UI apply on
                // the next pass without a restart.
                _setting = LoadSettings();
                if (_setting.EnableProcess)
                {
                    // The company must be fetched before local files are handled, because
                    // accepting builds the signer from it.
                    _myCompany = _clientWrapper.GetMyCompany();
                    ProcessDocumentFromFtp();
                    // SaveAperak creates this folder whenever the FTP step saved a file.
                    if (Directory.Exists(_setting.AperakFolderPath))
                    {
                        ProcessDocumentFromLocal();
                    }
                }
            }
            catch (Exception exception)
            {
                // Any error ends the pass with a log entry, and finally clears the flag so the
                // next pass can start.
                Logger.Error($"Ошибка в модуле Valrolia. Message {exception.Message} StackTrace {exception.StackTrace}");
            }
            finally
            {
                _taskResult = false;
            }
        }

        public void ProcessDocumentFromFtp()
        {
            Logger.Info("Получение апераков Valrolia на FTP.");
            var fileList = FtpWeb.GetXmlFileList(_setting);

            if (fileList.Count != 0)
            {
                Logger.Info("Скачивание апераков Valrolia.");
                foreach (string file in fileList)
                {
                    // A file that cannot be downloaded or parsed gives null and stays on the
                    // server, so it is tried again on the next pass.
                    var aperak = FtpWeb.DownloadFile(_setting, file);
                    if (aperak != null)
                    {
                        SaveAperak(aperak, file);
                    }
                }
                Logger.Info("Скачивание апераков Valrolia с FTP завершено.");
            }
        }

        public void ProcessDocumentFromLocal()
        {
            Logger.Info("Обработка локальных Aperak Valrolia.");
            // User details are looked up by the account's Login, while the addressing check below
            // compares against ConnectorLogin.
            var myUser = _clientWrapper.ComClient.UserInfo(_clientWrapper.ComClient.UserIdByLogin(_clientWrapper.AccountConfigurations.Login, UserDirectory.Connector));
            // The full name is written as "Last First Middle" and used in the comments added to
            // UPD_SF_DOP documents.
            var myUserFio = myUser.Person.LastName + " " + myUser.Person.FirstName + " " + myUser.Person.MiddleName;
            // Only files directly in the folder are listed, so the ProcessingError subfolder is
            // not read again.
            var filenames = Directory.GetFiles(_setting.AperakFolderPath);
            foreach (string filename in filenames)
            {
                Aperak aperak = Common.Utils.DeserializeFromFile<Aperak>(filename);
                if (aperak == null)
                {
                    MoveFileUnderProcessingError(filename, $"Не удалось прочитать аперак. Некорректная структура файла.");
                    continue;
                }

                // The addressee is the SG2 group whose RFF qualifier E1153 is ACD, and its E1154
                // holds the login.
                SG2 myUserSG = aperak.SG2?.FirstOrDefault(x => x.RFF?.C506?.E1153 == "ACD");
                if (myUserSG == null)
                {
                    MoveFileUnderProcessingError(filename, $"Тег E1153 со значением ACD не найден. Невозможно получить логин пользователя.");
                    continue;
                }

                string myLogin = _clientWrapper.AccountConfigurations.ConnectorLogin;
                string login = myUserSG.RFF?.C506?.E1154;
                if (string.IsNullOrEmpty(login))
                {
                    MoveFileUnderProcessingError(filename, $"Аперак не содержит логин пользователя.");
                    continue;
                }
                // Logins match case-insensitively. An aperak for another login stays in place and
                // is only aged out below.
                if (login.Equals(myLogin, StringComparison.OrdinalIgnoreCase))
                {
                    // A bad or empty E0062 moves the file aside instead of ending the whole run.
                    long docId;
                    if (!long.TryParse(aperak.UNH?.E0062, out docId))
                    {
                        MoveFileUnderProcessingError(filename, $"Аперак содержит некорректный идентификатор документа (E0062).");
                        continue;
                    }
                    try
                    {
                        var operationDone = false;
                        // GetDocumentCard reports failure through err. Either err or a null
                        // document skips straight to the age check.
                        var (err, document) = _clientWrapper.GetDocumentCard(docId);
                        if (!err && document != null)
                        {
                            // E9321 selects the action: OK accepts and ERR rejects. Any other
                            // value, or a missing one, does nothing and leaves the file for the
                            // age check.
                            switch (aperak.SG4?.ERC?.C901?.E9321)
                            {
                                case "OK":
                                    // UPD_SF documents are accepted directly without a buyer
                                    // title. Every other type, UPD_SF_DOP included, goes through
                                    // AcceptDocument, which builds and sends one.
                                    if (document.DocumentTypeCode == "UPD_SF")
                                    {
                                        //автопринятие УПД (без титула)
                                        operationDone = _clientWrapper.AcceptDocument(document);
                                        ValroliaLogger.Write($"Документ с Id {document.Id} успешно принят.");

                                    }
                                    else
                                    {
                                        operationDone = AcceptDocument(aperak, document, myUser);
                                        if (document.DocumentTypeCode == "UPD_SF_DOP" && operationDone)
                                        {
                                            _clientWrapper.ComClient.AddDocumentComment(document.Id, $"Подписан Коннектором: {myUserFio}", DocumentCommentVisibility.External);
                                        }
                                    }
                                    break;
                                case "ERR":
                                    operationDone = RejectDocument(aperak, document);
                                    if (document.DocumentTypeCode == "UPD_SF_DOP" && operationDone)
                                    {
                                        _clientWrapper.ComClient.AddDocumentComment(document.Id, $"Отклонен Коннектором: {myUserFio}", DocumentCommentVisibility.External);
                                    }
                                    break;
                            }
                            // Success deletes the local file. A failed accept or reject keeps it,
                            // so it is retried on each pass until it ages out.
                            if (operationDone)
                            {
                                File.Delete(filename);
                                continue;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // An error for one document is logged at Trace and does not stop the loop.
                        Logger.Trace(
                            $"Ошибка получения документа с Id {docId}: {ex.Message}. StackTrace: {ex.StackTrace}", default(ExchangePlatform));
                    }
                }
                else
                {
                    Logger.Info($"Аперак {filename} создан для пользователя {login}. Текущий пользователь {myLogin}. Аперак не будет обработан.");
                }


                // A file still present here was not handled. Once its creation time is three days
                // or more in the past, it goes to ProcessingError: a file created at 10:00 is
                // moved on the first pass at or after 10:00 three days later.
                var finfo = new FileInfo(filename);
                if (finfo.Exists)
                {
                    if (finfo.CreationTime.AddDays(3) <= DateTime.Now)
                    {
                        MoveFileUnderProcessingError(filename, $"Аперак старше 3 дней и обработан не будет.");
                    }
                }
            }
        }

        /// <summary>
        /// A document file name that contains this marker switches the signer's authority condition
        /// from Buyer to Operator.
        /// </summary>
        private readonly string NewUpdPrefix = "ON_NSCHFDOPPR";

        /// <summary>
        /// Builds the buyer title from the aperak, has the service turn it into title content, and
        /// accepts the document with that content. A title-building error, null content or any
        /// service error gives false.
        /// </summary>
        public bool AcceptDocument(Aperak aperak, Document doc, User user)
        {
            try
            {
                UniversalDocumentAcceptInfo acptTitle;

                try
                {
                    ValroliaLogger.Write($"Формирование титула покупателя для документа с id {doc.Id}.");
                    bool isNewUpd = doc.Filename.Contains(NewUpdPrefix);
                    acptTitle = CreateAcceptInfo(aperak, user, isNewUpd);
                }
                catch(Exception ex)
                {
                    ValroliaLogger.Write("Ошибка создания титула.", ex);
                    return false;
                }

                var fileContent = _clientWrapper.CreateDocumentAcceptTitleForUpdAndUcd(doc.Id, acptTitle);
                
                if (fileContent == null) 
                    return false;

                return _clientWrapper.AcceptDocumentWithTicket(fileContent, doc.Id);
            }
            catch (Exception ex)
            {
                ValroliaLogger.Write($"Ошибка принятия документа с Id {doc.Id}.", ex);
                return false;
            }
        }

        private UniversalDocumentAcceptInfo CreateAcceptInfo(Aperak aperak, User user, bool newUpd)
        {
            // Takes the first E4440 text under SG4/SG5/FTX/C108 as the acceptance basis. A missing
            // group on the way gives null, which the check below throws on, and a null or empty
            // E4440 list throws at the index. AcceptDocument turns any of these into false.
            string dealSummary = aperak.SG4?.SG5?.FTX?.C108?.E4440[0];
            if (string.IsNullOrEmpty(dealSummary))
            {
                throw new Exception(" Не удалось получить основание принятия (dealsummary) либо оно оказалось пустым.");
            }

            string dateStr = aperak.DTM?.C507?.E2380;
            if (string.IsNullOrEmpty(dateStr))
            {
                throw new Exception("Не удалось получить дату принятия либо она оказалась пустой.");
            }
            // E2380 must be exactly eight digits in year, month, day order. Anything else throws
            // FormatException, which AcceptDocument also turns into false.
            DateTime date = DateTime.ParseExact(dateStr, "yyyyMMdd", null);

            // A single signer: the user's title and name together with the company's INN, name and
            // registration data, signing for the organization with job duties as its authority.
            var forUpdDocumentSigner = new DocumentSignerInfo()
            {
                    SignerAuthority = new SignerAuthority()
                    {
                        Condition = newUpd ? (int)EdsSignerAuthorityCondition.Operator : (int)EdsSignerAuthorityCondition.Buyer,
                        //Должностные обязанности
                        Authority = "Должностные обязанности",
                        AuthorityScope = (int)EdsSignerAuthorityScope.ScopeInvoices
                    },
                    Signer = new InfoSigner
                    {
                        Title = user.Title,
                        Person = new Person
                        {
                            FirstName = user.Person.FirstName,
                            MiddleName = user.Person.MiddleName,
                            LastName = user.Person.LastName,
                        },
                        Inn = _myCompany.Inn,
                        Name = _myCompany.Name,
                        SignerType = SignerType.Organization,
                        RegistrationRequisites = _myCompany.RegistrationRequisites
                    }
            };

            var upd = new UniversalDocumentAcceptInfo
            {
                  DealSummary = dealSummary,
                  Date = date,
                  DocumentSigner = new[] { forUpdDocumentSigner }
            };

            return upd;
        }


        private bool RejectDocument(Aperak aperak, Document doc)
        {
            try
            {
                // Uses every E4440 text under SG4/FTX/C108, a path without SG5, unlike the
                // acceptance basis.
                List<String> messages = aperak.SG4?.FTX?.C108?.E4440;
                if(messages == null || messages.Count == 0)
                {
                    ValroliaLogger.Write($"Не удалось получить комментарий для отклонения либо он оказался пустым.");
                    return false;
                }
                // Joins the texts with ", ", so ["No price", "Wrong date"] becomes "No price,
                // Wrong date". A missing or empty list, or a service error, gives false.
                string rejectionReason = String.Join(", ", messages.ToArray());

                return _clientWrapper.RejectWithRequestClarification(doc.Id, rejectionReason);
           }
            catch (Exception ex)
            {
                ValroliaLogger.Write($"Ошибка отклонения документа с Id {doc.Id}.", ex);
            }

            return false;
        }

        public void EventProcessed()
        {
            // Saves the settings control's current values to the settings file.
            SaveSettings();
        }

        public void Init(IClientWrapper clientWrapper)
        {
            // Must run before Process. It stores the client wrapper that every step uses,
            // initialises the settings decorator from the module kernel, and keeps the proxy when
            // those settings are ConnectorSettings.
            _clientWrapper = clientWrapper;
            var decorator = ValroliaModule.Kernel.Get<ISettingsDecorator>();
            decorator.InitSettings();
            var settings = decorator.Settings as Common.Settings.ConnectorSettings;
            if (settings != null)
            {
                _proxy = settings.Proxy;
            }
        }

        private ValroliaSettings LoadSettings()
        {
            // Settings live in a Courier\<connector login>\ValroliaSettings.xml file next to the
            // assembly, one file per login.
            _settingpath = Path.Combine(Path.Combine(Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "Courier"), _clientWrapper.AccountConfigurations.ConnectorLogin), "ValroliaSettings.xml");
            // This fixes _settingpath, which CreateSettingFile and SaveSettings write to. A
            // missing file is first written with defaults and then read back like any other.
            if (!File.Exists(_settingpath))
            {
                CreateSettingFile();
            }
            Logger.Info($"Настройки модуля для компании Valrolia файл {_settingpath}.", default(ExchangePlatform));
            ValroliaSettings settings = Common.Utils.DeserializeFromFile<ValroliaSettings>(_settingpath);
            // When deserialization gives null, defaults are used.
            if (settings == null)
            {
                settings = new ValroliaSettings();
            }
            return settings;
        }

        private UserControl CreateUserControl()
        {
            // The control is built once, with the settings as they were then, and later file
            // changes do not refresh it.
            if (_settingControl == null)
            {
                _settingControl = new SettingControl();
                _settingControl.Init(LoadSettings());
            }
            return _settingControl;
        }

        private void CreateSettingFile()
        {
            // Also replaces _setting with defaults. A write failure is only logged.
            _setting = new ValroliaSettings();
            try
            {
                using (var writer = new System.IO.StreamWriter(_settingpath))
                {
                    var serializer = new XmlSerializer(typeof(ValroliaSettings));
                    var namespaces = new XmlSerializerNamespaces();
                    serializer.Serialize(writer, _setting, namespaces);
                    Logger.Info("Настройки модуля для компании Valrolia сохранены успешно.", default(ExchangePlatform));
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Ошибка сохранения настроек в xml. Message " + ex.Message + " StackTrace " + ex.StackTrace, default(ExchangePlatform));
            }

        }

        private void SaveSettings()
        {
            // Reading UserControl builds the control if it does not exist yet, and in that case
            // the values saved are the ones just loaded from the file.
            _setting = (UserControl as SettingControl).GetSettings();
            try
            {
                using (var writer = new System.IO.StreamWriter(_settingpath))
                {
                    var serializer = new XmlSerializer(typeof(ValroliaSettings));
                    var namespaces = new XmlSerializerNamespaces();
                    serializer.Serialize(writer, _setting, namespaces);
                    Logger.Info("Настройки модуля для компании Valrolia сохранены успешно.", default(ExchangePlatform));
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Ошибка сохранения настроек в xml. Message " + ex.Message + " StackTrace " + ex.StackTrace, default(ExchangePlatform));
            }
        }

        /// <summary>
        /// Перемещает файл, пришедший в папку с ошибкой, в папку ProcessingError 
        /// и записывает причину отказа в лог.
        /// </summary>
        /// <param name="fullFileName"> полное имя обрабатываемого файла </param>
        /// <param name="reason"> причина по которой файл будет перемещён в папку ProcessingError </param>
        private void MoveFileUnderProcessingError(string fullFileName, string reason)
        {
            // The file moves into a ProcessingError subfolder of its own folder, under a name from
            // CommonHelper.GetFreeFileName. When the file is already gone, only the reason is
            // logged, without the path.
            string filedir = Path.GetDirectoryName(fullFileName);
            if(filedir != null && File.Exists(fullFileName))
            {
                string fileName = Path.GetFileName(fullFileName);
                string newFullFileName = Path.Combine(filedir, "ProcessingError", fileName);
                newFullFileName = CommonHelper.GetFreeFileName(newFullFileName);
                File.Move(fullFileName, newFullFileName);
                reason = reason + " " + fullFileName + ", XML файл перемещён по адресу " + newFullFileName;
            }
            ValroliaLogger.Write(reason);
        }

        /// <summary>
        /// Загружет файл м сервера и перемещает ан FTP
        /// </summary>
        private void SaveAperak(Aperak aperak, string oldFileName)
        {
            if (!Directory.Exists(_setting.AperakFolderPath))
            {
                Directory.CreateDirectory(_setting.AperakFolderPath);
            }
            // The local copy is named after the last segment of the remote path and overwrites any
            // local file of that name.
            string newFileName = Path.Combine(_setting.AperakFolderPath, oldFileName.Split('/').Last());
            try
            {
                using (var writer = new System.IO.StreamWriter(newFileName))
                {
                    var serializer = new XmlSerializer(typeof(Aperak));
                    var namespaces = new XmlSerializerNamespaces();
                    // The parsed model is serialized again instead of the downloaded bytes being
                    // copied, so the local file holds only what the Aperak type maps.
                    serializer.Serialize(writer, aperak, namespaces);
                    ValroliaLogger.Logger.Info($"Файл {oldFileName} загружен {newFileName}.");
                }
                // The remote file moves to Processed only after the local write succeeded. A write
                // error skips the move, so the file is fetched again on the next pass.
                FtpWeb.MoveFile(_setting, oldFileName, "Processed");
            }
            catch (Exception ex)
            {
                ValroliaLogger.Logger.Error("Ошибка сохранения файла " + newFileName + ". Message " + ex.Message + " StackTrace " + ex.StackTrace);
            }
        }

    }
}
