/*
 * Downloads incoming documents for one account, both on a subscription schedule and on demand.
 * Init must run first, because it stores the client wrapper and the account and builds the
 * DownloadDocumentSubscription that every later call uses. Process either hands work to that
 * subscription or marks the pending events processed. For manual download,
 * GetDocumentsForManualDownload searches incoming documents by creation date, applies the
 * contragent rules and then FilterDocumentsForManualDownload. ManualDownloadDocuments then
 * downloads the chosen list in priority order and raises a progress event after each document.
 */
namespace CourierPlatform.Core.Courier
{
    using global::CourierPlatform.Core.Interfaces;
    using Connector.Common;
    using Connector.Common.Settings;
    using Syletro.Eds.Api;
    using Syletro.Eds.Core;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms;
    using Document = Syletro.Eds.Api.Document;

    public class DownloadDocumentUserModule : IDownloadDocument
    {
        private readonly IBaseFilterHandler _baseFilterHandler;
        private readonly IContragentFilterHandler _contragentFilterHandler;
        private readonly ISubscriptionEventManager _subscriptionEventManager;
        private readonly ConnectorSettings _connectorSettings;
        private readonly ISqliteDatabase _database;
        /// <summary>
        /// _account, _clientWrapper and _downloadDocumentSubscription are null until Init runs, so
        /// calling any other method first throws a NullReferenceException.
        /// </summary>
        private Account _account;
        private IClientWrapper _clientWrapper;
        private DownloadDocumentSubscription _downloadDocumentSubscription;
        /// <summary>
        /// Handed to DownloadDocumentSubscription in Init to say which event types it handles. The
        /// property is get-only, but the list itself can still be changed.
        /// </summary>
        public List<DocumentEventType> EventTypes { get; } = new List<DocumentEventType>()
        {
            DocumentEventType.TicketsRoaming,
            DocumentEventType.TransportDocument,
            DocumentEventType.GetTicketSign,
            DocumentEventType.NewEdmDocument,
            DocumentEventType.SignRequest,
            DocumentEventType.CancellationRequestSignRequest,
            DocumentEventType.CancellationRequest,
            DocumentEventType.RevocationRequest,
            DocumentEventType.DocumentRoute,
            DocumentEventType.DocumentRouteChanged,
            DocumentEventType.NewResolution,
            DocumentEventType.NewVersion
        };

        public DownloadDocumentUserModule(ISubscriptionEventManager subscriptionEventManager, ISqliteDatabase database, IBaseFilterHandler baseFilterHandler, IContragentFilterHandler contragentFilterHandler, ConnectorSettings connectorSettings)
        {
            _subscriptionEventManager = subscriptionEventManager;
            _database = database;
            _baseFilterHandler = baseFilterHandler;
            _contragentFilterHandler = contragentFilterHandler;
            _connectorSettings = connectorSettings;
        }

        /// <summary>
        /// Raised once, when the manual search starts, with a status text and the arguments 0, 0
        /// and true.
        /// </summary>
        public event Action<string, int?, int?, bool> ProgressbarActivityManualDownload;
        /// <summary>
        /// Raised after each document in ManualDownloadDocuments is downloaded, but not when
        /// cancellation is seen right after that download.
        /// </summary>
        public event Action ProgressbarStepManualDownload;

        public bool HasOwnSettings
        {
            get
            {
                return false;
            }
        }

        public string Name
        {
            get
            {
                return "Модуль загрузки документов";
            }
        }

        public UserControl UserControl
        {
            get
            {
                return null;
            }
        }

        public bool UseSubscription
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Disposes the database that was injected in the constructor, so that instance must not be
        /// used after this module is disposed.
        /// </summary>
        public void Dispose()
        {
            _database.Dispose();
        }

        /// <summary>
        /// Intentionally empty; this module does nothing when it is told an event was processed.
        /// </summary>
        public void EventProcessed()
        {
        }

        /// <summary>
        /// Builds one filter for incoming documents created between createdFrom and createdTo. The
        /// result is either the union of per-contragent queries or one unrestricted query, and it
        /// then passes through FilterDocumentsForManualDownload. Each query is capped at 100000
        /// documents.
        /// </summary>
        public List<Document> GetDocumentsForManualDownload(DateTime createdFrom, DateTime createdTo, CancellationToken cancellationToken)
        {
            var documents = new List<Document>();
            var documentFilter = new ApiDocumentFilter()
            {
                Folder = DocumentFolder.Income,
                CreatedFrom = createdFrom,
                CreatedTo = createdTo
            };

            ProgressbarActivityManualDownload?.Invoke("Поиск незагруженных документов", 0, 0, true);

            // The flag is copied only when it is true; when it is false the filter keeps its own
            // default for IsDocflowCompleted.
            if (_account.Download.Document.IsDocflowCompleted)
            {
                documentFilter.IsDocflowCompleted = _account.Download.Document.IsDocflowCompleted;
            }

            // The "?.Any() == true" test treats a null rule list the same as an empty one, which
            // sends the code to the unrestricted query in the else branch.
            if (_account.Download.Filters.ContragentFilter.Enabled && _account.Download.Filters.ContragentFilter.ContragentRules?.Any() == true)
            {
                foreach (var contragent in _account.Download.Filters.ContragentFilter.ContragentRules)
                {
                    try
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        // The same filter object is reused, so each rule overwrites the
                        // participant id that the previous rule set. Results from all rules are
                        // joined without removing duplicates.
                        documentFilter.SetParticipantId(contragent.Id);
                        var docs = _clientWrapper.GetIterativelyDocumentLimitedList(documentFilter, cancellationToken, 100000);
                        // The || short-circuits, so the EDI code lookup runs only for rules with
                        // NeedCheckEdiCode set. For those rules a document is kept only when its
                        // participant EDI code equals the rule's EdiCode.
                        docs = docs.Where(document => !contragent.NeedCheckEdiCode || contragent.EdiCode == _contragentFilterHandler.GetParticipantEdiCode(document, _clientWrapper, cancellationToken)).ToList();
                        documents.AddRange(docs);
                    }
                    catch (OperationCanceledException)
                    {
                        // Cancellation is rethrown unchanged, so it is not logged as an error.
                        throw;
                    }
                    catch (Exception ex)
                    {
                        // Any other failure in a rule is logged and then rethrown, which stops the
                        // whole search without returning any partial results.
                        Logger.Error("Не удалось получить карточку организации.", ex, true);
                        throw;
                    }
                }
            }
            else
            {
                documents = _clientWrapper.GetIterativelyDocumentLimitedList(documentFilter, cancellationToken, 100000);
            }

            return FilterDocumentsForManualDownload(documents, cancellationToken);
        }

        /// <summary>
        /// Sets the table prefix to the connector login before it builds the subscription, so the
        /// subscription works with that account's tables. It must run before Process and before
        /// either manual method.
        /// </summary>
        public void Init(IClientWrapper clientWrapper)
        {
            _clientWrapper = clientWrapper;
            _account = clientWrapper.AccountConfigurations;
            _database.SetTableNamePrefix(_account.ConnectorLogin);
            _downloadDocumentSubscription = new DownloadDocumentSubscription(clientWrapper, clientWrapper.ComClient, _database, _connectorSettings, _account.Download, EventTypes, _subscriptionEventManager, _baseFilterHandler);
        }

        /// <summary>
        /// Returns without doing anything if the document mask lacks the required elements;
        /// CheckRequiredMaskElements has already logged the reason.
        /// </summary>
        public void ManualDownloadDocuments(List<Document> documents, CancellationToken cancellationToken)
        {
            string errorMessage;
            if (!DownloadFileMasks.CheckRequiredMaskElements(_account.Download.Document.Mask, "маска документа", out errorMessage))
            {
                return;
            }

            if (_account.Download.Document.Priority.Enabled)
            {
                Logger.Write("Включена упорядоченная загрузка документов по типу.");
                // The sort key is the case-insensitive index of the document type in
                // DocumentTypeCodes, and codes not in the list get int.MaxValue. OrderBy is
                // stable, so documents with equal keys keep their original order. Example: codes
                // ["A","B"] and documents typed B, X, a give the order a (0), B (1), X (MaxValue).
                documents = documents.OrderBy(x => _account.Download.Document.Priority.DocumentTypeCodes.Contains(x.DocumentTypeCode, StringComparer.OrdinalIgnoreCase)
                    ? _account.Download.Document.Priority.DocumentTypeCodes.FindIndex(y => y.Equals(x.DocumentTypeCode, StringComparison.OrdinalIgnoreCase))
                    : int.MaxValue).ToList();
            }

            // Called once, before the loop, so the subscription is prepared before the first
            // Download call.
            _downloadDocumentSubscription.CheckAndPrepare();

            foreach (var document in documents)
            {
                cancellationToken.ThrowIfCancellationRequested();
                _downloadDocumentSubscription.Download(document, _account.Download.Document.Form, cancellationToken);
                // Checking again after each download means progress is not reported for a document
                // if cancellation arrived while it was downloading.
                cancellationToken.ThrowIfCancellationRequested();
                ProgressbarStepManualDownload?.Invoke();
            }
        }

        /// <summary>
        /// Never lets an exception escape: cancellation is logged as a normal stop and any other
        /// error is logged as a failure. When downloads are enabled but the mask is invalid,
        /// nothing is done and the events stay as they are.
        /// </summary>
        public void Process(CancellationToken cancellationToken)
        {
            try
            {
                if (_account.Download.Enabled && _account.Download.Document.Enabled)
                {
                    string errorMessage;
                    if (DownloadFileMasks.CheckRequiredMaskElements(_account.Download.Document.Mask, "маска документа", out errorMessage))
                    {
                        _downloadDocumentSubscription.Process(cancellationToken);
                    }
                }
                else
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    // When downloads are disabled, every event from GetNewEvents is marked
                    // processed without being checked against EventTypes and without anything
                    // being downloaded.
                    foreach (var documentEvent in _database.GetNewEvents())
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        _subscriptionEventManager.SetEventProcessed(documentEvent.Id, documentEvent.EventType, typeof(DownloadDocumentUserModule), _clientWrapper.AccountConfigurations.ConnectorLogin, _database);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                Logger.Write("Завершение загрузки документов по причине отмены выполнения.");
            }
            catch (Exception ex)
            {
                Logger.Error("Произошла ошибка загрузки документов.", ex, true);
            }
        }

        /// <summary>
        /// Splits the documents into those to download and those to skip. A null or empty input
        /// returns an empty list.
        /// </summary>
        private List<Document> FilterDocumentsForManualDownload(IReadOnlyCollection<Document> documents, CancellationToken cancellationToken)
        {
            var needForDownloadDocuments = new List<Document>();
            if (documents?.Any() != true)
            {
                return needForDownloadDocuments;
            }

            // The lookup is keyed by the predicate result, so it holds both groups despite its
            // name: [true] holds documents to download and [false] holds rejected ones. The &&
            // short-circuits, so CheckDocument runs only when NeedDownload passes. NeedDownload
            // gets an empty event array.
            var notNeedForDownloadDocuments = documents.ToLookup(document => _downloadDocumentSubscription.NeedDownload(document, _clientWrapper.CompanyId, new DocumentEvent[] { }, cancellationToken) && _baseFilterHandler.CheckDocument(_account.Download.Filters, null, document, _clientWrapper, cancellationToken).Item1);
            // Indexing a lookup with a key it does not contain returns an empty sequence, so this
            // is safe when every document passed.
            if (notNeedForDownloadDocuments[false].Any())
            {
                Logger.Write("Список идентификаторов документов, не подходящих под установленные фильтры: " + string.Join(", ", notNeedForDownloadDocuments[false].Select(x => x.Id)));
            }

            needForDownloadDocuments = notNeedForDownloadDocuments[true].ToList();

            return needForDownloadDocuments;
        }
    }
}
