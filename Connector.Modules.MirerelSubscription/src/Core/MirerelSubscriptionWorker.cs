/*
 * Runs the subscription cycle for one connector account. Process pulls events from the server into
 * a local SQLite store and acknowledges them on the server. It then handles new-document and
 * removal events, marks other event types processed, and purges processed rows. Init must run
 * first, because it supplies the client wrapper that Process and LoadSettings read and sets the
 * table prefix. Settings live in a per-account XML file that Process re-reads each time and
 * SaveSettings rewrites from the settings control. For each handled document with type code
 * Agreement_Cooperation, a notification mail is built and passed to MailSender.
 */
using System;
using System.Collections.Generic;
using NLog;
using System.Windows.Forms;
using Connector.Common;
using System.IO;
using System.Reflection;
using Connector.Modules.MirerelSubscription.UI;
using System.Xml.Serialization;
using System.Text;
using System.Linq;
using System.Threading;
using System.Net.Mail;
using Syletro.Eds.Api;
using Syletro.Eds.Core;

namespace Connector.Modules.MirerelSubscription.Core
{
    /// <summary>
    /// Обработчик документов.
    /// </summary>
    public class MirerelSubscriptionWorker : IMirerelSubscriptionModule, IAdditionalModule, IUserModule, IDisposable
    {
        #region Fields
        
        /// <summary>
        /// Статус выполнения задачи (1 - выполняется, 0 - не выполняется).
        /// </summary>
        private static Int32 _bTaskResult = 0;

        /// <summary>
        /// Обертка клиента.
        /// </summary>
        private IClientWrapper _clientWrapper;

        /// <summary>
        /// Assigned by LoadSettings; CreateSettingFile and SaveSettings write to it, so they depend
        /// on LoadSettings having run.
        /// </summary>
        private string _settingPath;

        private SettingControl _settingControl;

        /// <summary>
        /// Injected, but disposed by this worker's Dispose.
        /// </summary>
        private readonly ISqliteDatabase _database;

        private MirerelSettings _setting;
        
        #endregion Fields

        #region Properties

        /// <summary>
        /// Имя модуля
        /// </summary>
        public string Name => "Модуль подписки документов для Telverel";

        /// <summary>
        /// Компонент-элемент управления для вывода настроек модуля.
        /// </summary>
        public UserControl UserControl => CreateUserControl();
        /// <summary>
        /// Filled in the constructor with the two event types that EventProcess consumes.
        /// </summary>
        public System.Collections.Generic.List<DocumentEventType> EventTypes { get; } = new System.Collections.Generic.List<DocumentEventType>();

        /// <summary>
        /// Логгер.
        /// </summary>
        public Logger Logger => MirerelLogger.Logger;

        public bool HasOwnSettings => true;
        public bool UseSubscription => true;

        public string ProjectHashCode => ProjectHashCodes.MirerelSubscription;
        #endregion

        #region Methods

        /// <summary>
        /// Конструктор.
        /// </summary>
        public MirerelSubscriptionWorker(ISqliteDatabase database)
        {
            _database = database;
            EventTypes.Add(DocumentEventType.REMOVE_FROM_SUBSCRIPTION);
            EventTypes.Add(DocumentEventType.SUBSCRIPTION_NEW_DOCUMENT);
        }

        public void Dispose()
        {
            _settingControl?.Dispose();
            // Disposing here ends the database supplied to the constructor as well.
            _database.Dispose();
        }

        public void Process(CancellationToken cancellationToken)
        {
            // Reloading each run means a change to EnableProcess in the file takes effect on the
            // next call.
            _setting = LoadSettings();
            // The flag is static, so while any worker instance is inside the cycle, calls on every
            // instance return without doing work.
            if (_setting.EnableProcess && _bTaskResult == 0)
            {
                try
                {
                    _bTaskResult = 1;
                    // Cancellation is checked only once, before the steps; the resulting exception
                    // is caught and logged like any other error.
                    cancellationToken.ThrowIfCancellationRequested();
                    // Order matters: DeleteProcessedEvents runs last, so it removes only rows
                    // marked by the two steps before it. Events whose document card failed stay
                    // new and are retried next run.
                    LoadEvents();
                    EventProcess();
                    UpdateUnUseEvents();
                    DeleteProcessedEvents();
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
                finally
                {
                    // Resetting in finally keeps a failing step from blocking every later run.
                    _bTaskResult = 0;
                }
            }
        }

        private void UpdateUnUseEvents()
        {
            // Marking these processed lets DeleteProcessedEvents purge them instead of letting
            // them pile up in the local store.
            var events = _database.GetNewEvents().Where(x =>
                        x.EventType != DocumentEventType.SUBSCRIPTION_NEW_DOCUMENT &&
                        x.EventType != DocumentEventType.REMOVE_FROM_SUBSCRIPTION
                        ).ToList();
            foreach (var new_event in events)
            {
                _database.SetEventProcessed(new_event.Id);
            }
        }

        private void DeleteProcessedEvents()
        {
            _database.DeleteProcessedEvents();
        }

        private void LoadEvents()
        {
            var token = _setting.SubscriptionToken;
            var events = _clientWrapper.ComClient.GetSubscriptionEventsWithTotalsByCount(token, 15000);
            var events_id_on_remove = new List<long>();
            foreach (var doc_event in events.Events)
            {
                // Only events that InsertDocumentEvents reports as inserted are removed from the
                // server subscription. An event whose insert returns false stays on the server and
                // is fetched again next cycle.
                if (_database.InsertDocumentEvents(new[] { doc_event }))
                {
                    events_id_on_remove.Add(doc_event.Id);
                    Logger.Info( $"Добавлено событие в БД {doc_event.Id} {doc_event.ExtendedTicketType}, пользователь :{_clientWrapper.AccountConfigurations.Login}", ExchangePlatform.Courier);
                }
            }

            // The server call is skipped when nothing was inserted.
            if (events_id_on_remove.Any())
            {
                _clientWrapper.ComClient.RemoveSubscriptionEvents(token, events_id_on_remove.ToArray());
                Logger.Info($"Удалены события из подписки {token} id : {string.Join(",",events_id_on_remove)}, пользователь :{_clientWrapper.AccountConfigurations.Login}", ExchangePlatform.Courier);
            }
        }

        /// <summary>
        /// Обрабатывает новые события подписки и отправляет уведомление о подписанном соглашении.
        /// </summary>
        private void EventProcess()
        {
            try
            {
                // Reads from the local store, so events left unprocessed by earlier runs are
                // included.
                var events = _database.GetNewEvents().Where(x => 
                                        x.EventType == DocumentEventType.SUBSCRIPTION_NEW_DOCUMENT ||
                                        x.EventType == DocumentEventType.REMOVE_FROM_SUBSCRIPTION
                                        ).ToList();

                foreach (var eds_event in events)
                {
                    var (isFail, document) = _clientWrapper.GetDocumentCard(eds_event.DocumentId);
                    // When the card lookup fails or returns null, the event stays new and is
                    // retried on the next run.
                    if (!isFail && document != null)
                    {
                        // Only this type code triggers mail. Events for other documents, of either
                        // event type, are just marked processed.
                        if (document.DocumentTypeCode == "Agreement_Cooperation")
                        {
                            var from = new MailAddress("subscription@noreply.example");
                            // The recipient is the trimmed text of mailAdress.txt next to the
                            // assembly. A missing file or an invalid address throws into the outer
                            // catch, which stops the loop.
                            var to = new MailAddress(File.ReadAllText(Path.Combine(MailCredentials.AssemblyFolder, "mailAdress.txt")).Trim());
                            var message = new MailMessage(from, to);
                            // Looked up by receiver id to fill in the receiver's tax numbers and
                            // participant code in the body.
                            var company = _clientWrapper.ComClient.Company(document.ReceiverId);
                            message.Body =
                                 "Документ «Соглашение о сотрудничестве» №1 от 26.10.2015 от компании\r\n" +
                                 "ПАО \"TelveRel\"\r\n" +
                                 "ИНН 1234567890\r\n" +
                                 "КПП 123456789\r\n\r\n" +
                                 "для компании " + document.ReceiverName + "\r\n" +
                                 "ИНН " + company.Inn + "\r\n" +
                                 "КПП " + company.Kpp + "\r\n" +
                                 "Идентификатор участника ЭДО: " + company.Code + "\r\n\r\n" +
                                 "подписан.\r\n\r\nЧтобы просмотреть документ, войдите в сервис https://courier.service.example\r\n\r\n" +
                                 "-\r\nСФЕРА Курьер\r\nОбмен электронными документами\r\nhttp://www.service.example\r\n";
                            message.BodyEncoding = Encoding.UTF8;
                            message.Subject = "Документ «Соглашение о сотрудничестве» №1 от 26.10.2015";
                            message.SubjectEncoding = Encoding.UTF8;
                            // SendMail only queues the send, so the log line below records a
                            // hand-off, not delivery.
                            var mail_sender = new MailSender();
                            var list = new List<MailMessage>();
                            list.Add(message);
                            mail_sender.SendMail(list);

                            Logger.Info( $"Отправлен документ \"Соглашение о Сотрудничестве\" от {message.From} по адресу {message.To}", ExchangePlatform.Courier);
                        }
                        // Marked once the card has been read, even though the queued mail may
                        // still fail later inside its task.
                        _database.SetEventProcessed(eds_event.Id);
                    }
                }
            }
            catch (Exception ex)
            {
                // One exception ends the loop; the remaining events keep their new state for the
                // next run.
                Logger.Error(ex.ToString(), ExchangePlatform.Courier);
            }
        }

        /// <summary>
        /// Обработка события "Окно профиля закрыто".
        /// </summary>
        public void EventProcessed()
        {
            // Takes the values currently in the settings control and overwrites the settings file
            // with them.
            SaveSettings();
        }

        /// <summary>
        /// Инициализация модуля.
        /// </summary>
        /// <param name="clientWrapper">Обертка клиента.</param>
        public void Init(IClientWrapper clientWrapper)
        {
            _clientWrapper = clientWrapper;
            // Prefixing by connector login keeps each account's events under its own tables in the
            // shared database.
            _database.SetTableNamePrefix(_clientWrapper.AccountConfigurations.ConnectorLogin);
            // Must follow the assignment above, because LoadSettings reads the connector login
            // from the wrapper.
            _setting = LoadSettings();
        }

        #region Вспомогательные методы

        /// <summary>
        /// Загружает настройки модуля.
        /// </summary>
        private MirerelSettings LoadSettings()
        {
            // The settings file lives in the account folder Courier\<connector login>\ next to the
            // assembly, one per account.
            _settingPath = Path.Combine(Path.Combine(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Courier"), _clientWrapper.AccountConfigurations.ConnectorLogin), "MirerelSettings.xml");
            // A missing file is first written with defaults: a null token and EnableProcess false,
            // so Process does nothing until processing is enabled.
            if (!File.Exists(_settingPath))
            {
                CreateSettingFile();
            }

            Logger.Info("Настройки модуля, файл " + _settingPath);
            // A null result from deserialization is replaced by default settings.
            return Utils.DeserializeFromFile<MirerelSettings>(_settingPath) ?? new MirerelSettings();
        }

        //генерация файла настроек
        private void CreateSettingFile()
        {
            // Overwrites _setting with defaults; LoadSettings then replaces it with whatever it
            // reads back.
            _setting = new MirerelSettings();
            try
            {
                // Write failures, such as a missing account folder, are logged and not rethrown.
                using (StreamWriter writer = new StreamWriter(_settingPath))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(MirerelSettings));
                    // Passing an empty namespace set keeps XmlSerializer from adding the default
                    // xsi and xsd declarations to the root element.
                    XmlSerializerNamespaces xmlNameSpaces = new XmlSerializerNamespaces();
                    serializer.Serialize(writer, _setting, xmlNameSpaces);
                    Logger.Info("Настройки модуля для компании Telverel сохранены успешно.");
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Ошибка сохранения настроек в xml. Message " + ex.Message + " StackTrace " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Сохраняет настройки модуля.
        /// </summary>
        private void SaveSettings()
        {
            // The UserControl getter creates and initializes the control on first use; its current
            // values become the saved settings.
            _setting = ((SettingControl)UserControl).GetSettings();
            try
            {
                // StreamWriter truncates the existing file, so the whole file is replaced.
                using (StreamWriter writer = new StreamWriter(_settingPath))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(MirerelSettings));
                    XmlSerializerNamespaces xmlNameSpaces = new XmlSerializerNamespaces();
                    serializer.Serialize(writer, _setting, xmlNameSpaces);
                    Logger.Info("Настройки модуля для компании Telverel сохранены успешно.");
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Ошибка сохранения настроек в xml. Message " + ex.Message + " StackTrace " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Создает компонент-элемент управления для вывода настроек модуля.
        /// </summary>
        private UserControl CreateUserControl()
        {
            // The control is created once, so it keeps showing the settings that were loaded on
            // first access.
            if (_settingControl == null)
            {
                _settingControl = new SettingControl(_clientWrapper);
                _settingControl.Init(LoadSettings());
            }
            return _settingControl;
        }
        #endregion

        #endregion
    }
}
