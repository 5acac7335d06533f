/*
 * Downloads documents for subscription events stored in the local SQLite database and marks those
 * events processed. Process is the entry point: it reads new events, keeps only the module's event
 * types, and runs one or two filter-and-download passes depending on the configured document form.
 * Two-stage mode runs both passes. FilterDocuments groups events by document, fetches each
 * document card, and keeps documents that pass the docflow-completion rule, NeedDownload and the
 * configured base filters. Events are marked processed only after a successful download, or when
 * no pass selected them. The database is disposed when Process ends.
 */
using Connector.Common;
using Connector.Common.Core;
using Connector.Common.Settings;
using CourierPlatform.Core.Interfaces;
using Syletro.Eds.Api;
using Syletro.Eds.Core;
using Syletro.Eds.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Document = Syletro.Eds.Api.Document;

namespace Connector.Modules.Fennorex.Core.DownloadDocument
{
    public class FennorexDownloadDocumentSubscription
    {
        /// <summary>
        /// Flag mask tested against a document's Actions in NeedDownload when the route-stage check
        /// is not used.
        /// </summary>
        private const DocumentActions RouteStageActions = (DocumentActions)9298;

        private readonly IClientWrapper _clientWrapper;
        private readonly IComClient _comClient;
        private readonly IBaseFilterHandler _baseFilterHandler;
        private readonly ISqliteDatabase _database;
        private readonly ConnectorSettings _connectorSettings;
        private readonly List<DocumentEventType> _documentEventTypes;
        private readonly DownloadSettings _settings;
        private readonly ISubscriptionEventManager _subscriptionEventManager;
        /// <summary>
        /// Extra event types accepted by the single-file pass. AddAttachment appears only here, not
        /// in ArchiveEventTypes.
        /// </summary>
        private static readonly HashSet<DocumentEventType> SingleEventTypes = new HashSet<DocumentEventType>
        {
            DocumentEventType.AddAttachment,
            DocumentEventType.ChangeAttachment,
            DocumentEventType.DeleteAttachment,
            DocumentEventType.ChangeAttachmentVersionSign,
            DocumentEventType.AddAttachmentVersion,
            DocumentEventType.CreateExtendedTicket,
            DocumentEventType.SignByDefaultAttachmentVersion,
            DocumentEventType.SignAssignExtendedTicket,
            DocumentEventType.AnswerQuestionnaire,
        };

        /// <summary>
        /// Extra event types accepted by the archive pass. AssignExtendedTicket, Action and
        /// CloseExtendedTicket appear only here, not in SingleEventTypes.
        /// </summary>
        private static readonly HashSet<DocumentEventType> ArchiveEventTypes = new HashSet<DocumentEventType>
        {
            DocumentEventType.ChangeAttachment,
            DocumentEventType.DeleteAttachment,
            DocumentEventType.ChangeAttachmentVersionSign,
            DocumentEventType.AddAttachmentVersion,
            DocumentEventType.CreateExtendedTicket,
            DocumentEventType.SignByDefaultAttachmentVersion,
            DocumentEventType.SignAssignExtendedTicket,
            DocumentEventType.AnswerQuestionnaire,
            DocumentEventType.AssignExtendedTicket,
            DocumentEventType.Action,
            DocumentEventType.CloseExtendedTicket
        };
        
        /// <summary>
        /// Statuses that make NeedDownload decide by the document route rather than by the action
        /// flags.
        /// </summary>
        private static readonly HashSet<DocumentStatus> DocflowCompletedStatuses = new HashSet<DocumentStatus>
        {
            DocumentStatus.Finished,
            DocumentStatus.Canceled,
            DocumentStatus.Delivered,
            DocumentStatus.Dispatched,
            DocumentStatus.Accepted,
            DocumentStatus.WaitingForDispatch
        };

        public FennorexDownloadDocumentSubscription(IClientWrapper clientWrapper, IComClient comClient, ISqliteDatabase database,
            ConnectorSettings connectorSettings, DownloadSettings settings, List<DocumentEventType> documentEventTypes,
            ISubscriptionEventManager subscriptionEventManager, IBaseFilterHandler baseFilterHandler)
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

        /// <summary>
        /// Passes the events along with the document so the client wrapper can download files for
        /// them. The result decides whether those events get marked processed.
        /// </summary>
        public bool Download(Document document, DocumentForm form, CancellationToken cancellationToken, List<DocumentEvent> documentEvents = null)
        {
            return _clientWrapper.FennorexDownloadFiles(document, documentEvents, form, _database, cancellationToken);
        }

        /// <summary>
        /// Checks are made in order, and the first match decides. Any close-extended-ticket or
        /// resolution event forces a download. A document with a completed-type status, or one sent
        /// by this company, is downloaded only if some route stage was processed by the configured
        /// login, compared case-insensitively. Any other document is downloaded when its Actions
        /// share at least one bit with RouteStageActions.
        /// </summary>
        public bool NeedDownload(Document document, long companyId, IEnumerable<DocumentEvent> documentEvents, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            if (documentEvents.Any(y => y.EventType == DocumentEventType.CloseExtendedTicket || y.ExtendedTicketType == ExtendedDocumentType.Resolution))
            {
                return true;
            }

            if (DocflowCompletedStatuses.Contains(document.Status) || document.SenderId == companyId)
            {
                // Calls the communication client for the route, so this branch costs a remote
                // request per document.
                return _comClient.DocumentRoute(document.Id)
                    .Any(x => !string.IsNullOrEmpty(x.ProcessedByLogin) && x.ProcessedByLogin.Equals(_clientWrapper.AccountConfigurations.Login, StringComparison.OrdinalIgnoreCase));
            }
            return ((DocumentActions)document.Actions & RouteStageActions) != 0;
        }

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
            catch (Exception ex)
            {
                Logger.Write("Произошла ошибка загрузки документов.", ex);
            }
            finally
            {
                // Runs on success, cancellation and failure alike, so the injected database is
                // disposed once the run ends.
                _database.Dispose();
            }
        }

        private void DownloadDocuments(CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            // Only the module's configured event types take part. New events of other types are
            // not marked processed by this class.
            List<DocumentEvent> documentEvents = _database.GetNewEvents().Where(x => _documentEventTypes.Contains(x.EventType)).ToList();
            // The IDs are computed lazily and are used only for the log line below.
            IEnumerable<long> documentEventIds = documentEvents.Select(x => x.Id);
            
            Logger.Write($"Количество событий для загрузки документов по подписке: {documentEvents.Count}.");

            if (documentEvents.Any())
            {
                Logger.Write($"Идентификаторы событий для загрузки документов: {string.Join(",", documentEventIds)}.");
                Logger.Write("Загрузка документов по подписке.");

                var filteredEventsIdsForSingle = new List<long>();
                var filteredEventsIdsForArchive = new List<long>();

                // TwoStageMode enters both this block and the archive block, so the same events
                // are filtered twice, once per form.
                if (_settings.Document.Form == DocumentForm.SingleMode || _settings.Document.Form == DocumentForm.TwoStageMode)
                {
                    Logger.Write("Форма загружаемого документа 'Один файл'.");

                    var filteredDocumentEvents = FilterDocuments(documentEvents, DocumentForm.SingleMode, _settings.Document.Form == DocumentForm.TwoStageMode, cancellationToken);

                    // Records every event the pass selected, whether or not its download later
                    // succeeds. Selected events that fail to download are therefore not marked
                    // processed below.
                    filteredEventsIdsForSingle = filteredDocumentEvents.Values.SelectMany(x => x).Select(x => x.Id).ToList();

                    DownloadDocumentsAndProcessEvents(filteredDocumentEvents, DocumentForm.SingleMode, cancellationToken);
                }

                if (_settings.Document.Form == DocumentForm.ArchiveMode || _settings.Document.Form == DocumentForm.TwoStageMode)
                {
                    Logger.Write("Форма загружаемого документа 'ZIP архив'.");

                    var filteredDocumentEvents = FilterDocuments(documentEvents, DocumentForm.ArchiveMode, _settings.Document.Form == DocumentForm.TwoStageMode, cancellationToken);

                    filteredEventsIdsForArchive = filteredDocumentEvents.Values.SelectMany(x => x).Select(x => x.Id).ToList();

                    DownloadDocumentsAndProcessEvents(filteredDocumentEvents, DocumentForm.ArchiveMode, cancellationToken);
                }

                // Takes the events neither pass selected. For example, events 1, 2 and 3 with only
                // event 2 selected leave events 1 and 3. These are marked processed without any
                // download.
                var markDocumentsToProcessed = documentEvents.Where(x => !filteredEventsIdsForSingle.Contains(x.Id) && !filteredEventsIdsForArchive.Contains(x.Id)).ToList();

                if (markDocumentsToProcessed.Any())
                {
                    Logger.Write("Список идентификаторов событий, не подходящих под настройки загрузки: " + string.Join(", ", markDocumentsToProcessed.Select(x => x.Id)));
                    SetEventProcessed(markDocumentsToProcessed);
                }

                Logger.Write("Загрузка документов по подписке завершена.");
            }
        }

        /// <summary>
        /// Returns each selected document with its events. GetDocumentCard runs once per distinct
        /// DocumentId, so in two-stage mode each card is fetched twice, once per call.
        /// </summary>
        private Dictionary<Document, List<DocumentEvent>> FilterDocuments(IReadOnlyCollection<DocumentEvent> documentEvents, DocumentForm form, bool twoStageMode,
            CancellationToken cancellationToken)
        {
            try
            {
                var result = documentEvents
                    // The module's own event types lead to either form.
                    .Where(documentEvent => _documentEventTypes.Contains(documentEvent.EventType) || (form == DocumentForm.ArchiveMode && ArchiveEventTypes.Contains(documentEvent.EventType)) ||
                                            (form == DocumentForm.SingleMode && SingleEventTypes.Contains(documentEvent.EventType)))
                    .GroupBy(x => x.DocumentId)
                    .Select(x => new { Document = _clientWrapper.GetDocumentCard(x.Key).Item2, DocumentEvents = x.ToList() })
                    .Where(x =>
                    {
                        // The && terms bind before ||. A document passes if its docflow is
                        // completed, or if not in two-stage mode and the setting does not require
                        // completion, or if this is the single-file pass in two-stage mode. For
                        // example, in two-stage mode an unfinished document is accepted by the
                        // single pass but rejected by the archive pass. A null card is rejected
                        // here, which keeps null keys out of ToDictionary.
                        if (x.Document != null && 
                            (x.Document.IsDocflowCompleted || (!_settings.Document.IsDocflowCompleted && !twoStageMode || twoStageMode && form == DocumentForm.SingleMode)))
                        {
                            // NeedDownload runs first. The base filter handler is consulted only
                            // when NeedDownload returns true, and only the boolean part of its
                            // result is used.
                            return NeedDownload(x.Document, _clientWrapper.CompanyId, x.DocumentEvents, cancellationToken) &&
                                   _baseFilterHandler.CheckDocument(_settings.Filters, null, x.Document, _clientWrapper, cancellationToken).Item1;
                        }
                        return false;
                    }).ToDictionary(x => x.Document, x => x.DocumentEvents);

                return result;
            }
            catch (OperationCanceledException)
            {
                Logger.Write("Завершение фильтрации документов в соответствии с настройками по причине отмены выполнения.");
                // Rethrown so that Process logs the cancellation and stops the whole run.
                throw;
            }
            catch (Exception ex)
            {
                // Memory figures are logged only when enabled, before the error itself. The
                // exception is then rethrown to Process.
                if (_connectorSettings.LogSetting.EnabledLogMemoryDiagnostics)
                {
                    Logger.Write(MemoryDiagnostics.GetMemoryUsageInfo());
                    Logger.Write(MemoryDiagnostics.GetGarbageCollectionInfo());
                }
                Logger.Write("Ошибка при фильтрации документов в соответствии с настройками.", ex);
                throw;
            }
        }

        private void DownloadDocumentsAndProcessEvents(Dictionary<Document, List<DocumentEvent>> documentEvents, DocumentForm form,
            CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            if (documentEvents.Any())
            {
                // Priority ordering is skipped entirely when disabled, leaving the order from
                // FilterDocuments.
                if (_settings.Document.Priority.Enabled)
                {
                    Logger.Write("Включена упорядоченная загрузка документов по типу.");

                    // Sorts documents whose type code is listed by their index in the list,
                    // compared case-insensitively. Unlisted codes sort last with int.MaxValue, and
                    // OrderBy keeps their relative order. For example, with list [A, B], documents
                    // of types X, B and a sort as a (0), B (1), X.
                    documentEvents = documentEvents.OrderBy(x => !_settings.Document.Priority.DocumentTypeCodes.Contains(x.Key.DocumentTypeCode, StringComparer.OrdinalIgnoreCase)
                        ? int.MaxValue : _settings.Document.Priority.DocumentTypeCodes.FindIndex(y => y.Equals(x.Key.DocumentTypeCode, StringComparison.OrdinalIgnoreCase)))
                        .ToDictionary(z => z.Key, z => z.Value);
                }

                foreach (var item in documentEvents)
                {
                    // Checked before each document, so a cancellation stops the loop between
                    // downloads and leaves the remaining events unprocessed.
                    cancellationToken.ThrowIfCancellationRequested();

                    // A failed download leaves that document's events unmarked.
                    if (Download(item.Key, form, cancellationToken, item.Value))
                    {
                        SetEventProcessed(item.Value);
                    }
                }
            }
        }

        private void SetEventProcessed(IEnumerable<DocumentEvent> documentEvents)
        {
            foreach (var evt in documentEvents)
            {
                // Records each event under this module type and the connector login, writing
                // through the same database instance that Process disposes at the end.
                _subscriptionEventManager.SetEventProcessed(evt.Id, evt.EventType, typeof(FennorexProcessModule), _clientWrapper.AccountConfigurations.ConnectorLogin, _database);
            }
        }
    }
}
