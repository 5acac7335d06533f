/*
 * Deferred signing of documents. Each Process run reloads settings and reads new events from the
 * SQLite database. When processing is enabled and a folder is set, it saves the cards of "TN"
 * documents as XML into date-named folders shifted by WaitDays, then signs the cards found in
 * today's folder and moves each into Processed or ProcessingError. Otherwise matching events are
 * only marked processed. Init must run first, because every other method uses the client wrapper
 * it stores.
 */
using Connector.Common;
using Connector.Modules.Valrolia.Deferred.Settings;
using Connector.Modules.Valrolia.Deferred.UI;
using Syletro.Eds.Api;
using Syletro.Eds.Core;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.IO;

namespace Connector.Modules.Valrolia.Deferred.Core
{
    public sealed class ValroliaDeferredProcess : IValroliaDeferredModule
    {
        #region Constructors

        /// <summary>
        /// The database is owned by this instance: Dispose disposes it.
        /// </summary>
        public ValroliaDeferredProcess(ISqliteDatabase database,  ILogger logger)
        {
            _database = database;
            _logger = logger;
        }

        #endregion

        #region Свойства

        /// <summary>
        /// Only DocumentStateChanged events are handled; both processing paths skip others and
        /// leave them unmarked.
        /// </summary>
        public List<Syletro.Eds.Core.DocumentEventType> EventTypes { get; } = new List<Syletro.Eds.Core.DocumentEventType>
        {
            Syletro.Eds.Core.DocumentEventType.DocumentStateChanged
        };

        /// <summary>
        /// Флаг <c>true</c> если модуль имеет настройки.
        /// </summary>
        public bool HasOwnSettings => true;

        public string Name => "Настройки модуля Метро|Отложенное подписание";

        /// <summary>
        /// Each access goes through CreateUserControl and returns the same cached control, built
        /// with the client wrapper set at that moment.
        /// </summary>
        public UserControl UserControl => CreateUserControl();

        /// <summary>
        /// Признак необходимости проверки/обработки модулем сообщений менеджера подписок.
        /// </summary>
        public bool UseSubscription => true;

        public string ProjectHashCode => ProjectHashCodes.ValroliaDeferred;

        #endregion
        #region Заполя

        private readonly ILogger _logger;
        private IClientWrapper _clientWrapper;
        private readonly ISqliteDatabase _database;
        private IValroliaDeferredSettings _setting;
        /// <summary>
        /// Set for the length of a Process run, so a call that overlaps it returns at once.
        /// </summary>
        private bool _isWorking;
        private SettingControl _userSettingControl;

        #endregion

        #region Методы

        public void Dispose()
        {
            _userSettingControl?.Dispose();
            _database.Dispose();
        }
        /// <summary>
        /// Событие <c>CourierManagerForm.eventProcessed</c>
        /// </summary>
        public void EventProcessed()
        {
            // Reads the control's current values and writes them to the login's settings file. If
            // the control was never shown, this access creates it first.
            Helper.SaveSettings(((SettingControl)UserControl).GetSettings(), _clientWrapper.AccountConfigurations.ConnectorLogin);
        }

        /// <summary>
        /// Инициализация модуля.
        /// </summary>
        /// <param name="clientWrapper">Обертка над eds api.</param>
        public void Init(IClientWrapper clientWrapper)
        {
            _clientWrapper = clientWrapper;
            // Stores the client used by every other method and gives the database the login as
            // table prefix before any events are read.
            _database.SetTableNamePrefix(_clientWrapper.AccountConfigurations.ConnectorLogin);
        }

        /// <summary>
        /// Запуск процесса обработки.
        /// </summary>
        /// <param name="cancellationToken">Объект операции потоковой обработки.</param>
        public void Process(CancellationToken cancellationToken)
        {
            if (_isWorking)
            {
                return;
            }

            _isWorking = true;

            cancellationToken.ThrowIfCancellationRequested();
            try
            {
                // Settings are reloaded on every run, so edits to the XML file apply from the next
                // run.
                _setting = Helper.LoadSettings(_clientWrapper.AccountConfigurations.ConnectorLogin);
                var events = _database.GetNewEvents();
                var subscriptionEventManager = ValroliaDeferredModule.Kernel.Get<ISubscriptionEventManager>();
                // Both a true flag and a non-empty folder are needed to download and sign;
                // otherwise events are only marked processed.
                if (_setting.EnableProcess && !string.IsNullOrEmpty(_setting.SelectedPath))
                {
                    DownloadDocumentCards(events, subscriptionEventManager, cancellationToken);
                    SignDocumentCards(cancellationToken);
                }
                else
                {
                    ProcessEvents(events, subscriptionEventManager);
                }
            }
            catch (Exception ex)
            {
                // Errors inside the try, including cancellation raised by the loops, are logged
                // and not rethrown; the finally clears the guard flag.
                _logger.Write("Ошибка в процессе обработки.", ex);
            }
            finally
            {
                _isWorking = false;
            }
        }

        private UserControl CreateUserControl()
        {
            if (_userSettingControl != null)
            {
                return _userSettingControl;
            }

            // Resolved through the kernel, with the client wrapper passed as the "clientWrapper"
            // constructor argument.
            _userSettingControl = ValroliaDeferredModule.Kernel.Get<SettingControl>(new Ninject.Parameters.ConstructorArgument("clientWrapper", _clientWrapper));

            return _userSettingControl;
        }

        private void DownloadDocumentCards(IEnumerable<DocumentEvent> documentEvents, ISubscriptionEventManager manager, CancellationToken cancellationToken)
        {
            foreach (var documentEvent in documentEvents.Where(x => EventTypes.Contains(x.EventType)))
            {
                cancellationToken.ThrowIfCancellationRequested();
                bool error;
                Document document;
                (error, document) = _clientWrapper.GetDocumentCard(documentEvent.DocumentId);
                if (error == false && document != null)
                {
                    // Only "TN" documents are saved; events for other types are still marked
                    // processed below.
                    if (document.DocumentTypeCode == "TN")
                    {
                        var directory = _setting.SelectedPath; 
                        // The folder name is the creation date plus WaitDays in yyyy-MM-dd form.
                        // With WaitDays 3, a card created on day D lands in the folder for D+3,
                        // which SignDocumentCards picks up when that day is today.
                        var workDir = Path.Combine(directory, document.Created.Date.AddDays(_setting.WaitDays).ToString(ValroliaDeferredConstants.DateFormat));
                        if (!Directory.Exists(workDir))
                        {
                            Directory.CreateDirectory(workDir);
                        }

                        var path = Path.Combine(workDir, document.Id + ".xml");
                        // An existing card is kept, so a second event for the same document does
                        // not overwrite it.
                        if (!File.Exists(path))
                        {
                            Helper.Serialize(path, document);
                        }
                    }

                    // Marked processed even when Serialize failed, since it only logs its errors.
                    manager.SetEventProcessed(documentEvent.Id, documentEvent.EventType, GetType(),
                            _clientWrapper.AccountConfigurations.ConnectorLogin, _database);
                }
            }
        }

        private void ProcessEvents(ICollection<DocumentEvent> documentEvents, ISubscriptionEventManager manager)
        {
            foreach (var documentEvent in documentEvents.Where(x => EventTypes.Contains(x.EventType)))
            {
                manager.SetEventProcessed(documentEvent.Id, documentEvent.EventType, GetType(),
                            _clientWrapper.AccountConfigurations.ConnectorLogin, _database);
            }
        }

        private void SignDocumentCards(CancellationToken cancellationToken)
        {
            // Only today's folder is read; folders for earlier days are not revisited.
            var workDir = Path.Combine(_setting.SelectedPath, DateTime.Today.ToString(ValroliaDeferredConstants.DateFormat));
            if (Directory.Exists(workDir))
            {
                // GetFiles lists only the top level, so cards already moved into Processed or
                // ProcessingError are not picked up again.
                var documentCards = Directory.GetFiles(workDir);
                foreach (var filePath in documentCards)
                {
                    _logger.Write($"Обработка файла {filePath}.");
                    cancellationToken.ThrowIfCancellationRequested();
                    try
                    {
                        // Only the Id is taken from the saved card; the document to sign is
                        // fetched fresh.
                        var document = Utils.DeserializeFromFile<Document>(filePath);
                        if (document != null)
                        {
                            // The first tuple item is not checked; a null document leaves the file
                            // in place with no move logged.
                            var tempDoc = _clientWrapper.GetDocument(document.Id).Item2;
                            if (tempDoc != null)
                            {
                                if (_clientWrapper.SignDocument(tempDoc, false))
                                {
                                    Helper.MoveFileUnderProcessing(filePath,
                                        ValroliaDeferredConstants.FolderProcessed,
                                        "Обработка файла завершена успешно.");
                                }
                                else
                                {
                                    Helper.MoveFileUnderProcessing(filePath,
                                        ValroliaDeferredConstants.FolderError,
                                        $"Ошибка при подписании документа с id [{tempDoc.Id}].");
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The cancellation check runs before this try, so cancellation ends the
                        // loop, while any other failure moves just this file to the error folder
                        // and the loop goes on.
                        _logger.Write($"Ошибка обработки файла {filePath}.", ex);
                        Helper.MoveFileUnderProcessing(filePath, ValroliaDeferredConstants.FolderError, string.Empty);
                    }
                }
            }
        }


        #endregion
    }
}
