/*
 * Sends an agreement on electronic document exchange to each client listed in spreadsheets placed
 * in a configured folder. Init loads the XML settings for the current connector login. Each
 * Process call runs only when uploading is enabled and no other run is active. It reads every file
 * in the folder: .xls/.xlsx rows become ClientInfo entries and the .htm file becomes the template.
 * Each client is then checked with FindCompany, the template is filled with that client's details,
 * rendered to PDF and queued as a delayed dispatch that needs a signature. EventProcessed writes
 * the settings control's values back to the same XML file.
 */
using Connector.Common;
using Syletro.Eds.Api;
using Syletro.Eds.Core;

using NLog;
using NLog.Config;

using Ninject;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;

using ExpertPdf.PdfCreator;
using Document = ExpertPdf.PdfCreator.Document;

using DelayedDispatch = Syletro.Eds.Api.DelayedDispatch;
using ClientQuery = Syletro.Eds.Api.ClientQuery;

using Connector.Modules.Nordavo.UI;

namespace Connector.Modules.Nordavo.Core
{
    internal class NordavoUpload : INordavoModule
    {
        public List<DocumentEventType> EventTypes { get; } = new List<DocumentEventType>();
        /// <summary>
        /// Static, so the busy flag is shared by every instance: 1 while a Process run is in
        /// progress, 0 otherwise.
        /// </summary>
        private static int _taskProcess;
        /// <summary>
        /// Set by LoadSettings and then used by CreateSettingFile and SaveSettings, so LoadSettings
        /// must run before either writes.
        /// </summary>
        private string _settingPath;
        private IClientWrapper _clientWrapper;
        /// <summary>
        /// Full path of the last .htm that Load saw; if the folder holds several templates, the
        /// last one listed wins.
        /// </summary>
        private string _patternFile;
        private SettingControl _settingControl;
        /// <summary>
        /// Spreadsheets that Load parsed; Process deletes them once the agreements have been
        /// created.
        /// </summary>
        private List<string> _sourceFiles;
        /// <summary>
        /// Settings read by Process; SaveSettings replaces them with the control's values.
        /// </summary>
        private NordavoSettings _nordavoSetting;
        public bool HasOwnSettings => true;

        public List<ClientInfo> ListCompany { get; set; }
        public Logger Logger => NordavoLogger.Logger;
        public string Name => "Настройки модуля для компании НордКом";

        public UserControl UserControl => CreateUserControl();

        /// <summary>
        /// Has no setter or initialiser, so it is always false.
        /// </summary>
        public bool UseSubscription { get; }
        public string ProjectHashCode => ProjectHashCodes.Nordavo;

        public void Dispose()
        {
            _settingControl?.Dispose();
        }

        /// <summary>
        /// Saves the control's settings after each processed event, so edits made in the UI take
        /// effect on the next Process.
        /// </summary>
        public void EventProcessed()
        {
            SaveSettings();
        }

        /// <summary>
        /// Must run before Process, and the wrapper has to be stored first because LoadSettings
        /// builds the settings path from its ConnectorLogin.
        /// </summary>
        public void Init(IClientWrapper clientWrapper)
        {
            ExpertPdf.PdfCreator.LicensingManager.LicenseKey = "<EXPERTPDF_LICENSE_KEY>";
            _clientWrapper = clientWrapper;
            _nordavoSetting = LoadSettings();
        }
        public void Process(CancellationToken cancellationToken)
        {
            // A freshly created settings file has EnableUploadAgreement false, so nothing is
            // uploaded until it is switched on.
            if (_taskProcess == 0 && _nordavoSetting.EnableUploadAgreement)
            {
                _taskProcess = 1;
                try
                {
                    var files = Directory.GetFiles(_nordavoSetting.SourceFilePath);
                    foreach (var file in files)
                    {
                        Load(file, cancellationToken);
                    }

                    // Files are deleted only when the folder held at least one file; an exception
                    // in CreateAgrement jumps to the catch and leaves all files in place for the
                    // next run.
                    if (files.Any())
                    {
                        CreateAgrement(cancellationToken);
                        foreach (var file in _sourceFiles)
                        {
                            File.Delete(file);
                        }
                        File.Delete(_patternFile);
                    }
                }
                catch (OperationCanceledException)
                {
                    Logger.Error("Завершение работы модуля по причине отмены выполнения.");
                }
                catch (Exception e)
                {
                    Logger.Error(string.Format("Ошибка обработки в модуле {0}. Message {1}", Assembly.GetAssembly((typeof(INordavoModule))), e.Message), default(ExchangePlatform));
                }

                // Reached after either catch as well, so a failed or cancelled run does not block
                // later runs.
                _taskProcess = 0;
            }
        }

        /// <summary>
        /// The clients of every spreadsheet are added to ListCompany, and all are queued for
        /// deletion. The switch is case-sensitive: ".XLSX" is ignored.
        /// Only ".htm" counts as a template, so leftover ".html" temporary files are never picked
        /// up.
        /// </summary>
        private void Load(string dataFileName, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            if (_sourceFiles == null)
            {
                _sourceFiles = new List<string>();
            }
            switch (Path.GetExtension(dataFileName))
            {
                case ".xls":
                case ".xlsx":
                    {
                        (ListCompany ?? (ListCompany = new List<ClientInfo>())).AddRange(XlsParser.LoadDataFromExcel(dataFileName)); _sourceFiles.Add(dataFileName);
                        break;
                    }
                case ".htm":
                    {
                        _patternFile = dataFileName;
                        break;
                    }
            }
        }
        /// <summary>
        /// Returns true only when the INN has 10 or 12 characters, a KPP is given unless the INN
        /// has 12, FindCompany returns a company, and Contract is not empty. For example, INN
        /// 1234567890 with an empty KPP returns false and logs the missing KPP.
        /// </summary>
        private bool ClientValid(ClientInfo clientInfo)
        {
            bool isInvalid;

            if (clientInfo.Inn.Length == 10 || clientInfo.Inn.Length == 12)
            {
                if (!string.IsNullOrEmpty(clientInfo.Kpp) || clientInfo.Inn.Length == 12)
                {
                    try
                    {
                        // A lookup that throws is handled like one that finds nothing: it is
                        // logged and the client is rejected.
                        var loadCompany = _clientWrapper.ComClient.FindCompany(clientInfo.Inn, string.Empty, clientInfo.Kpp);
                        if (loadCompany != null)
                        {
                            isInvalid = true;
                        }
                        else
                        {
                            Logger.Error(string.Format("Компания {0} с ИНН: {1} КПП:{2} не найдена, номер строки: : {3}", clientInfo.Name, clientInfo.Inn, clientInfo.Kpp, clientInfo.Number), default(ExchangePlatform));
                            isInvalid = false;
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Error(string.Format("Компания {0} с ИНН: {1} КПП:{2} не найдена, номер строки: : {3} {4}", clientInfo.Name, clientInfo.Inn, clientInfo.Kpp, clientInfo.Number, e.Message), default(ExchangePlatform));
                        isInvalid = false;
                    }
                }
                else
                {
                    isInvalid = false;
                    Logger.Error(string.Format("Не заполнено обязательное поле - КПП, номер строки: : {0}, номер строки: : {1}", clientInfo.Kpp, clientInfo.Number), default(ExchangePlatform));
                }
            }
            else
            {
                isInvalid = false;
                Logger.Error(string.Format("Не корректный ИНН {0} компания: {1}, номер строки: : {2}", clientInfo.Inn, clientInfo.Name, clientInfo.Number), default(ExchangePlatform));
            }
            // Checked after the INN/KPP steps, so it can reject a client that passed them, and one
            // row may log two errors.
            if (string.IsNullOrEmpty(clientInfo.Contract))
            {
                isInvalid = false;
                Logger.Error(string.Format("Не заполнено обязательное поле - ПокупательДоговор, номер строки: : {0}", clientInfo.Number), default(ExchangePlatform));
            }

            return isInvalid;
        }

        /// <summary>
        /// Invalid clients are only logged; each valid client gets its own PDF and dispatch, in
        /// list order.
        /// </summary>
        private void CreateAgrement(CancellationToken cancellationToken)
        {
            if (ListCompany.Any())
            {
                foreach (var clientInfo in ListCompany)
                {
                    // Проверка корректности ИНН/КПП
                    if (ClientValid(clientInfo))
                    {
                        byte[] agreement = LoadPdfTemplate(clientInfo, cancellationToken);
                        CreateDelayedDispatch(agreement, clientInfo, cancellationToken);
                    }
                }
            }
        }

        /// <summary>
        /// Queues the PDF for the client's INN/KPP, requires a signature, and sets a window from
        /// one day to sixty days after now.
        /// </summary>
        private void CreateDelayedDispatch(byte[] agreement, ClientInfo clientInfo, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            var dispatch = new DelayedDispatch()
            {
                Content = agreement,
                IsNeedSign = true,
                FileName = "Соглашение о документообороте в электронном виде.pdf",
                From = DateTime.Now.AddDays(1),
                To = DateTime.Now.AddDays(60),
                Number = "Б/Н",
                TypeCode = "Agreement_Cooperation",
                MimeType = "application/pdf",
                Receivers = new List<ClientQuery> { new ClientQuery() { Inn = clientInfo.Inn, Kpp = clientInfo.Kpp } }
            };
            // Only a positive return is logged as success; any other result is not logged.
            if (_clientWrapper.ComClient.AddDelayedDispatch(dispatch) > 0)
            {
                Logger.Info(" Соглашение о документообороте в электронном виде компании " + clientInfo.Name + " с ИНН: " + clientInfo.Inn + " КПП:" + clientInfo.Kpp + " успешно отправлено. ", default(ExchangePlatform));
            }
        }

        /// <summary>
        /// Writes default settings (upload disabled, no folder) so that LoadSettings has a file to
        /// read. The empty namespace set keeps the xsi/xsd declarations out of the XML. A failure,
        /// such as a missing folder, is logged and not thrown.
        /// </summary>
        private void CreateSettingFile()
        {
            _nordavoSetting = new NordavoSettings();
            try
            {
                using (var sw = new StreamWriter(_settingPath))
                {
                    var xser = new XmlSerializer(typeof(NordavoSettings));
                    var ns = new XmlSerializerNamespaces();
                    xser.Serialize(sw, _nordavoSetting, ns);
                    Logger.Info("Настройки модуля для компании НордКом сохранены успешно.", default(ExchangePlatform));
                }
            }
            catch (Exception e)
            {
                Logger.Error("Ошибка сохранения настроек в xml. Message " + e.Message + " StackTrace " + e.StackTrace, default(ExchangePlatform));
            }
        }

        /// <summary>
        /// Backs the UserControl property, so every access returns the same control; SaveSettings
        /// depends on this to read the user's edits.
        /// </summary>
        private UserControl CreateUserControl()
        {
            // Built once and initialised from the file, not from _nordavoSetting.
            if (_settingControl == null)
            {
                _settingControl = new SettingControl();
                _settingControl.Init(LoadSettings());
            }

            return _settingControl;
        }

        /// <summary>
        /// Fills the template for one client and returns the PDF bytes. The filled HTML is written
        /// to a GUID-named .html file in the source folder because the converter reads from a file
        /// path. Load ignores .html, and the file is deleted after the PDF is saved.
        /// </summary>
        private byte[] LoadPdfTemplate(ClientInfo clientInfo, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            var guid = Guid.NewGuid().ToString();
            var directory = _nordavoSetting.SourceFilePath;
            // _patternFile comes from Directory.GetFiles and already includes the folder; when
            // SourceFilePath is absolute, _patternFile is rooted and Path.Combine returns it
            // unchanged.
            var fullPattern = Path.Combine(directory, _patternFile);
            var fullHtmlPath = Path.Combine(directory, guid + ".html");
            var htmlPage = File.ReadAllText(fullPattern);
            // Each placeholder word is replaced wherever it appears in the template, in the order
            // name, INN, KPP, contract.
            htmlPage = htmlPage.Replace("ПокупательНаименование", clientInfo.Name).Replace("ПокупательИНН", clientInfo.Inn).Replace("ПокупательКПП", clientInfo.Kpp).Replace("ПокупательДоговор", clientInfo.Contract);

            using (var writer = new StreamWriter(fullHtmlPath))
            {
                writer.Write(htmlPage);
            }

            Document document = new Document
            {
                CompressionLevel = CompressionLevel.BestSpeed,
                Margins = new Margins(100f, 10f, 0, 0),
                Security = { CanPrint = true, UserPassword = string.Empty },
                DocumentInformation = {Author = "NordavoUploadModule" }
            };

            PdfPage page = document.Pages.AddNewPage(PageSize.A4, new Margins(0, 20, 20, 0), PageOrientation.Portrait);
            // The footer area is 80 units high and as wide as the page's client area.
            document.FooterTemplate = document.AddTemplate(page.ClientRectangle.Width, 80);

            HtmlToPdfElement htmlToPdfElement = new HtmlToPdfElement(fullHtmlPath);
            page.AddElement(htmlToPdfElement);

            using (var stream = new MemoryStream())
            {
                // The bytes are copied out before the temporary HTML is deleted and the stream is
                // disposed.
                document.Save(stream);
                var bytes = stream.ToArray();
                File.Delete(fullHtmlPath);
                return bytes;
            }
        }

        private NordavoSettings LoadSettings()
        {
            // Gives a separate file per connector login: <assembly
            // folder>\Courier\<ConnectorLogin>\NordavoSettings.xml. Also sets the path
            // that SaveSettings writes to.
            _settingPath = Path.Combine(Path.Combine(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Courier"), _clientWrapper.AccountConfigurations.ConnectorLogin), "NordavoSettings.xml");
            if (!File.Exists(_settingPath))
            {
                CreateSettingFile();
            }
            Logger.Info("Настройки модуля файл " + _settingPath, default(ExchangePlatform));

            // A null deserialization result falls back to default settings.
            return (NordavoSettings)Utils.DeserializeFromFile<NordavoSettings>(_settingPath) ?? new NordavoSettings();
        }

        private void SaveSettings()
        {
            // Reads back what the control holds; going through the UserControl property creates
            // the control from the file if it was never shown.
            _nordavoSetting = ((SettingControl)UserControl)?.GetSettings();
            try
            {
                using (var sw = new StreamWriter(_settingPath))
                {
                    var xser = new XmlSerializer(typeof(NordavoSettings));
                    var ns = new XmlSerializerNamespaces();
                    xser.Serialize(sw, _nordavoSetting, ns);
                    Logger.Info("Настройки модуля для компании НордКом сохранены успешно.", default(ExchangePlatform));
                }
            }
            catch (Exception e)
            {
                Logger.Error("Ошибка сохранения настроек в xml. Message " + e.Message + " StackTrace " + e.StackTrace, default(ExchangePlatform));
            }
        }
    }
}
