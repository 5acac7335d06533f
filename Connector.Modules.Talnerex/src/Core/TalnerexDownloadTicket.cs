/*
 * Downloads receipts for one connector account and saves each one as a zip in a folder chosen in
 * the settings. Process loads the settings from an XML file and reads new document events from the
 * SQLite database. For each receipt-delivered event with one of four type pairs, it fetches the
 * ticket through the client and zips the ticket XML together with its signature files. Each event
 * the loop reaches is then marked processed through the subscription event manager. Init must run
 * first, since it stores the client wrapper that settings loading, event marking and the settings
 * control depend on. The settings control is created lazily and edits the settings, and
 * SaveSettings writes them back to the path that LoadSettings sets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using Connector.Common;
using Connector.Common.Core;
using Connector.Modules.Talnerex.UI;
using Ionic.Zip;
using Syletro.Eds.Api;
using Syletro.Eds.Core;
using Ninject;
using NLog;

namespace Connector.Modules.Talnerex.Core
{
    /// <summary>
    /// Класс для загрузки отчетов для компании Хейнекен.
    /// </summary>
    public class TalnerexDownloadTicket : ITalnerexModule, IAdditionalModule, IUserModule, IDisposable
    {
        /// <summary>
        /// Работа с базой данных sqlite.
        /// </summary>
        private readonly ISqliteDatabase _database;

        /// <summary>
        /// Обертка клиента модуля.
        /// </summary>
        private IClientWrapper _clientWrapper;

        /// <summary>
        /// Путь к файлу с настройками модуля.
        /// </summary>
        private string _settingpath;

        /// <summary>
        /// The lock is static, so it is shared by every instance; an overlapping Process call from
        /// any instance returns at once instead of waiting.
        /// </summary>
        private static readonly object _locker = new object();

        /// <summary>
        /// Настройки модуля.
        /// </summary>
        private TalnerexSettings _setting;

        /// <summary>
        /// Контрол с настройками модуля.
        /// </summary>
        private SettingControl _settingControl;

        /// <summary>
        /// Имя модуля.
        /// </summary>
        public string Name => "Настройки модуля для компании Хейнекен";

        /// <summary>
        /// After the first read, this returns the same cached control each time. It requires Init
        /// first, because building the control loads settings through the client wrapper's
        /// connector login.
        /// </summary>
        public UserControl UserControl => CreateUserControl();

        /// <summary>
        /// Используется ли пользовательский интерфейс модуля.
        /// </summary>
        public bool HasOwnSettings => true;

        /// <summary>
        /// Логгер.
        /// </summary>
        public NLog.Logger Logger => HLogger.Logger;


        /// <summary>
        /// Используется ли система оповещений.
        /// </summary>
        public bool UseSubscription => true;

        /// <summary>
        /// Список событий, которые должен отслеживать модуль.
        /// </summary>
        public List<DocumentEventType> EventTypes { get; } = new List<DocumentEventType>()
            {
                DocumentEventType.RECEIPT_READ,
                DocumentEventType.RECEIPT_DELIVERED
            };

        /// <summary>
        /// The injected database is disposed in Dispose, so this instance acts as its owner.
        /// </summary>
        public TalnerexDownloadTicket(ISqliteDatabase database)
        {
            _database = database;
        }

        public string ProjectHashCode => ProjectHashCodes.Talnerex;

        public void Dispose()
        {
            _settingControl?.Dispose();
            // The database is disposed here too, together with the control if one was created.
            _database.Dispose();
        }

        /// <summary>
        /// Инициализировать модуль.
        /// </summary>
        public void Init(IClientWrapper clientWrapper)
        {
            _clientWrapper = clientWrapper;

            // Gives the database the connector login as its table-name prefix; this must happen
            // before Process reads any events.
            _database.SetTableNamePrefix(_clientWrapper.AccountConfigurations.ConnectorLogin);
        }

        /// <summary>
        /// Метод обработки сообщений.
        /// </summary>
        /// <param name="cancellationToken"></param>
        public void Process(CancellationToken cancellationToken)
        {
            //Блокировка проверок, пока не завершится обработка текущего.
            if (!Monitor.TryEnter(_locker))
                return;

            // Monitor.Exit in finally is reached only after TryEnter succeeded, because the early
            // return sits outside the try.
            try
            {
                cancellationToken.ThrowIfCancellationRequested();

                // Settings are reread from the file on every run, so settings saved in the UI take
                // effect on the next run; this call also sets _settingpath.
                _setting = LoadSettings();

                var events = _database.GetNewEvents();

                DownloadTickets(events, cancellationToken);
            }
            catch (OperationCanceledException)
            {
                // Cancellation can be raised here or inside DownloadTickets; the event being
                // handled at that point and all later events are not marked processed in this run.
                Logger.Error("Завершение работы модуля Хейнекен по причине отмены выполнения.");
            }
            catch (Exception ex)
            {
                Logger.Error($"Произошла ошибка загрузки квитанций из СФЕРА Курьер. Message {ex.Message}", ExchangePlatform.Syletro);
            }
            finally
            {
                Monitor.Exit(_locker);
            }
        }

        /// <summary>
        /// Сохранение настроек модуля через интерфейс (событие на кнопку).
        /// </summary>
        public void EventProcessed()
        {
            // Reading the UserControl inside SaveSettings builds the control if it does not exist
            // yet.
            SaveSettings();
        }

        /// <summary>
        /// Загрузка квитанций из Courier
        /// </summary>
        public void DownloadTickets(List<DocumentEvent> documentEvents, CancellationToken cancellationToken)
        {
            // Resolved through the static kernel that TalnerexModule.OnLoad sets; before OnLoad
            // runs it is null.
            var eventManager = TalnerexModule.Kernel.Get<ISubscriptionEventManager>();

            // _setting is assigned by Process just before this call; a direct caller must load the
            // settings first.
            if (_setting.EnableProcess)
            {
                foreach (var documentEvent in documentEvents)
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    //События доставки квитанций с подходящим сочетанием типа и расширенного типа.
                    if (documentEvent.EventType == DocumentEventType.RECEIPT_DELIVERED &&
                        (documentEvent.TicketType == TransportDocumentType.DELIVERY_NOTIFICATION &&
                        documentEvent.ExtendedTicketType == ExtendedDocumentType.ATTACHED_DOCUMENT_RECEIPT ||
                        documentEvent.TicketType == TransportDocumentType.RECEIPT &&
                        documentEvent.ExtendedTicketType == ExtendedDocumentType.DOCUMENT_RECEIPT_RECEIPT ||
                        documentEvent.TicketType == TransportDocumentType.ADDITIONAL_DOCUMENT &&
                        documentEvent.ExtendedTicketType == ExtendedDocumentType.DELIVERY_NOTIFICATION ||
                        documentEvent.TicketType == TransportDocumentType.CORRECTION_DOCUMENT &&
                        documentEvent.ExtendedTicketType == ExtendedDocumentType.SUPPLEMENTARY_AGREEMENT))
                    {
                        // Because && binds tighter than ||, each type/extended-type pair is tested
                        // as a unit, and any of the four pairs is accepted only together with
                        // RECEIPT_DELIVERED. For example, a RECEIPT_READ event is never downloaded
                        // but is still marked below.
                        if (documentEvent.TicketId != null)
                        {
                            Logger.Info($"Загрузка квитанции с Id {documentEvent.TicketId}", ExchangePlatform.Syletro);
                            DownloadTicket(documentEvent.TicketId.Value);
                        }
                    }

                    // Events are marked after the download attempt whatever its result, because
                    // DownloadTicket catches its own errors; this covers unmatched events and
                    // events without a TicketId as well.
                    eventManager.SetEventProcessed(documentEvent.Id, documentEvent.EventType, GetType(), _clientWrapper.AccountConfigurations.ConnectorLogin, _database);
                }
            }
            else
            {
                foreach (var documentEvent in documentEvents)
                {
                    // With processing disabled, every event is marked processed without a download
                    // attempt or a cancellation check.
                    eventManager.SetEventProcessed(documentEvent.Id, documentEvent.EventType, GetType(), _clientWrapper.AccountConfigurations.ConnectorLogin, _database);
                }
            }
        }

        /// <summary>
        /// Скачивание квитанции с идентификатором ticketId.
        /// </summary>
        /// <param name="ticketId"></param>
        public void DownloadTicket(long ticketId)
        {
            try
            {
                //Проверка наличия директории.
                if (!Directory.Exists(_setting.DownLoadFilePath))
                {
                    // The folder is created on demand, so a newly configured path works without
                    // manual setup.
                    Directory.CreateDirectory(_setting.DownLoadFilePath);
                }

                //Путь до файла отчета.
                var filePath = Path.Combine(_setting.DownLoadFilePath, ticketId.ToString() + ".zip");

                // An existing zip for this id counts as already downloaded; it is never
                // overwritten, and no client call is made.
                if (File.Exists(filePath))
                    return;

                // A null result means no zip is written and nothing is logged.
                var ticketDetails = _clientWrapper.ComClient.TicketGet(ticketId, false, false);
                if (ticketDetails == null)
                    return;

                // Entry names are encoded with code page 866 (OEM Cyrillic) inside the archive.
                var zip = new ZipFile(Encoding.GetEncoding(866));

                // Example: mask "{id}_{1}" with ticket Id 42 and DocumentId 7 gives "42_7.xml".
                var ticketFileName = TalnerexDownloadTicket.BuildFileNameString(_setting.TicketNameMask, ticketDetails) + ".xml";

                zip.AddEntry(ticketFileName, ticketDetails.Content.Content);

                // Each signature tuple provides the entry name in Item2 and the bytes in Item3;
                // the ticket file name is passed in so the signature names can be built from it.
                foreach (var signFile in ticketDetails.GetSignFiles(ticketFileName))
                {
                    var fileName = signFile.Item2;

                    var bResult = signFile.Item3;

                    zip.AddEntry(fileName, bResult);
                }

                zip.Save(filePath);

                Logger.Info("Квитанция загружена [" + filePath + "].", ExchangePlatform.Syletro);
            }
            catch (Exception ex)
            {
                // Every failure is logged and swallowed, so DownloadTickets goes on to mark the
                // event and continue with the next one.
                Logger.Error($"Ошибка при скачивании квитанции. Message {ex.Message} StackTrace {ex.StackTrace}", ExchangePlatform.Syletro);
            }
        }

        /// <summary>
        /// Преобразовать строку и дополнительной информацией.
        /// </summary>
        public static string BuildFileNameString(string mask, Ticket ticket)
		{
            // The replacements run in sequence on the running result, and placeholders that are
            // missing from the mask are simply left alone. {0} becomes an eight-digit date with no
            // separators, and {id} comes from the prefix that SettingControl adds.
            mask = mask.Replace("{id}", ticket.Id.ToString());
			mask = mask.Replace("{0}", ticket.Date.ToString("ddMMyyyy"));
			mask = mask.Replace("{1}", ticket.DocumentId.ToString());
			mask = mask.Replace("{2}", ticket.Direction.ToString());
			mask = mask.Replace("{3}", ticket.Type.ToString());
			mask = mask.Replace("{4}", ticket.ExtendedType.ToString());

			return mask;
		}

        private UserControl CreateUserControl()
        {
            // The control is built once and initialized from a freshly loaded settings object,
            // separate from the one Process uses.
            if (_settingControl == null)
            {
                _settingControl = new SettingControl(_clientWrapper);
                _settingControl.Init(LoadSettings());
            }
            return _settingControl;
        }
        /// <summary>
        /// Загрузить настройки модуля из xml.
        /// </summary>
        private TalnerexSettings LoadSettings()
        {
            var exePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string connectorName = _clientWrapper.AccountConfigurations.ConnectorLogin;
            var pathCourier = Path.Combine(exePath, "Courier");
            var pathConnector = Path.Combine(pathCourier, connectorName);
            // The path is <assembly folder>\Courier\<connector login>\HSettings.xml. It sets the
            // _settingpath that CreateSettingFile and SaveSettings write to, so this must
            // run before them.
            _settingpath = Path.Combine(pathConnector, "HSettings.xml");

            // If the file is missing, a default file is written first so that the read below has
            // something to load.
            if (!File.Exists(_settingpath))
            {
                CreateSettingFile();
            }

            Logger.Info("Настройки модуля файл " + _settingpath, ExchangePlatform.Syletro);

            var settings = Utils.DeserializeFromFile<TalnerexSettings>(_settingpath);

            // If deserialization returns null, default settings are used instead, with
            // EnableProcess false.
            if (settings == null)
                settings = new TalnerexSettings();
            return settings;
        }

        /// <summary>
        /// Создать файл настроек в файловой системе
        /// </summary>
        private void CreateSettingFile()
        {
            // This also replaces _setting with defaults; Process then overwrites _setting with the
            // value LoadSettings returns.
            _setting = new TalnerexSettings();
            try
            {
                using (var textWriter = new StreamWriter(_settingpath))
                {
                    var serializer = new XmlSerializer(typeof(TalnerexSettings));
                    var xns = new XmlSerializerNamespaces();
                    serializer.Serialize(textWriter, _setting, xns);
                    Logger.Info("Настройки модуля для компании Хейнекен сохранены успешно.", ExchangePlatform.Syletro);
                }
            }
            catch (Exception ex)
            {
                Logger.Error($"Ошибка сохранения настроек в xml. Message {ex.Message} StackTrace {ex.StackTrace}", ExchangePlatform.Syletro);
            }
        }

        /// <summary>
        /// Сохранить настройки модуля.
        /// </summary>
        private void SaveSettings()
        {
            // Going through UserControl ensures LoadSettings has already run, through
            // CreateUserControl, so _settingpath is set before the write.
            _setting = ((SettingControl)UserControl).GetSettings();

            try
            {
                // StreamWriter replaces the existing file contents with the control's current
                // values.
                using (var textWriter = new StreamWriter(_settingpath))
                {
                    var serializer = new XmlSerializer(typeof(TalnerexSettings));
                    var xns = new XmlSerializerNamespaces();
                    serializer.Serialize(textWriter, _setting, xns);
                    Logger.Info("Настройки модуля для компании Хейнекен сохранены успешно.", ExchangePlatform.Syletro);
                }
            }
            catch (Exception ex)
            {
                Logger.Error($"Ошибка сохранения настроек в xml. Message {ex.Message} StackTrace {ex.StackTrace}", ExchangePlatform.Syletro);
            }
        }


    }
}
