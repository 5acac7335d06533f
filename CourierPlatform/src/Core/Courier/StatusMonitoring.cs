/*
 * Turns document events stored in the local SQLite event table into per-document status files.
 * Init binds the module to an account and its table prefix, and Process, which needs Init first,
 * reads new events whose type is in EventTypes. It keeps one event per document and reports every
 * other event to the subscription manager as processed. When upload with status monitoring,
 * signing and a subscription token are all configured, each kept event for a tracked document
 * triggers several steps. The module fetches that document's events and card, rewrites an XML
 * status file beside the document, and then either ends tracking at a final status or records the
 * event id. Otherwise the kept events are only marked processed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Connector.Common;
using Connector.Common.Settings;
using Connector.Common.Settings.UploadSettings;
using Syletro.Eds.Api;
using Syletro.Eds.Core;

namespace CourierPlatform.Core.Courier
{
    public partial class StatusMonitoring : IStatusMonitoring
    {
        /// <summary>
        /// Disposed by Dispose; Init sets its table prefix before Process reads from it.
        /// </summary>
        private readonly ISqliteDatabase _database;
        /// <summary>
        /// Null until Init runs. Process reads the account settings on every path, so calling
        /// Process first throws a NullReferenceException, which the general catch logs.
        /// </summary>
        private Account _account;
        private IClientWrapper _clientWrapper;

        /// <summary>
        /// Every event this module finishes goes through the manager rather than straight to the
        /// database. The manager decides, with any other modules registered for the same event
        /// type, when the event is marked processed.
        /// </summary>
        private readonly ISubscriptionEventManager _subscriptionEventManager;

        /// <summary>
        /// Filter used by Process: new events of any other type are left untouched in the database.
        /// </summary>
        public List<DocumentEventType> EventTypes { get; } = new List<DocumentEventType>
        {
            DocumentEventType.DOCUMENT_SENT,
            DocumentEventType.ON_SIGNING_FORM,
            DocumentEventType.DOCUMENT_RECEIVED_BY_SERVICE,
            DocumentEventType.DOCUMENT_DELIVERED_AND_REGISTERED_IN_SERVICE,
            DocumentEventType.DOCUMENT_DELIVERED_TO_SENDER,
            DocumentEventType.DOCUMENT_ECHO_RECEIVED_BY_SERVICE,
            DocumentEventType.DOCUMENT_RECEIPT_DELIVERED,
            DocumentEventType.RIGHT_TO_SIGN_FORM,
            DocumentEventType.DOCUMENT_RECEIVED_BY_RECEIVER,
            DocumentEventType.DOCUMENT_LOAD_INTO_PNR,
            DocumentEventType.DOCUMENT_MOVE_TO_ARCHIVE_IN_PNR,
            DocumentEventType.DOCUMENT_REDIRECTED_TO_RE,
            DocumentEventType.DOCUMENT_ERROR_ON_RE_OR_OS,
            DocumentEventType.DOCUMENT_STATE_RIGHT_TO_REVOCATION,
            DocumentEventType.DOCUMENT_STATE_RIGHT_TO_CLOSING,
            DocumentEventType.DOCUMENT_STATE_RIGHT_TO_CHANGE_STATUS,
            DocumentEventType.DOCUMENT_STATE_RIGHT_TO_APPROVE,
            DocumentEventType.DOCUMENT_STATE_RIGHT_TO_CONFIRM,
            DocumentEventType.DOCUMENT_STATE_RIGHT_TO_DENY,
            DocumentEventType.DOCUMENT_STATE_RIGHT_TO_CREATE_REVISION,
            DocumentEventType.DOCUMENT_STATE_RIGHT_TO_COMPLETE,
            DocumentEventType.RIGHT_TO_SEND_ON_APPROVAL_SIGN
        };

        public StatusMonitoring(
            ISubscriptionEventManager subscriptionEventManager,
            ISqliteDatabase database)
        {
            _subscriptionEventManager = subscriptionEventManager;
            _database = database;
        }

        public bool HasOwnSettings => false;

        public string Name => "Модуль отслеживания статусов документов";
        public System.Windows.Forms.UserControl UserControl => null;

        public bool UseSubscription => true;

        public void Dispose()
        {
            _database.Dispose();
        }

        public void EventProcessed()
        {
        }

        public void Init(IClientWrapper clientWrapper)
        {
            _clientWrapper = clientWrapper;
            _account = _clientWrapper.AccountConfigurations;
            // Tables are prefixed with the connector login, so each account reads only its own
            // events and tracked documents.
            _database.SetTableNamePrefix(_account.ConnectorLogin);
        }

        public void Process(CancellationToken cancellationToken)
        {
            try
            {
                cancellationToken.ThrowIfCancellationRequested();
                var documentEvents = _database.GetNewEvents()
                    .Where(x => EventTypes.Contains(x.EventType))
                    .ToList();
                // One event per DocumentId is kept, the first in the order GetNewEvents returns.
                // For example, events 10, 11 and 12 for document 5 leave only 10. Handling one
                // event already refetches every event of that document from the server.
                var documentEventsWithoutDuplicate = documentEvents
                    .GroupBy(p => p.DocumentId, (documentId, events) => events.FirstOrDefault())
                    .ToList();
                // Except yields the events left out above, so 11 and 12 in that example are marked
                // processed without any work.
                var duplicateDocumentEvents = documentEvents.Except(documentEventsWithoutDuplicate);
                foreach (var documentEvent in duplicateDocumentEvents)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    // These are reported before any settings are checked, so this happens even
                    // when monitoring is switched off.
                    _subscriptionEventManager.SetEventProcessed(documentEvent.Id, documentEvent.EventType,
                        typeof(StatusMonitoring), _clientWrapper.AccountConfigurations.ConnectorLogin, _database);
                }

                // Tracking needs upload with status monitoring enabled, plus signing enabled with
                // a non-empty subscription token; a null setting counts as disabled.
                if ((_account.Upload?.Enabled ?? false) && (_account.Upload?.StatusMonitoring ?? false))
                {
                    if ((_account.Sign?.Enabled ?? false)
                        && !string.IsNullOrEmpty(_account.Sign?.Folder?.SubscriptionToken))
                    {
                        Logger.Write("Отслеживание статусов документов.");
                        var anyEvents = false;
                        if (documentEventsWithoutDuplicate.Any())
                        {
                            // Loaded once per run. An event whose DocumentId is not in this list
                            // changes nothing, but the finally block still marks it processed.
                            var dbDocuments = _database.SelectDocumentsForTrackingStatusData();
                            foreach (var documentEvent in documentEventsWithoutDuplicate)
                            {
                                cancellationToken.ThrowIfCancellationRequested();
                                // Cleared only when the event must be retried: the finally block
                                // then skips SetEventProcessed, so the event stays new and is read
                                // again on the next Process call.
                                var changeable = true;
                                try
                                {
                                    var dbDocument =
                                        dbDocuments.FirstOrDefault(x => x.Id == documentEvent.DocumentId);
                                    if (dbDocument != null)
                                    {
                                        // A document whose local file is gone stops being tracked.
                                        // The continue still runs the finally block, so its event
                                        // is marked processed.
                                        if (!System.IO.File.Exists(dbDocument.FullFileName))
                                        {
                                            _database.DeleteDocumentWithTrackingStatus(dbDocument.Id);
                                            Logger.Write(
                                                $"Документ [{dbDocument.FullFileName}] с id [{dbDocument.Id}], удалён. Слежение за статусами для документа прекращено.");
                                            continue;
                                        }

                                        var events = _clientWrapper.GetDocumentEvents(dbDocument.Id);
                                        var (_, document) = _clientWrapper.GetDocumentCard(dbDocument.Id);

                                        // A missing card leaves the event unprocessed for a later
                                        // retry instead of writing a file without it.
                                        if (document == null)
                                        {
                                            Logger.Write(
                                                $"Ошибка обновления статуса документа с id [{documentEvent.DocumentId}]. Не получена карточка документа.");
                                            changeable = false;
                                            continue;
                                        }

                                        var directoryName = System.IO.Path.GetDirectoryName(dbDocument.FullFileName);
                                        // The status file sits beside the document: C:\out\act.pdf
                                        // gives C:\out\act_statuses.xml.
                                        var fileName = $"{System.IO.Path.GetFileNameWithoutExtension(dbDocument.FullFileName)}_statuses.xml";
                                        if (directoryName == null)
                                        {
                                            // GetDirectoryName returns null for a root path; this
                                            // exception is then handled by the catch below.
                                            throw new InvalidOperationException();
                                        }

                                        var fullFileName = System.IO.Path.Combine(directoryName, fileName);
                                        var xmlData = new XmlData
                                        {
                                            Events = events,
                                            Card = document,
                                            FullFileName = fullFileName
                                        };
                                        // Written before the tracking record changes; if writing
                                        // throws, the catch below decides whether tracking ends or
                                        // the event is retried.
                                        xmlData.UpdateFile();
                                        // A final status ends tracking. Any other status stores
                                        // this event id as the document's last handled event.
                                        if (IsFinalStatus(document.Status))
                                        {
                                            _database.DeleteDocumentWithTrackingStatus(dbDocument.Id);
                                            Logger.Write($"Документ достиг конечного статуса [{document.Status}]. Слежение за статусами для документа прекращено.");
                                        }
                                        else
                                        {
                                            _database.UpdateLastEventIdForDocumentWithTrackingStatus(dbDocument.Id, documentEvent.Id);
                                        }
                                        // Set only when a status file was written; it only selects
                                        // the closing log message.
                                        anyEvents = true;
                                    }
                                }
                                catch (Exception e)
                                {
                                    // A message containing any text from
                                    // CommonHelper.ExpectedExceptions is treated as the document
                                    // being in a final state, so tracking stops and the event is
                                    // marked processed. Any other exception is logged and the
                                    // event is retried later.
                                    if (!CommonHelper.ExpectedExceptions.Any(x => e.Message.Contains(x)))
                                    {
                                        Logger.Write($"Ошибка обновления статуса документа с id [{documentEvent.DocumentId}]. {e}");
                                        changeable = false;
                                    }
                                    else
                                    {
                                        _database.DeleteDocumentWithTrackingStatus(documentEvent.DocumentId);
                                        Logger.Write($"Слежение за статусами для документа с id [{documentEvent.DocumentId}] прекращено. Документ в конечном статусе.");
                                    }
                                }
                                finally
                                {
                                    if (changeable)
                                    {
                                        _subscriptionEventManager.SetEventProcessed(documentEvent.Id, documentEvent.EventType,
                                            typeof(StatusMonitoring), _clientWrapper.AccountConfigurations.ConnectorLogin, _database);
                                    }
                                }
                            }
                        }

                        Logger.Write(anyEvents
                            ? "Отслеживание статусов документов завершено."
                            : "Отслеживание статусов документов завершено. Все документы уже имеют обновлённые статусы.");
                        // Returning here skips the fallback below, which would mark the same
                        // events processed again.
                        return;
                    }
                }

                // Reached when monitoring is off or has no usable signing subscription. This
                // repeats the first half of the earlier check, so the message is logged only in
                // the second case.
                if ((_account.Upload?.Enabled ?? false) && (_account.Upload?.StatusMonitoring ?? false))
                {
                    Logger.Write("Для отслеживания статусов документов должна быть настроена подписка.");
                }
                // Kept events are marked processed even though tracking cannot run; otherwise they
                // would stay new and be reread on every run.
                foreach (var documentEvent in documentEventsWithoutDuplicate)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    _subscriptionEventManager.SetEventProcessed(documentEvent.Id, documentEvent.EventType,
                        typeof(StatusMonitoring), _clientWrapper.AccountConfigurations.ConnectorLogin, _database);
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation at any checkpoint ends the run; events not yet reported stay new
                // for the next run.
                Logger.Write("Завершение мониторинга статусов документов по причине отмены выполнения.");
            }
            catch (Exception exception)
            {
                Logger.Error("Произошла ошибка в работе мониторинга статусов документов. ", exception, true);
            }
        }
    }
}
