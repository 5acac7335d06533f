/*
 * Queues one signed agreement PDF as a delayed dispatch to the clients listed in a CSV file, and
 * keeps the module's settings in a per-login XML file. Init must run first, since LoadSettings
 * reads the connector login from the stored client wrapper. On each call, Process reloads the
 * settings. When processing is enabled, AgreementDelayedDispatch reads the PDF and the CSV from
 * the configured folder and turns each valid CSV line into a receiver. It then hands everything to
 * the client as one DelayedDispatch and deletes the source files. The settings control is built
 * once and cached, and EventProcessed writes its values back to the XML file.
 */
using Connector.Common;
using Connector.Modules.MirerelUpload.UI;
using Syletro.Eds.Api;
using Syletro.Eds.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Connector.Modules.MirerelUpload
{
    public class MirerelUpload : IMirerelUpload
    {
        /// <summary>
        /// Static, so every instance shares it. It is 1 while a Process call is running and 0
        /// otherwise, and a call that finds 1 returns at once without doing any work.
        /// </summary>
        private static int _mirerelUploadTaskResult;
        private IClientWrapper _clientWrapper;
        private string _settingpath;
        private MirerelUploadSettings _setting;
        private SettingControl _settingControl;

        public List<DocumentEventType> EventTypes
        {
            // Returns a new empty list on each read, so no document event types are reported.
            get { return new List<DocumentEventType>(); }
        }

        public string ProjectHashCode
        {
            get { return ProjectHashCodes.MirerelUpload; }
        }

        public void Dispose()
        {
            // Disposes the settings control only if UserControl was ever read.
            _settingControl?.Dispose();
        }

        public void Process(CancellationToken cancellationToken)
        {

            if (_mirerelUploadTaskResult == 0)
            {
                // Settings are reread from disk on every run, so values saved through the control
                // take effect on the next call.
                _setting = LoadSettings();
                _mirerelUploadTaskResult = 1;
                try
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    if (_setting.EnableProcess)
                        AgreementDelayedDispatch();
                }
                finally
                {
                    // Reset in finally so that a cancellation or an exception in the dispatch does
                    // not leave later calls blocked.
                    _mirerelUploadTaskResult = 0;
                }
            }
        }
        /// <summary>
        /// Works in &lt;AgreementFilePath&gt;\Out\Agreement and creates that folder if it is
        /// absent. It does nothing further unless both Agreement_Cooperation.pdf and clients.csv
        /// are there.
        /// </summary>
        private void AgreementDelayedDispatch()
        {
            string path = _setting.AgreementFilePath + "\\Out\\Agreement";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            string filePath = System.IO.Path.Combine(path, "Agreement_Cooperation.pdf");
            // The filter keeps only a file named exactly clients.csv, so the list holds zero or
            // one path; any other .csv file in the folder is left alone.
            var csv = Directory.GetFiles(path, "*.csv").Where(x => System.IO.Path.GetFileName(x) == "clients.csv").ToList();            
            if (!File.Exists(filePath) || csv.Count == 0)
                return;

            List<ClientQuery> AgreementCooperationReceivers = new List<ClientQuery>();            
            foreach (var item in csv)
            {
                using (var reader = new StreamReader(@item))
                {
                 
                    // Reads line by line until ReadLine returns null. A rejected line is logged
                    // and skipped with continue, so it never ends the loop.
                    while (true)
                    {
                        string str;
                        ClientQuery result = new ClientQuery();
                        if ((str = reader.ReadLine()) != null)
                        { 
                            // Field 0 is not used. Field 1 is the INN and the optional field 2 is
                            // the KPP.
                            List<string> list = str.Split(new char[] { ',' }).ToList();
                            // Lines with fewer than two or more than three fields are rejected
                            // here. A two-field line passes this check and the INN check but
                            // matches neither branch below, so it adds no receiver.
                            if (list.Count > 3 || list.Count < 2)
                            {
                                MirerelUploadLogger.Logger.Error($"Неверный формат csv-файла: должно быть ровно 3 запятых-разделителя. Обнаружено {list.Count} запятых.", default(ExchangePlatform));
                                continue;
                            }
                            // наличие допустимых только чисел   
                            if (Regex.IsMatch(list[1], "[^0-9]")) 
                            {
                                MirerelUploadLogger.Logger.Error("В ИНН(" + list[1] + ") обнаружены недопустимые символ(ы).", default(ExchangePlatform));
                                continue;
                            }
                            // если КПП нет(физ лица)
                            if (list.Count == 3 && (list[2]) == string.Empty) 
                            {
                                // A third field that is present but empty marks an individual,
                                // whose INN must be 12 characters; for example "a,123456789012,"
                                // adds a receiver with only Inn set.
                                if (list[1].Length != 12)
                                {
                                    MirerelUploadLogger.Logger.Error($"ИНН({list[1]}) для физ. лица должен состоять из 12 цифр. Обнаружено {list[1].Length} цифр.", default(ExchangePlatform));
                                    continue;
                                }
                                else 
                                { 
                                    result.Inn = list[1];
                                    AgreementCooperationReceivers.Add(result);                                
                                }
                            }
                                
                            else if (list.Count == 3)
                            {
                                // A non-empty third field marks an organisation. The KPP must be
                                // all digits, then the INN must be 10 characters and the KPP 9;
                                // for example "a,7701234567,770101001" adds a receiver with both
                                // Inn and Kpp.
                                if (Regex.IsMatch(list[2], "[^0-9]"))
                                {
                                    MirerelUploadLogger.Logger.Error("В КПП(" + list[2] + ") обнаружены недопустимые символ(ы).", default(ExchangePlatform));
                                    continue;
                                }
                                if (list[1].Length != 10 || list[2].Length != 9)
                                {
                                    MirerelUploadLogger.Logger.Error($"Для юр. лица ИНН({list[1]}) должен состоять из 12 цифр (oбнаружено {list[1].Length}), " +
                                                                     $"КПП({list[2]}) должен состоять из 9 цифр (oбнаружено {list[2].Length}).", default(ExchangePlatform));
                                    continue;
                                }

                                else
                                {
                                    result.Inn = list[1];
                                    result.Kpp = list[2];
                                    AgreementCooperationReceivers.Add(result);
                                    
                                }
                            }
                        }
                        else
                            break;
                    }
                }
            }

            object locker = new object();
            byte[] fileContent = null;
            lock (locker)
            {
                try
                {
                    // The attribute reset and the full-control rule for the current Windows user
                    // come before the read and the delete, which both need access to the file.
                    string userName = WindowsIdentity.GetCurrent().Name;
                    File.SetAttributes(filePath, FileAttributes.Normal);
                    AddFileSecurity(@filePath, userName, FileSystemRights.FullControl, AccessControlType.Allow);
                    fileContent = File.ReadAllBytes(@filePath);
                    File.Delete(@filePath);
                }
                catch (Exception exp)
                {
                    MirerelUploadLogger.Logger.Error("Ошибка удаления файла " + filePath + ", " + exp.StackTrace, default(ExchangePlatform));
                    // A failure after the read, for example in Delete, still lets the dispatch go
                    // out with the bytes already read; only a failure before the read ends the
                    // run.
                    if (fileContent == null)
                        return;
                }
            }

            // The dispatch is valid from now for one month, needs a signature and goes to every
            // receiver collected above, even when that list is empty.
            DelayedDispatch delayedDispatch = new DelayedDispatch();
            delayedDispatch.From = DateTime.Now;
            delayedDispatch.To = DateTime.Now.AddMonths(1);
            delayedDispatch.IsNeedSign = true;
            delayedDispatch.Receivers = AgreementCooperationReceivers;
            delayedDispatch.Number = "Б/Н";
            delayedDispatch.FileName = "Agreement_Cooperation.pdf";
            delayedDispatch.TypeCode = "Agreement_Cooperation";
            delayedDispatch.MimeType = "application/octet-stream";
            delayedDispatch.Content = fileContent;
            _clientWrapper.ComClient.AddDelayedDispatch(delayedDispatch);

            // The CSV is deleted only after AddDelayedDispatch returns. If that call throws, the
            // CSV stays while the PDF may already be gone.
            foreach (string file in csv)
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Writes default settings to _settingpath, which LoadSettings sets before calling this,
        /// and leaves _setting holding those defaults. Write errors are logged, not thrown.
        /// </summary>
        private void CreateSettingFile()
        {
            _setting = new MirerelUploadSettings();
            try
            {
                using (var stream = new StreamWriter(_settingpath))
                {
                    var serializer = new XmlSerializer(typeof(MirerelUploadSettings));
                    // An empty namespace set stops XmlSerializer from adding the default xsi and
                    // xsd declarations to the root element.
                    XmlSerializerNamespaces ns = new XmlSerializerNamespaces();                    
                    serializer.Serialize(stream, _setting, ns);
                    MirerelUploadLogger.Logger.Info("Настройки модуля загрузки для компании Telverel сохранены успешно.");
                }
            }

            catch (Exception exp)
            {
                 MirerelUploadLogger.Logger.Error("Ошибка сохранения настроек в xml. Message " + exp.Message + " StackTrace " + exp.StackTrace);     
            }
        }

        private void SaveSettings()
        {
            // Reading UserControl builds and initialises the control if needed, which runs
            // LoadSettings and so sets _settingpath before it is used below.
            _setting = ((SettingControl)UserControl).GetSettings();
            try
            {
                using (var stream = new StreamWriter(_settingpath))
                {
                    var serializer = new XmlSerializer(typeof(MirerelUploadSettings));
                    XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                    serializer.Serialize(stream, _setting, ns);
                    MirerelUploadLogger.Logger.Info("Настройки модуля загрузки для компании Telverel сохранены успешно.");
                }

            }

            catch(Exception exp)
            {
                MirerelUploadLogger.Logger.Error("Ошибка сохранения настроек в xml. Message " + exp.Message + " StackTrace " + exp.StackTrace);
            }
        }

        /// <summary>
        /// Persists whatever values the settings control currently holds.
        /// </summary>
        public void EventProcessed()
        {
            SaveSettings();
        }

        /// <summary>
        /// Reads the file's access control list, appends an allow or deny rule for the account and
        /// writes the list back to the file.
        /// </summary>
        void AddFileSecurity(string fileName, string account,
                   FileSystemRights rights, AccessControlType controlType)
        {
            // Windows ACLs only; other systems have none to grant.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return;

            FileSecurity fSecurity = File.GetAccessControl(fileName);


            fSecurity.AddAccessRule(new FileSystemAccessRule(account, rights, controlType));

            File.SetAccessControl(fileName, fSecurity);
        }

        /// <summary>
        /// Must be called before Process or UserControl, because LoadSettings reads the connector
        /// login through this wrapper.
        /// </summary>
        public void Init(IClientWrapper clientWrapper)
        {
            _clientWrapper = clientWrapper;
        }

        public string Name
        {
            get { return "Модуль загрузки соглашений для Telverel"; }
        }

        public UserControl UserControl
        {
            // Every read after the first returns the same cached control.
            get { return CreateUserControl(); }
        }

        public bool HasOwnSettings
        {
            get { return true; }
        }

        public bool UseSubscription
        {
            get { return false; }
        }

        private UserControl CreateUserControl()
        {
            if (_settingControl == null)
            {
                _settingControl = new SettingControl();
                _settingControl.Init(LoadSettings());
            }
            return _settingControl;
        }

        private MirerelUploadSettings LoadSettings()
        {
            // Each connector login gets its own file at <assembly
            // folder>\Courier\<ConnectorLogin>\MirerelUploadSettings.xml. The path is kept in a
            // field for the save methods.
            _settingpath = System.IO.Path.Combine(System.IO.Path.Combine(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "Courier"), _clientWrapper.AccountConfigurations.ConnectorLogin), "MirerelUploadSettings.xml");
            // A missing file is first written with default values, and its folder is created too.
            if (!File.Exists(_settingpath))
            {
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(_settingpath));
                CreateSettingFile();
            }
            MirerelUploadLogger.Logger.Info("Настройки модуля, файл " + _settingpath);
            MirerelUploadSettings setting = Utils.DeserializeFromFile<MirerelUploadSettings>(_settingpath);
            // A null result also falls back to defaults. With those, EnableProcess is false, so
            // Process dispatches nothing until it is switched on.
            if (setting == null)
                setting = new MirerelUploadSettings();
            return setting;
        }
    }
}
