/*
 * Reads new document events from the SQLite database and exports the matching documents and
 * tickets as archives into folders set in per-login settings, then marks each handled event as
 * processed. Init must run first: it stores the client wrapper and sets the database table prefix,
 * and both settings loading and event handling use them. Each Process run reloads settings from
 * the XML file and keeps only event types listed in EventTypes. If processing is disabled, the
 * events are marked processed without any download. Otherwise ticket events go to DownloadTickets
 * and all other events to DownloadDocuments.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Connector.Common;
using Connector.Modules.Welraria.UI;
using Ninject;
using Syletro.Eds.Api;
using Syletro.Eds.Core;

namespace Connector.Modules.Welraria.Core
{
    /// <summary>
    /// Модуль загрузки документов и квитанций.
    /// Настройки хранятся в папке, расположенной по пути Courier/логин коннектора.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public sealed class WelrariaProcess : IWelrariaModule
    {
        /// <summary>
        /// Расширение загружаемых файлов.
        /// </summary>
        private const string ExtensionXml = ".xml";

        /// <summary>
        /// Папка с настройками конкретного пользователя.
        /// </summary>
        private const string FolderCourier = "Courier";

        /// <summary>
        /// Типы событий
        /// </summary>
        public List<DocumentEventType> EventTypes { get; } =
        [
            DocumentEventType.NewIncomingReceipt,
            DocumentEventType.NewIncomingGeneratedXmlDocument,
            DocumentEventType.DocumentFlowCompleted,
            DocumentEventType.DocumentSigned,
            DocumentEventType.PriceSpecificationFulfilled,
            DocumentEventType.PriceSpecificationRegected
        ];

        /// <summary>
        /// Соответствие транспортных типов квитанций расширенным типам документов.
        /// </summary>
        private static readonly IReadOnlyDictionary<TransportDocumentType, ExtendedDocumentType> _ticketsDocumentTypes = new Dictionary<TransportDocumentType, ExtendedDocumentType>
        {
            { TransportDocumentType.ResponseOnAdditionalSigner, ExtendedDocumentType.ResponseOnAdditionalSigner },
            { TransportDocumentType.ResponseOnDirector, ExtendedDocumentType.ResponseOnDirector },
            { TransportDocumentType.ResponseOnDirectorVerificationByEmail, ExtendedDocumentType.ResponseOnDirectorVerificationByEmail },
            { TransportDocumentType.ResponseOnDirectorVerificationByPhoneNumber, ExtendedDocumentType.ResponseOnDirectorVerificationByPhoneNumber },
            { TransportDocumentType.ResponseOnPowerOfAttorneyRevoked, ExtendedDocumentType.ResponseOnPowerOfAttorneyRevoked },
        };

        /// <summary>
        /// Клиент
        /// </summary>
        private IClientWrapper _clientWrapper;

        /// <summary>
        /// Injected through the constructor; Init sets its table prefix to the connector login, and
        /// Dispose disposes it.
        /// </summary>
        private readonly ISqliteDatabase _database;

        /// <summary>
        /// Контрол настроек
        /// </summary>
        private SettingControl _settingControl;

        /// <summary>
        /// Путь файла настроек
        /// </summary>
        private string _settingsFilePath;

        /// <summary>
        /// Настройки модуля.
        /// </summary>
        private WelrariaSettings _settings;

        public WelrariaProcess(ISqliteDatabase database)
        {
            _database = database;
        }

        /// <summary>
        /// Имеет свои настройки
        /// </summary>
        public bool HasOwnSettings => true;

        /// <summary>
        /// Флаг начала обработки.
        /// </summary>
        private bool _isProcessing;

        /// <summary>
        /// Наименование модуля
        /// </summary>
        public string Name => "Настройки модуля для компании Альфаресурс";

        /// <summary>
        /// Контрол с настройками
        /// </summary>
        public UserControl UserControl => CreateUserControl();
        
        /// <summary>
        /// Флаг использования подписки на события
        /// </summary>
        public bool UseSubscription => true;

        /// <summary>
        /// Хэш-код проекта
        /// </summary>
        public string ProjectHashCode => ProjectHashCodes.Welraria;

        /// <summary>
        /// Освобождение ресурсов
        /// </summary>
        public void Dispose()
        {
            // The settings control exists only if UserControl or EventProcessed was read, hence
            // the null-conditional call.
            _settingControl?.Dispose();
            _database.Dispose();
        }

        /// <summary>
        /// Событие, вызываемое по окончании обработки.
        /// </summary>
        public void EventProcessed()
        {
            // Reading UserControl creates the control on first use, and that loads settings, so
            // Init must have run. The path written to is the one the latest LoadSettings call
            // stored.
            Helper.SaveSettings(((SettingControl)UserControl).GetSettings(), _settingsFilePath);
        }

        /// <summary>
        /// Инициализация модуля.
        /// </summary>
        /// <param name="cWrapper">Клиент</param>
        public void Init(IClientWrapper cWrapper)
        {
            _clientWrapper = cWrapper;
            // Every later database call, including reading events and marking them processed,
            // works against tables prefixed with this login.
            _database.SetTableNamePrefix(_clientWrapper.AccountConfigurations.ConnectorLogin);
        }

        /// <summary>
        /// Точка входа модуля.
        /// </summary>
        /// <param name="cancellationToken"></param>
        public void Process(CancellationToken cancellationToken) 
        {
            // A call that arrives while a run is in progress returns at once and does nothing.
            if (_isProcessing)
            {
                return;
            }

            _isProcessing = true;
            try
            {
                cancellationToken.ThrowIfCancellationRequested();
                // Settings are re-read on each run, so edits to the file apply from the next run
                // without a restart.
                _settings = LoadSettings();
                // A null result from the database is kept as null and handled by the check below,
                // the same way as an empty list.
                var eventsSet = _database.GetNewEvents()?.Where(documentEvent => EventTypes.Contains(documentEvent.EventType)).ToList();
                if (eventsSet is not null and { Count: > 0 })
                {
                    // Resolved through the static kernel set in WelrariaModule.OnLoad, so that
                    // module must be loaded first.
                    var manager = WelrariaModule.Kernel.Get<ISubscriptionEventManager>();
                    // With processing disabled, every matching event is marked processed and
                    // nothing is downloaded.
                    if (!_settings.EnableProcess)
                    {
                        foreach (var documentEvent in eventsSet)
                        {
                            manager.SetEventProcessed(documentEvent.Id, documentEvent.EventType, GetType(),
                                _clientWrapper.AccountConfigurations.ConnectorLogin, _database);
                        }
                        return;
                    }

                    // Tickets are handled before documents; the receipt event type alone decides
                    // which method gets an event.
                    DownloadTickets(eventsSet.Where(documentEvent => documentEvent.EventType == DocumentEventType.NewIncomingReceipt).ToList(), manager, cancellationToken);
                    DownloadDocuments(eventsSet.Where(documentEvent => documentEvent.EventType != DocumentEventType.NewIncomingReceipt).ToList(), manager, cancellationToken);
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation can come from either download method, because their cancellation
                // checks sit outside their own try blocks.
                Logger.Write("Завершение работы модуля по причине отмены выполнения.");
            }
            catch (Exception e)
            {
                Logger.Write("Произошла ошибка загрузки квитанций из СФЕРА Курьер.", e);
            }
            finally
            {
                // Runs on every exit path, including the early return, so the next call can run
                // again.
                _isProcessing = false;
            }
        }

        /// <summary>
        /// Загрузка элементов управления модуля.
        /// </summary>
        private UserControl CreateUserControl()
        {
            // Created once and then reused; the first creation loads settings from disk.
            if (_settingControl == null)
            {
                _settingControl = new SettingControl();
                _settingControl.Init(LoadSettings());
            }

            return _settingControl;
        }

        /// <summary>
        /// Загрузка документов событий в коллекции.
        /// </summary>
        /// <param name="documentEvents">Список событий документов.</param>
        /// <param name="manager"></param>
        /// <param name="cancellationToken"></param>
        private void DownloadDocuments(IEnumerable<DocumentEvent> documentEvents, ISubscriptionEventManager manager, CancellationToken cancellationToken)
        {
            // Null if the client returns no company; then only documents whose receiver id is also
            // null are saved.
            var myClientId = _clientWrapper.GetMyCompany()?.Id;

            // Events are grouped by document id, so a document with several events, for example
            // DocumentSigned and DocumentFlowCompleted, is fetched once and all of its events are
            // marked together.
            foreach (var group in documentEvents.GroupBy(x => x.DocumentId))
            {
                cancellationToken.ThrowIfCancellationRequested();
                try
                {
                    var document = _clientWrapper.ComClient.Document(group.Key);

                    // The extension comparison is ordinal, so "a.xml" matches and "a.XML" does
                    // not. Price specifications are exported whatever their file name.
                    if (Path.GetExtension(document.Filename) == ExtensionXml ||
                        document.DocumentTypeCode == "Price_specification")
                    {
                        // Outgoing documents are skipped silently, but their events are still
                        // marked processed below.
                        if (document.ReceiverId == myClientId)
                        {
                            SaveZipDocumentByFolder(document);
                        }
                    }
                    else
                    {
                        Logger.Write($"Документ с id [{document.Id}] не является XML и скачан не будет.");
                    }

                    // Reached only if fetching and saving did not throw; on error the group's
                    // events stay unmarked.
                    foreach (DocumentEvent documentEvent in group)
                    {
                        manager.SetEventProcessed(documentEvent.Id, documentEvent.EventType, GetType(), _clientWrapper.AccountConfigurations.ConnectorLogin, _database);
                    }
                }
                catch (Exception documentException)
                {
                    Logger.Write($"Произошла ошибка загрузки документа [{group.Key}] из СФЕРА Курьер.", documentException);
                }
            }
        }

        /// <summary>
        /// Загрузка квитанций.
        /// </summary>
        /// <param name="documentEventsTicketReceived">События о загрузке квитанций.</param>
        /// <param name="manager">Менеджер обработки событий.</param>
        /// <param name="cancellationToken"></param>
        private void DownloadTickets(IEnumerable<DocumentEvent> documentEventsTicketReceived, ISubscriptionEventManager manager, CancellationToken cancellationToken)
        {
            foreach (var documentEvent in documentEventsTicketReceived)
            {
                cancellationToken.ThrowIfCancellationRequested();
                // A ticket is saved only when its transport type is in the map, its extended type
                // equals the mapped value and it has an id. For example ResponseOnDirector paired
                // with ExtendedDocumentType.ResponseOnDirector is saved; any other pairing is only
                // marked processed.
                if (documentEvent.TicketType.HasValue && _ticketsDocumentTypes.ContainsKey(documentEvent.TicketType.Value) &&
                    _ticketsDocumentTypes[documentEvent.TicketType.Value] == documentEvent.ExtendedTicketType && documentEvent.TicketId != null)
                {
                    Logger.Write($"Загрузка квитанции с id [{documentEvent.TicketId}].");

                    try
                    {
                        Helper.TicketSaveToZip(_clientWrapper, documentEvent, _settings);
                    }
                    catch (Exception ex)
                    {
                        Logger.Write("Ошибка при скачивании квитанции.", ex);
                        // Skips marking, so an event whose ticket failed to save stays
                        // unprocessed.
                        continue;
                    }
                }
                
                // Also reached for events that fail the filter, so unsupported tickets are marked
                // processed without being saved.
                manager.SetEventProcessed(documentEvent.Id, documentEvent.EventType, GetType(), _clientWrapper.AccountConfigurations.ConnectorLogin, _database);
            }
        }

        /// <summary>
        /// Загрузка настроек.
        /// </summary>
        private WelrariaSettings LoadSettings()
        {
            // The settings file lives at <module folder>\Courier\<connector
            // login>\WelrariaSettings.xml.
            string settingFolder = Path.Combine(
                Path.Combine(
                    Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? throw new InvalidOperationException("Не удалось получить путь к папке Коннектора"), FolderCourier),
                _clientWrapper.AccountConfigurations.ConnectorLogin);

            // Stores the path as a side effect; EventProcessed writes to it.
            _settingsFilePath = Path.Combine(settingFolder, "WelrariaSettings.xml");
            if (!File.Exists(_settingsFilePath))
            {
                // A missing file is first created with default settings, so deserialization below
                // always has a file to read.
                Helper.SaveSettings(new WelrariaSettings(), _settingsFilePath);
            }

            // Falls back to fresh default settings when deserialization yields null.
            return Utils.DeserializeFromFile<WelrariaSettings>(_settingsFilePath) ?? new WelrariaSettings();
        }

        /// <summary>
        /// Сформировать архив документов
        /// </summary>
        /// <param name="document">Документ</param>
        private void SaveZipDocumentByFolder(Document document)
        {
            // The archive name comes from DocumentMask filled with the document info, and it is
            // placed in DocumentPath.
            var docInfo = _clientWrapper.GetDocinfo(document.Id);
            var filename = Helper.BuildZipName(_settings.DocumentMask, docInfo);
            var fullOutput = Path.Combine(_settings.DocumentPath, filename);
            Helper.DocumentSaveToZip(_clientWrapper, document, fullOutput);
        }
    }
}
