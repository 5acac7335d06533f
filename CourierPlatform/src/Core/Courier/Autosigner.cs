/*
 * Automatically processes documents for signing, either from subscription events held in the local
 * database or from the account's document folders, depending on the account's signing settings.
 * Init must be called before Process, because it supplies the client wrapper and account and
 * points the database at this account's tables. In subscription mode each event is marked
 * processed once its document is handled, rejected by the filters, or unavailable with an expected
 * server message; events that fail otherwise stay new for a later run. When signing or
 * subscription processing is off, or no valid certificate is present, all new events are marked
 * processed so they do not pile up.
 */
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System;
using System.Linq;
using Connector.Common;
using Connector.Common.Settings;
using Syletro.Eds.Api;
using Syletro.Eds.Core;
using CourierPlatform.Core.Interfaces;
using Document = Syletro.Eds.Api.Document;

namespace CourierPlatform.Core.Courier
{
    public class Autosigner : Connector.Common.IAutoSigner
    {
        /// <summary>
        /// Only events of these two types are taken up by subscription processing.
        /// </summary>
        public List<DocumentEventType> EventTypes { get; } = new List<DocumentEventType>
        {
            DocumentEventType.AvailableForSigning,
            DocumentEventType.AvailableForSigning_1C
        };
        private readonly IBaseFilterHandler _baseFilterHandler;
        private readonly ICorrectionDocumentsFilterHandler _correctionDocumentsFilterHandler;
        private readonly ISubscriptionEventManager _subscriptionEventManager;
        /// <summary>
        /// Set in Init, not in the constructor; null until Init runs.
        /// </summary>
        private Account _account;
        private readonly ISqliteDatabase _database;
        private Connector.Common.IClientWrapper _clientWrapper;

        public Autosigner(ISubscriptionEventManager subscriptionEventManager, ISqliteDatabase database, IBaseFilterHandler baseFilterHandler, ICorrectionDocumentsFilterHandler correctionDocumentsFilterHandler)
        {
            _subscriptionEventManager = subscriptionEventManager;
            _database = database;
            _baseFilterHandler = baseFilterHandler;
            _correctionDocumentsFilterHandler = correctionDocumentsFilterHandler;
        }

        public bool HasOwnSettings => false;

        public string Name => "Модуль обработки документов";

        public UserControl UserControl => null;

        public bool UseSubscription => true;

        /// <summary>
        /// Disposes the database handed in through the constructor.
        /// </summary>
        public void Dispose()
        {
            _database.Dispose();
        }

        public void EventProcessed()
        {
        }

        public void Init(Connector.Common.IClientWrapper clientWrapper)
        {
            _clientWrapper = clientWrapper;
            _account = _clientWrapper.AccountConfigurations;
            // Table names are prefixed with the account's connector login, so each account reads
            // and marks its own events.
            _database.SetTableNamePrefix(_account.ConnectorLogin);
        }

        public void Process(CancellationToken cancellationToken)
        {
            try
            {
                cancellationToken.ThrowIfCancellationRequested();

                if (_account.Sign.Enabled)
                {
                    // Runs before the certificate check, so the external signature file step does
                    // not depend on a valid certificate.
                    if (_account.Sign.UseExternalSignatureFile.Enabled)
                    {
                        _clientWrapper.ProcessNotStructBySignature(cancellationToken);
                    }

                    // Without a valid certificate nothing can be signed, so every new event, of
                    // any type, is marked processed and the method returns before any folder or
                    // subscription processing.
                    if (!_clientWrapper.CertificateInfo.IsValid())
                    {
                        Logger.Error($"Подписание документов. Не найден валидный сертификат." +
                            $"Отпечаток активного сертификата пользователя {_clientWrapper.CertificateInfo.Thumbprint}. " +
                            "События будут помечены как обработанные. " +
                            $"Проверьте наличие установленного сертификата у пользователя, под которым работает служба.");

                        var events = _database.GetNewEvents();
                        foreach (var documentEvent in events)
                        {
                            cancellationToken.ThrowIfCancellationRequested();
                            SetEventProcessed(documentEvent.Id, documentEvent.EventType, _subscriptionEventManager);
                        }

                        return;
                    }

                    // Subscription takes precedence; folders are read only when subscription is
                    // off and Draft or OnProcess is enabled.
                    if (_account.Sign.Folder.DocumentsSubscription)
                        DocumentProcessingBySubscription(cancellationToken);
                    else if (_account.Sign.Folder.Draft || _account.Sign.Folder.OnProcess)
                        DocumentProcessingByFolders(cancellationToken);
                }

                // Covers both signing disabled and folder mode, since in either case subscription
                // events would otherwise never be consumed.
                if (!_account.Sign.Enabled || !_account.Sign.Folder.DocumentsSubscription)
                {
                    Logger.Write("Обработка документов по подписке отключена. События будут помечены как обработанные.");
                    var events = _database.GetNewEvents();
                    foreach (var documentEvent in events)
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        SetEventProcessed(documentEvent.Id, documentEvent.EventType, _subscriptionEventManager);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                Logger.Write("Завершение обработки документов по причине отмены выполнения.");
            }
            catch (Exception e)
            {
                Logger.Error("Произошла ошибка при обработке документов.", e);
            }
        }

        /// <summary>
        /// Loads new events of the types in EventTypes and handles each document at most once per
        /// run.
        /// </summary>
        private void DocumentProcessingBySubscription(CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            var processedDocList = new List<long>();
            var eventsList = _database.GetNewEvents().Where(x => EventTypes.Contains(x.EventType)).ToList();
            var eventIds = eventsList.Select(x => x.Id);

            Logger.Write($"Количество событий для обработки документов по подписке: {eventsList.Count}.");
            if (eventsList.Any())
            {
                Logger.Write($"Идентификаторы событий для обработки документов: {string.Join(",", eventIds)}.");
                Logger.Write("Обработка документов по подписке.");

                // Where is evaluated lazily for each element, so document ids put into
                // processedDocList during the loop exclude later events for the same document.
                foreach (var evt in eventsList.Where(x => !processedDocList.Contains(x.DocumentId)))
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    Document doc;
                    try
                    {
                        doc = _clientWrapper.ComClient.Document(evt.DocumentId);
                    }
                    catch (Exception e)
                    {
                        // Responses whose message contains one of the expected texts retire the
                        // event; any other failure is only logged, leaving the event new so it is
                        // retried next run.
                        if (CommonHelper.ExpectedExceptions.Any(x => e.Message.Contains(x)))
                        {
                            Logger.Write($"Событие [{evt.Id}] помечено как обработанное поскольку был получен ответ: {e.Message}");
                            SetEventProcessed(evt.Id, evt.EventType, _subscriptionEventManager);
                        }
                        else Logger.Error($"Ошибка обработки события [{evt.Id}], не удалось получить документ [{evt.DocumentId}].", e);
                        continue;
                    }

                    // A null document is logged and the event is left unprocessed.
                    if (doc is null)
                    {
                        Logger.Write($"При обработке события [{evt.Id}] не удалось получить документ [{evt.DocumentId}].");
                        continue;
                    }

                    var (condition, dateCondition) = _baseFilterHandler.CheckDocument(_account.Sign.Filters, _account.Sign.DaysBefore, doc, _clientWrapper, cancellationToken);
                    // A date-deferred document is skipped and its event stays new, so it is
                    // checked again on a later run.
                    if (dateCondition)
                    {
                        Logger.Write($"Действия по документу id [{doc.Id}] отложены. Дата документа {doc.Date:d}.");
                        continue;
                    }

                    // Short-circuit order: ProcessDocument is called only when both filters pass.
                    // A filter rejection retires the event without processing, while a false
                    // result from ProcessDocument leaves the event new for retry.
                    if (!condition
                        || !_correctionDocumentsFilterHandler.CheckCorrectionDocuments(_account.Sign.Filters.CorrectionDocumentTypeFilter, doc, _clientWrapper)
                        || _clientWrapper.ProcessDocument(doc, processedDocList))
                    {
                        SetEventProcessed(evt.Id, evt.EventType, _subscriptionEventManager);
                    }
                }

                Logger.Write("Обработка документов по подписке завершена.");
            }
        }

        /// <summary>
        /// Processes documents taken from the folders instead of from events; no event is marked
        /// here.
        /// </summary>
        private void DocumentProcessingByFolders(CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            var docList = _clientWrapper.GetDocumentListForAutosigner(cancellationToken);
            var docIdList = docList.Select(x => x.Id);

            Logger.Write($"Количество документов на обработку по папкам: {docList.Count}.");
            if (docList.Any())
            {
                Logger.Write($"Идентификаторы документов на обработку: {string.Join(",", docIdList)}.");
                Logger.Write("Обработка документов по папкам.");
                var processedDocList = new List<long>();

                // The same lazy exclusion applies: ids added to processedDocList during the loop
                // skip later entries with that id.
                foreach (var doc in docList.Where(doc => !processedDocList.Contains(doc.Id)))
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    // Only the second element of the returned tuple, the document card, is used; a
                    // null card is logged and skipped.
                    var document = _clientWrapper.GetDocumentCard(doc.Id).Item2;
                    if (document != null)
                        _clientWrapper.ProcessDocument(document, processedDocList);
                    else
                        Logger.Write($"Не получена карточка документа id [{doc.Id}]. Документ не будет обработан.");
                }

                Logger.Write("Обработка документов по папкам завершена.");
            }
        }

        /// <summary>
        /// Marks the event through the manager, identifying this module type and the account login
        /// and passing this module's database.
        /// </summary>
        private void SetEventProcessed(long id, DocumentEventType eventType, ISubscriptionEventManager manager)
        {
            manager.SetEventProcessed(id, eventType, typeof(Autosigner), _clientWrapper.AccountConfigurations.ConnectorLogin, _database);
        }
    }
}
