/*
 * Scans a configured folder for XML document cards, reads each card's fields, and sends the
 * content file the card names through the wrapper's COM client as a new document. Process reloads
 * settings on every call, so values saved from the settings control apply on the next pass. Init
 * must run first, because LoadSettings reads the connector login from the wrapper. A card and its
 * content end up in Processed or ProcessingError beside the card, and a failure in one card does
 * not stop the scan.
 */
using Connector.Common;
using Connector.Modules.PririVia.UI;
using Connector.Modules.PririVia.Core;
using Syletro.Eds.Api;
using Syletro.Eds.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using Helper = Connector.Modules.PririVia.Core.Helper;

namespace Connector.Modules.PririVia.Core
{
    public class PririViaProcessModule : IPririVia
    {
        private const string FolderProcessed = "Processed";
        private const string FolderProcessingError = "ProcessingError";

        /// <summary>
        /// Static, so it is shared by every instance. It is set for the whole of Process and
        /// cleared in the finally block, so a call that overlaps a running pass returns at once.
        /// </summary>
        private static bool _isProcessing;
        private string _settingsFilePath;

        private IClientWrapper _clientWrapper;
        private PririViaSettings _setting;
        private SettingControl _settingControl;


        /// <summary>
        /// Always an empty list, built anew on each read.
        /// </summary>
        public List<DocumentEventType> EventTypes => new List<DocumentEventType>();
        public bool HasOwnSettings => true;
        public string Name => "Настройки модуля для компании ПринтПроф";
        /// <summary>
        /// CreateUserControl builds the control once and caches it, so each later read returns the
        /// same control.
        /// </summary>
        public UserControl UserControl => CreateUserControl();
        public bool UseSubscription => true;
        public string ProjectHashCode => ProjectHashCodes.PririVia;

        public void Dispose() => _settingControl?.Dispose();

        /// <summary>
        /// Saves the values shown in the settings control. If that control does not exist yet, it
        /// is built and loaded from file first.
        /// </summary>
        public void EventProcessed() => Helper.SaveSettings(((SettingControl)UserControl).GetSettings(), _settingsFilePath);

        public void Init(IClientWrapper clientWrapper) => _clientWrapper = clientWrapper;



        /// <summary>
        /// Данный метод вызывается через определенный промежуток времени для обработки файлов.
        /// </summary>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        public void Process(CancellationToken cancellationToken)
        {
            if (_isProcessing)
            {
                return;
            }

            _isProcessing = true;

            try
            {
                _setting = LoadSettings();

                // Disabled processing or an empty folder path ends the pass, and the finally block
                // still clears the flag.
                if (!_setting.EnableProcess || string.IsNullOrEmpty(_setting.FolderPath))
                {
                   return;
                }

                // Only top-level files are listed. The extension test below keeps only .xml cards,
                // so content files in the same folder are skipped.
                var files = Directory.GetFiles(_setting.FolderPath).AsParallel();

                foreach (var file in files)
                {
                    // Cancellation is checked before each file, so a file already being sent
                    // finishes first. The exception is caught below and logged.
                    cancellationToken.ThrowIfCancellationRequested();
                    // The comparison ignores case, so .XML and .Xml cards are processed too.
                    if (string.Equals(Path.GetExtension(file), ".xml", StringComparison.CurrentCultureIgnoreCase))
                    {
                        ProccessFile(file);
                    }
                }
            }
            catch (OperationCanceledException) { Logger.Write("Завершение работы модуля по причине отмены выполнения."); }
            catch (Exception e) 
            {
                // Any other error, such as a missing folder, is logged and ends this pass. The
                // next timed call starts over.
                Logger.Write("Ошибка в модуле.", e);
                
            }
            finally 
            { 
                _isProcessing = false; 
            }
            
        }

        //визуализация интерфейса настроек модуля
        private UserControl CreateUserControl()
        {
            if (_settingControl == null)
            {
                _settingControl = new SettingControl();
                // Settings are read from file only when the control is first built.
                _settingControl.Init(LoadSettings());
            }

            return _settingControl;
        }

        // Загрузка настроек модуля
        private PririViaSettings LoadSettings()
        {
            // The path is <assembly dir>\Courier\<ConnectorLogin>\PririviaSettings.xml. It is also
            // stored for EventProcessed.
            var executingDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ??
                                     throw new InvalidOperationException();
            var courierFolder = Path.Combine(executingDirectory, "Courier");

            // Throws if Init has not been called, because the wrapper is still null.
            var currentAccountFolder = Path.Combine(courierFolder, _clientWrapper.AccountConfigurations.ConnectorLogin);

            _settingsFilePath = Path.Combine(currentAccountFolder, "PririviaSettings.xml");
            if (!File.Exists(_settingsFilePath))
            {
                // A missing file is first written with defaults (processing off, no folder), so
                // the read below always finds a file.
                Helper.SaveSettings(new PririViaSettings(), _settingsFilePath);
            }

            Logger.Write($"Настройки модуля файл [{_settingsFilePath}].");

            // If deserialization yields null, defaults are used, and they switch processing off.
            return Utils.DeserializeFromFile<PririViaSettings>(_settingsFilePath) ?? new PririViaSettings();
        }

        private void ProccessFile(string file)
        {
            try
            {
                var fileInformation = new FileInfo(file);

                XPathDocument xpDoc;
                // A DTD in the card is ignored instead of processed.
                using (var reader = XmlReader.Create(file, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore }))
                {
                    xpDoc = new XPathDocument(reader);
                }
                var xpNav = xpDoc.CreateNavigator();

                // Each lookup takes the first matching text node under DocumentCard. A missing
                // element makes SelectSingleNode return null, so .Value throws and the catch moves
                // the card to ProcessingError.
                var parentDocumentId = xpNav.SelectSingleNode("DocumentCard//ParentDocumentId//text()").Value;

                var filename = xpNav.SelectSingleNode("DocumentCard//Content//Filename//text()").Value;

                var relation = xpNav.SelectSingleNode("DocumentCard//Relation//text()").Value;

                var number = xpNav.SelectSingleNode("DocumentCard//Number//text()").Value; 

                var receiverIuedo = xpNav.SelectSingleNode("DocumentCard//ReceiverIuedo//text()").Value;
                
                var typeCode = xpNav.SelectSingleNode("DocumentCard//TypeCode//text()").Value;

                // The directory is made to end in exactly one separator, so the prefix test cannot
                // match a sibling folder whose name starts the same way. Example: for a card in
                // C:\in, the file name ..\out\a.pdf resolves to C:\out\a.pdf, which does not start
                // with C:\in\ and is rejected.
                var cardDirectory = Path.GetFullPath(Path.GetDirectoryName(file))
                    .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                var filepath = Path.GetFullPath(Path.Combine(cardDirectory, filename));

                if (!filepath.StartsWith(cardDirectory, StringComparison.OrdinalIgnoreCase))
                {
                    // The catch moves only the card to ProcessingError, and the named file stays
                    // where it is.
                    throw new InvalidOperationException($"Файл [{filename}] находится вне папки карточки документа.");
                }

                // Only cards created within the last 24 hours, by local time, are sent. A card
                // created 25 hours ago fails this test, and it goes to ProcessingError together
                // with its content.
                if (fileInformation.CreationTime >= DateTime.Now.AddHours(-24))
                {
                    // Tickets are fetched before the relation is checked, so a failed lookup sends
                    // any card to ProcessingError, even one that needs no parent.
                    var ticketIds = _clientWrapper.ComClient.GetTicketIdList(parentDocumentId);
                    // Stays 0 unless some ticket carries a document id, and 0 means no parent was
                    // found.
                    var documentId = 0L;

                    //обогащение карточки документа
                    DocumentCard document = new DocumentCard
                    {
                        Content = new FileContent
                        {
                            Content = File.ReadAllBytes(filepath),
                            Filename = filename,
                            MimeType = "OctetStream"
                        },
                        Date = DateTime.Now,
                        Number = number,
                        TypeCode = typeCode
                        
                    };

                    // Only the exact, case-sensitive value Other starts the parent lookup. Any
                    // other relation sends the document without a parent.
                    if (relation == "Other")
                    {
                        if (!ticketIds.Any())
                        {
                            // With no tickets the card stays in the folder. It is retried on each
                            // pass until it is more than 24 hours old.
                            Logger.Write($"Отсутствуют квитанции,поиск родительского документа невозможен. Имя файла : {parentDocumentId}.");
                        }
                        else
                        {
                            // Every ticket is fetched. If several carry a document id, the one
                            // read last is kept.
                            foreach (var id in ticketIds)
                            {
                                var ticket = _clientWrapper.ComClient.TicketGet(id, false, false);

                                if (ticket.DocumentId.HasValue)
                                {
                                    documentId = ticket.DocumentId.Value;
                                }
                            }

                            if (documentId > 0)
                            {
                                //добавление документа в ответ входящему
                                Logger.Write($"Найден родительский документ id : {documentId}.");
                                document.ParentDocumentId = documentId;

                                var responseDoc = _clientWrapper.ComClient.DocumentAdd(receiverIuedo, document); 
                                Logger.Write($"Отправлен документ id : {responseDoc.Id}.");
                              // The card is moved before its content. If either file no longer
                              // exists, that move is skipped and a not-found note is logged.
                              Helper.MoveFileUnderProcessing(file, FolderProcessed, $"Успешно обработан");
                              Helper.MoveFileUnderProcessing(filepath, FolderProcessed, $"Успешно отправлен.");
                                
                            }
                            else
                            {
                                // The card stays in place here as well, so it is retried until the
                                // age test rejects it.
                                Logger.Write($"Найден родительский документ не найден. Имя файла : {parentDocumentId}");
                            }
                        }
                    }
                    else
                    {
                        // ParentDocumentId is left unset for these relations.
                        var newDoc = _clientWrapper.ComClient.DocumentAdd(receiverIuedo, document);
                        Logger.Write($"Отправлен документ id : {newDoc.Id} ");
                        Helper.MoveFileUnderProcessing(file, FolderProcessed, $"Успешно обработан");
                        Helper.MoveFileUnderProcessing(filepath, FolderProcessed, $"Успешно отправлен.");

                    }

                }
                else
                {
                    Logger.Write($"Просрочено время обработки файла {file} ");
                    Helper.MoveFileUnderProcessing(file, FolderProcessingError, $"Просрочено время обработки файла");
                    Helper.MoveFileUnderProcessing(filepath, FolderProcessingError, $"Просрочено время обработки файла");
                }

            }
               
            catch (Exception e) 
            {
                // If this move itself throws, the error reaches Process, which logs it and ends
                // the pass.
                Helper.MoveFileUnderProcessing(file, FolderProcessingError, e.Message);
                
            }

           }
        }
    }
