/*
 * Turns new subscription events from the local database into document downloads. Process wraps
 * DownloadDocuments, which reads new events, keeps those whose type is in the configured list, and
 * runs a single-file pass, a ZIP archive pass or both, depending on the download form setting.
 * Each pass groups events by document and loads each document card. It filters the cards by
 * docflow completion, NeedDownload and the configured filters, then downloads the documents and
 * marks their events processed only when the download reports success. Events that no pass
 * selected are marked processed without a download.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Connector.Common;
using Connector.Common.Core;
using Connector.Common.Settings;
using Ionic.Zip;
using Syletro.Eds.Api;
using Syletro.Eds.Core;
using CourierPlatform.Core.Interfaces;
using Document = Syletro.Eds.Api.Document;

namespace CourierPlatform.Core.Courier
{
    public class DownloadDocumentSubscription
    {
        /// <summary>
        /// Bitmask tested against document.Actions in NeedDownload; a document whose actions share
        /// any bit with it needs downloading.
        /// </summary>
        private const long DocflowActionsWithRoute = 9298L;

        private readonly IClientWrapper _clientWrapper;
        private readonly IComClient _comClient;
        private readonly IBaseFilterHandler _baseFilterHandler;
        private readonly ISqliteDatabase _database;
        private readonly ConnectorSettings _connectorSettings;
        private readonly List<DocumentEventType> _documentEventTypes;
        private readonly DownloadSettings _settings;
        private readonly ISubscriptionEventManager _subscriptionEventManager;
        /// <summary>
        /// Event types that select a document for the single-file pass.
        /// </summary>
        private static readonly HashSet<DocumentEventType> SingleEventTypes = new HashSet<DocumentEventType>
        {
            DocumentEventType.ArchiveRegistering,
            DocumentEventType.SignRequest,
            DocumentEventType.ReceiverCommunication,
            DocumentEventType.MarkRequest,
            DocumentEventType.StateChange,
            DocumentEventType.ChoiceRecipient,
            DocumentEventType.Approving,
            DocumentEventType.Executing,
            DocumentEventType.Registering
        };
        /// <summary>
        /// Event types for the archive pass: the single-file set without ArchiveRegistering, plus
        /// Declined, Routing and DocflowStep.
        /// </summary>
        private static readonly HashSet<DocumentEventType> ArchiveEventTypes = new HashSet<DocumentEventType>
        {
            DocumentEventType.SignRequest,
            DocumentEventType.ReceiverCommunication,
            DocumentEventType.MarkRequest,
            DocumentEventType.StateChange,
            DocumentEventType.ChoiceRecipient,
            DocumentEventType.Approving,
            DocumentEventType.Executing,
            DocumentEventType.Registering,
            DocumentEventType.Declined,
            DocumentEventType.Routing,
            DocumentEventType.DocflowStep
        };
        /// <summary>
        /// Statuses for which NeedDownload checks whether the current account processed the
        /// document along its route.
        /// </summary>
        private static readonly HashSet<DocumentStatus> DocflowCompletedStatuses = new HashSet<DocumentStatus>
        {
            DocumentStatus.Rejected,
            DocumentStatus.Revoked,
            DocumentStatus.Registered,
            DocumentStatus.Executed,
            DocumentStatus.Sent,
            DocumentStatus.Routed
        };
        
        public DownloadDocumentSubscription(IClientWrapper clientWrapper, IComClient comClient,
            ISqliteDatabase database, ConnectorSettings connectorSettings, DownloadSettings settings, List<DocumentEventType> documentEventTypes, ISubscriptionEventManager subscriptionEventManager, IBaseFilterHandler baseFilterHandler)
        {
            _clientWrapper = clientWrapper;
            _comClient = comClient;
            _database = database;
            _connectorSettings = connectorSettings;
            _settings = settings;
            _subscriptionEventManager = subscriptionEventManager;
            _documentEventTypes = documentEventTypes;
            _baseFilterHandler = baseFilterHandler;
        }

        public void CheckAndPrepare()
        {
            _database.CheckAndPrepare();
        }

        /// <summary>
        /// Returns the wrapper's result unchanged; DownloadDocumentsAndProcessEvents marks a
        /// document's events processed only when this is true.
        /// </summary>
        public bool Download(Document document, DocumentForm form, CancellationToken cancellationToken, List<DocumentEvent> documentEvents = null)
        {
            return _clientWrapper.DownloadFiles(document, documentEvents, form, _database, cancellationToken);
        }

        /// <summary>
        /// Decides in three steps. A docflow-step event, matched by event type or by extended
        /// ticket type, returns true at once. Otherwise a document in a completed status, or one
        /// sent by companyId, needs a download only if its route shows the account's login.
        /// Everything else is decided by the Actions bitmask. Example: a Sent document from another
        /// company with no docflow-step event goes to the route check.
        /// </summary>
        public bool NeedDownload(Document document, long companyId, IEnumerable<DocumentEvent> documentEvents, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            if (documentEvents.Any(y => y.EventType == DocumentEventType.DocflowStep || y.ExtendedTicketType == ExtendedDocumentType.DocflowStepComplete))
            {
                return true;
            }
            if (DocflowCompletedStatuses.Contains(document.Status) || document.SenderId == companyId)
            {
                // Route entries with an empty login are skipped before the case-insensitive
                // comparison, so Equals is never called on null.
                return _comClient.DocumentRoute(document.Id).Any(x => !string.IsNullOrEmpty(x.ProcessedByLogin) && x.ProcessedByLogin.Equals(_clientWrapper.AccountConfigurations.Login, StringComparison.OrdinalIgnoreCase));
            }
            return ((long) document.Actions & DocflowActionsWithRoute) != 0L;
        }

        /// <summary>
        /// Entry point for one run. Cancellation is logged as a normal stop and any other error is
        /// logged, so neither reaches the caller.
        /// </summary>
        public void Process(CancellationToken cancellationToken)
        {
            try
            {
                DownloadDocuments(cancellationToken);
            }
            catch (OperationCanceledException)
            {
                Logger.Write("Завершение загрузки документов по причине отмены выполнения.");
            }
            catch (Exception e)
            {
                Logger.Error("Произошла ошибка загрузки документов.", e, true);
            }
        }

        private void DownloadDocuments(CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            // Events whose type is not in the constructor's list are neither downloaded nor marked
            // processed in this run.
            var eventsList = _database.GetNewEvents().Where(x => _documentEventTypes.Contains(x.EventType))
               .ToList();
            // Lazy query over eventsList, enumerated only when the ids are logged.
            var eventsIds = eventsList.Select(x => x.Id);

            Logger.Write($"Количество событий для загрузки документов по подписке: {eventsList.Count}.");

            if (eventsList.Any())
            {
                Logger.Write("Идентификаторы событий для загрузки документов: " + string.Join(",", eventsIds) + ".");
                Logger.Write("Загрузка документов по подписке.");
                // Start empty so the leftover calculation below still works when the form setting
                // skips a pass.
                var filteredEventsIdsForSingle = new List<long>();
                var filteredEventsIdsForArchive = new List<long>();

                #region SingleForm

                if (_settings.Document.Form == DocumentForm.SingleFile ||
                    _settings.Document.Form == DocumentForm.Both)
                {
                    Logger.Write("Форма загружаемого документа 'Один файл'.");
                    // Passes twoStageMode = true when both forms are configured, which lets this
                    // single-file pass take documents whose docflow is not completed.
                    var documentsEvents = FilterDocuments(eventsList, DocumentForm.SingleFile,
                        _settings.Document.Form == DocumentForm.Both, cancellationToken);
                    // Collects the ids of events on documents kept by the filter, whether or not
                    // their download later succeeds; these ids are excluded from the leftover set.
                    filteredEventsIdsForSingle = documentsEvents.Values.SelectMany(x => x).Select(x => x.Id).ToList();

                    DownloadDocumentsAndProcessEvents(documentsEvents, DocumentForm.SingleFile, cancellationToken);
                }

                #endregion

                #region Archive

                if (_settings.Document.Form == DocumentForm.ArchiveFile ||
                    _settings.Document.Form == DocumentForm.Both)
                {
                    Logger.Write("Форма загружаемого документа 'ZIP архив'.");

                    // In Both mode the same events are filtered again for the archive form, so one
                    // document can be downloaded in both forms.
                    var documentsEvents = FilterDocuments(eventsList, DocumentForm.ArchiveFile,
                        _settings.Document.Form == DocumentForm.Both, cancellationToken);
                    filteredEventsIdsForArchive = documentsEvents.Values.SelectMany(x => x).Select(x => x.Id).ToList();
                    DownloadDocumentsAndProcessEvents(documentsEvents, DocumentForm.ArchiveFile, cancellationToken);
                }

                #endregion

                // Events dropped by every pass that ran. An event whose document passed a filter
                // but failed to download is not in this set and stays unprocessed.
                var notFilteredEvents = eventsList.Where(x => !filteredEventsIdsForSingle.Contains(x.Id) && !filteredEventsIdsForArchive.Contains(x.Id)).ToList();

                if (notFilteredEvents.Any())
                {
                    Logger.Write($"Список идентификаторов событий, не подходящих под настройки загрузки: {string.Join(", ", notFilteredEvents.Select(x => x.Id))}");
                    SetEventProcessed(notFilteredEvents);
                }

                Logger.Write("Загрузка документов по подписке завершена.");
            }
        }

        /// <summary>
        /// Keeps events whose type is in the set for the given form and groups them by document id.
        /// It then loads each document card and keeps a document when the card is non-null, passes
        /// the completion rule, passes NeedDownload and passes the configured filters. A completed
        /// docflow always passes the completion rule. Otherwise, in two-stage mode only the
        /// single-file form passes, and outside two-stage mode a document passes only when the
        /// settings do not require a completed docflow. Example: Both mode, archive pass, docflow
        /// not completed gives a dropped document.
        /// </summary>
        private Dictionary<Document, List<DocumentEvent>> FilterDocuments(IReadOnlyCollection<DocumentEvent> documentEvents, DocumentForm form, bool twoStageMode, CancellationToken cancellationToken)
        {
            try
            {
                return documentEvents
                   .Where(documentEvent =>
                       form == DocumentForm.ArchiveFile &&
                       ArchiveEventTypes.Contains(documentEvent.EventType) ||
                       form == DocumentForm.SingleFile && SingleEventTypes.Contains(documentEvent.EventType))
                   .GroupBy(x => x.DocumentId)
                   .Select(x => new
                    {
                        Document = _clientWrapper.GetDocumentCard(x.Key).Item2,
                        DocumentEvents = x.ToList()
                    })
                    .Where(x =>
                    {
                        if (x.Document != null && (x.Document.IsDocflowCompleted || ((!_settings.Document.IsDocflowCompleted && !twoStageMode) || (twoStageMode && form == DocumentForm.SingleFile))))
                        {
                            if (NeedDownload(x.Document, _clientWrapper.CompanyId, x.DocumentEvents, cancellationToken))
                            {
                                // Only the boolean Item1 of the filter result decides whether the
                                // document is kept.
                                return _baseFilterHandler.CheckDocument(_settings.Filters, null, x.Document, _clientWrapper, cancellationToken).Item1;
                            }
                        }

                        return false;
                    }).ToDictionary(x=> x.Document, z => z.DocumentEvents);
            }
            catch (OperationCanceledException)
            {
                Logger.Write("Завершение фильтрации документов в соответствии с настройками по причине отмены выполнения.");
                // Rethrown so Process logs the cancellation and ends the run.
                throw;
            }
            catch (Exception e)
            {
                // Memory figures are logged before the error when diagnostics are enabled; the
                // exception is then rethrown to Process.
                if (_connectorSettings.LogSetting.EnabledLogMemoryDiagnostics)
                {
                    Logger.Write(MemoryDiagnostics.GetMemoryUsageInfo());
                    Logger.Write(MemoryDiagnostics.GetGarbageCollectionInfo());
                }

                Logger.Error("Ошибка при фильтрации документов в соответствии с настройками.", e, true);
                throw;
            }
        }

        /// <summary>
        /// Downloads each selected document and marks its events processed only on success.
        /// Cancellation is checked before each document, so documents already handled keep their
        /// processed marks.
        /// </summary>
        private void DownloadDocumentsAndProcessEvents(Dictionary<Document, List<DocumentEvent>> documentEvents, DocumentForm form, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            if (documentEvents.Any())
            {
                // Documents are ranked by the case-insensitive position of their type code in the
                // configured list, and unlisted codes get int.MaxValue. Example: with the list [A,
                // B], A-type documents come first, then B-type, then all others. OrderBy is
                // stable, so documents of equal rank keep their earlier order.
                if (_settings.Document.Priority.Enabled)
                {
                    Logger.Write("Включена упорядоченная загрузка документов по типу.");
                    documentEvents = documentEvents.OrderBy(x =>
                    {
                        if (!_settings.Document.Priority.DocumentTypeCodes.Contains(x.Key.DocumentTypeCode, StringComparer.OrdinalIgnoreCase))
                        {
                            return int.MaxValue;
                        }

                        return _settings.Document.Priority.DocumentTypeCodes.FindIndex(y =>
                            y.Equals(x.Key.DocumentTypeCode, StringComparison.OrdinalIgnoreCase));
                    }).ToDictionary(z => z.Key, z => z.Value);
                }

                foreach (var documentEvent in documentEvents)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    if (Download(documentEvent.Key, form, cancellationToken, documentEvent.Value))
                    {
                        SetEventProcessed(documentEvent.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Marks each event separately through the event manager, tagging it with the
        /// DownloadDocumentUserModule type and the connector login.
        /// </summary>
        private void SetEventProcessed(IEnumerable<DocumentEvent> documentEvents)
        {
            foreach (var documentEvent in documentEvents)
            {
                _subscriptionEventManager.SetEventProcessed(documentEvent.Id, documentEvent.EventType, typeof(DownloadDocumentUserModule), _clientWrapper.AccountConfigurations.ConnectorLogin, _database);
            }
        }
    }
}
