/*
 * Pulls events from the server subscription into the local database and prunes processed ones.
 * Init binds the account and table prefix, then Process loads events and deletes processed rows,
 * in that order. LoadEvents removes events from the server subscription only after they are stored
 * locally, so a failed insert leaves them to be fetched again. UpdateUnUseEvents marks chosen
 * delivery and signing events processed directly in the database. Which events it marks depends on
 * whether downloading is enabled and on the documents-subscription setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Connector.Common;
using Connector.Common.Settings;
using Syletro.Eds.Api;
using Syletro.Eds.Core;

namespace CourierPlatform.Core.Courier
{
    public class SubscriptionWorker : ISubscriptionWorker
    {
        /// <summary>
        /// Count passed to GetSubscriptionEventsWithTotalsByCount, i.e. the number of events
        /// requested in one LoadEvents call.
        /// </summary>
        private const int EventConst = 15000;
        private Account _account;
        private IClientWrapper _clientWrapper;
        private readonly ISqliteDatabase _database;

        public List<DocumentEventType> EventTypes { get; } =
            new List<DocumentEventType>();

        public SubscriptionWorker(ISqliteDatabase database)
        {
            _database = database;
        }

        public bool HasOwnSettings => false;

        public string Name => "Модуль загрузки событий";

        public System.Windows.Forms.UserControl UserControl => null;

        public bool UseSubscription => true;

        public void Dispose()
        {
            _database.Dispose();
        }

        /// <summary>
        /// Called by Process only after LoadEvents, so pruning happens once the new events are
        /// stored.
        /// </summary>
        public void DeleteProcessedEvents()
        {
            _database.DeleteProcessedEvents();
        }

        public void EventProcessed()
        {
        }

        public void Init(IClientWrapper clientWrapper)
        {
            _clientWrapper = clientWrapper;
            _account = _clientWrapper.AccountConfigurations;
            // Prefixing with the connector login keeps each account's events in separate tables.
            _database.SetTableNamePrefix(_account.ConnectorLogin);
        }

        public void LoadEvents(CancellationToken cancellationToken)
        {
            // Initialised so the token-error catch logs a value even when reading the settings
            // throws first.
            var subscriptionToken = string.Empty;
            try
            {
                cancellationToken.ThrowIfCancellationRequested();
                // If any setting in the chain is null, a null token goes to the server call.
                subscriptionToken = _account?.Sign?.Folder?.SubscriptionToken;
                var documentEvents = _clientWrapper.ComClient
                    .GetSubscriptionEventsWithTotalsByCount(subscriptionToken, EventConst);
                Logger.Write($"Получение событий. Количество полученных событий {documentEvents.Totals}.");
                // Totals is what gets checked and logged; with zero, nothing is inserted and the
                // subscription is left untouched.
                if(documentEvents.Totals == 0)
                {
                    return;
                }

                // A failed insert returns before the removal below, so the events stay in the
                // subscription and are fetched again next time.
                if (!_database.InsertDocumentEvents(documentEvents.Events))
                {
                    return;
                }
                foreach (var documentEvent in documentEvents.Events)
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    Logger.Write(
                        $"Добавлено событие в БД {documentEvent.Id} EventType = {documentEvent.EventType}, ExtendedTicketType = {documentEvent.ExtendedTicketType}, DocumentId = {documentEvent.DocumentId}.");
                }
                // Only ids stored in this call are removed. If the removal throws, the events stay
                // on the server as well as in the database.
                var ids = documentEvents.Events.Select(x => x.Id).ToArray();
                _clientWrapper.ComClient.RemoveSubscriptionEvents(subscriptionToken, ids);
                Logger.Write($"Удалены события из подписки {subscriptionToken} id : {string.Join(",", ids)}.");
            }
            catch(OperationCanceledException)
            {
                Logger.Write("Завершение загрузки событий по причине отмены выполнения.");
            }
            catch (ClientException ex) when (ex.ErrorNumber == "ER-20006")
            {
                Logger.Write($"Ошибка загрузки событий из СФЕРА Курьер. Необходимо проверить токен подписки [{subscriptionToken}].");
            }
            catch (Exception exception)
            {
                Logger.Error("Ошибка загрузки событий из СФЕРА Курьер.", exception, true);
            }
        }

        public void Process(CancellationToken cancellationToken)
        {
            try
            {
                cancellationToken.ThrowIfCancellationRequested();
                // Cancellation inside LoadEvents is caught there. The check after it is what stops
                // DeleteProcessedEvents from running after a cancel.
                LoadEvents(cancellationToken);
                cancellationToken.ThrowIfCancellationRequested();
                DeleteProcessedEvents();
            }
            catch(OperationCanceledException)
            {
                Logger.Write("Завершение загрузки и обработки событий по причине отмены выполнения.");
            }
            catch (Exception exception)
            {
                Logger.Error("Произошла ошибка загрузки и обработки событий. ", exception, true);
            }
        }

        /// <summary>
        /// Marks the selected new events processed straight in the database, without going through
        /// the subscription manager.
        /// </summary>
        public void UpdateUnUseEvents()
        {
            List<DocumentEvent> documentEvents;
            // Download counts as off only when both Download.Enabled and the Download.Document
            // path setting are false. The cast requires Document to be a UsePathSetting.
            if (!_account.Download.Enabled && !((UsePathSetting)_account.Download.Document).Enabled)
            {
                // With DocumentsSubscription on, only the six delivery and receipt types are
                // marked. With it off, RIGHT_TO_SIGN_FORM and ON_SIGNING_FORM are marked too.
                if (_account.Sign.Folder.DocumentsSubscription)
                {
                    documentEvents = _database
                        .GetNewEvents()
                        .Where(x => x.EventType == DocumentEventType.DOCUMENT_DELIVERED_AND_REGISTERED_IN_SERVICE
                                     || x.EventType == DocumentEventType.DOCUMENT_DELIVERED_TO_SENDER
                                     || x.EventType == DocumentEventType.DOCUMENT_ERROR_ON_RE_OR_OS
                                     || x.EventType == DocumentEventType.DOCUMENT_RECEIVED_BY_RECEIVER
                                     || x.EventType == DocumentEventType.DOCUMENT_RECEIVED_BY_SERVICE
                                     || x.EventType == DocumentEventType.DOCUMENT_REDIRECTED_TO_RE)
                        .ToList();
                }
                else
                {
                    documentEvents = _database
                        .GetNewEvents()
                        .Where(x => x.EventType == DocumentEventType.DOCUMENT_DELIVERED_AND_REGISTERED_IN_SERVICE
                                     || x.EventType == DocumentEventType.DOCUMENT_DELIVERED_TO_SENDER
                                     || x.EventType == DocumentEventType.DOCUMENT_ERROR_ON_RE_OR_OS
                                     || x.EventType == DocumentEventType.DOCUMENT_RECEIVED_BY_RECEIVER
                                     || x.EventType == DocumentEventType.DOCUMENT_RECEIVED_BY_SERVICE
                                     || x.EventType == DocumentEventType.DOCUMENT_REDIRECTED_TO_RE
                                     || x.EventType == DocumentEventType.RIGHT_TO_SIGN_FORM
                                     || x.EventType == DocumentEventType.ON_SIGNING_FORM)
                        .ToList();
                }
            }
            else
            {
                // With download on, DOCUMENT_REDIRECTED_TO_RE is not marked. Because && binds
                // tighter than ||, the ExtendedTicketType test applies only to
                // DOCUMENT_RECEIVED_BY_RECEIVER. Such an event with ticket type
                // DOCUMENT_RECEIPT_DELIVERED stays new, while the other listed types are marked
                // regardless.
                if (_account.Sign.Folder.DocumentsSubscription)
                {
                    documentEvents = _database
                        .GetNewEvents()
                        .Where(x => x.EventType == DocumentEventType.DOCUMENT_DELIVERED_AND_REGISTERED_IN_SERVICE
                                     || x.EventType == DocumentEventType.DOCUMENT_DELIVERED_TO_SENDER
                                     || x.EventType == DocumentEventType.DOCUMENT_ERROR_ON_RE_OR_OS
                                     || x.EventType == DocumentEventType.DOCUMENT_RECEIVED_BY_RECEIVER
                                     && x.ExtendedTicketType != ExtendedDocumentType.DOCUMENT_RECEIPT_DELIVERED
                                     || x.EventType == DocumentEventType.DOCUMENT_RECEIVED_BY_SERVICE)
                        .ToList();
                }
                else
                {
                    // When DocumentsSubscription is off, ON_SIGNING_FORM is added here but
                    // RIGHT_TO_SIGN_FORM is not.
                    documentEvents = _database
                        .GetNewEvents()
                        .Where(x => x.EventType == DocumentEventType.DOCUMENT_DELIVERED_AND_REGISTERED_IN_SERVICE
                                     || x.EventType == DocumentEventType.DOCUMENT_DELIVERED_TO_SENDER
                                     || x.EventType == DocumentEventType.DOCUMENT_ERROR_ON_RE_OR_OS
                                     || x.EventType == DocumentEventType.DOCUMENT_RECEIVED_BY_RECEIVER
                                     && x.ExtendedTicketType != ExtendedDocumentType.DOCUMENT_RECEIPT_DELIVERED
                                     || x.EventType == DocumentEventType.DOCUMENT_RECEIVED_BY_SERVICE
                                     || x.EventType == DocumentEventType.ON_SIGNING_FORM)
                        .ToList();
                }
            }
            foreach (var documentEvent in documentEvents)
            {
                _database.SetEventProcessed(documentEvent.Id);
            }
        }
    }
}
