/*
 * Finds documents on the server and brings their events that are not yet stored into the local
 * database. GetDocuments lists documents from three folders. GetNewDocumentsEvents fetches each
 * document's events and drops those already among the database's new events. InsertDocumentEvents
 * stores the rest and then removes them from the subscription. The constructor binds the database
 * to the account's connector login and prepares it, so no separate Init is needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Connector.Common;
using Connector.Common.Settings;
using Syletro.Eds.Api;
using Syletro.Eds.Core;
using Document = Syletro.Eds.Api.Document;

namespace CourierPlatform.Core.Courier
{
    public class UnprocessedDocument : IUnprocessedDocument
    {
        /// <summary>
        /// The folders GetDocuments queries, one request per folder.
        /// </summary>
        private readonly HashSet<DocumentFolder>
            _supportedDocumentFolder =
                new HashSet<DocumentFolder>
                {
                    DocumentFolder.NO_REQUIRED_RESPONSE_OR_RECEIPT,
                    DocumentFolder.REQUIRED_RESPONSE,
                    DocumentFolder.REQUIRED_RECEIPT
                };
        private readonly Account _account;
        private readonly IClientWrapper _clientWrapper;
        private readonly ISqliteDatabase _database;

        public UnprocessedDocument(
            ISqliteDatabase database,
            IClientWrapper clientWrapper)
        {
            _account = clientWrapper.AccountConfigurations;
            _clientWrapper = clientWrapper;
            _database = database;
            _database.SetTableNamePrefix(_account.ConnectorLogin);
            // Runs after the prefix is set so that preparation uses this account's prefix.
            _database.CheckAndPrepare();
        }

        public void Dispose()
        {
            _database.Dispose();
        }

        public Company GetCompany(string inn, string kpp)
        {
            try
            {
                // Searches by INN and KPP with the middle argument null. Any failure is logged and
                // returns null, so callers must handle null.
                return _clientWrapper.ComClient.FindCompany(inn, null, kpp);
            }
            catch (Exception e)
            {
                Logger.Error("Ошибка получения контрагента из СФЕРА Курьер по ИНН " + inn, e, true);
                return null;
            }
        }

        public List<Document> GetDocuments(ApiDocumentFilter filter, CancellationToken cancellationToken)
        {
            var documents = new List<Document>();
            try
            {
                foreach (var folder in _supportedDocumentFolder)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    // The caller's filter is changed in place and keeps whichever folder was set
                    // last.
                    filter.Folder = folder;
                    // 100000 is passed as the limit for each folder's iterative listing.
                    documents.AddRange(_clientWrapper.GetIterativelyDocumentLimitedList(filter,
                        cancellationToken, 100000));
                }
            }
            catch (OperationCanceledException)
            {
                Logger.Write("Завершение поиска необработанных документов по причине отмены выполнения.");
            }
            catch (Exception exception)
            {
                Logger.Error("При загрузке необработанных документов произошла ошибка.", exception, true);
            }
            // On cancellation or error, the documents gathered from earlier folders are still
            // returned.
            Logger.Write($"Найдено необработанных документов: {documents.Count}");
            return documents;
        }

        public List<DocumentEvent> GetNewDocumentsEvents(List<Document> documents, CancellationToken cancellationToken)
        {
            var documentEvents = new List<DocumentEvent>();
            try
            {
                if (documents.Any())
                {
                    var tempDocumentEvents = new List<DocumentEvent>();
                    foreach (var document in documents)
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        tempDocumentEvents.AddRange(_clientWrapper.GetDocumentEvents(document.Id));
                    }

                    var dbDocumentEvents = _database.GetNewEvents();
                    // Keeps events whose Id is not among GetNewEvents' results, checking each
                    // against the whole list. For example, fetched ids 1, 2 and 3 with 2 already
                    // stored as new return 1 and 3.
                    documentEvents = tempDocumentEvents
                        .Where(x => dbDocumentEvents.All(y => y.Id != x.Id))
                        .ToList();
                }
            }
            catch (OperationCanceledException)
            {
                Logger.Write("Завершение получения событий по необработанным документам по причине отмены выполнения.");
            }
            catch (Exception exception)
            {
                Logger.Error("При получении событий по необработанным документам произошла ошибка.", exception, true);
            }
            // The filtered list is assigned only after all fetches finish, so cancellation or an
            // error during fetching returns an empty list.
            Logger.Write($"Новых событий по необработанным документам: {documentEvents.Count}.");
            return documentEvents;
        }

        public bool InsertDocumentEvents(List<DocumentEvent> documentEvents)
        {
            // Null or empty input counts as success, with nothing stored.
            if (documentEvents == null || !documentEvents.Any())
            {
                return true;
            }
            try
            {
                if (!_database.InsertDocumentEvents(documentEvents.ToArray()))
                {
                    return false;
                }
            }
            catch (Exception exception)
            {
                Logger.Error("Не удалось вставить события по документам.", exception, true);
                return false;
            }
            foreach (var documentEvent in documentEvents)
            {
                Logger.Write(
                    $"Добавлено событие в БД {documentEvent.Id} EventType = {documentEvent.EventType}, ExtendedTicketType = {documentEvent.ExtendedTicketType}," +
                    $" DocumentId = {documentEvent.DocumentId}, пользователь :{_clientWrapper.AccountConfigurations.ConnectorLogin}");
            }
            // Events are removed from the subscription only after a successful insert and only
            // when a token is set. This call is outside the try, so its exceptions reach the
            // caller.
            var subscriptionToken = _account?.Sign?.Folder?.SubscriptionToken;
            if (!string.IsNullOrEmpty(subscriptionToken))
            {
                var ids = documentEvents.Select(x => x.Id).ToArray();
                _clientWrapper.ComClient.RemoveSubscriptionEvents(subscriptionToken, ids);
                Logger.Write($"Удалены события из подписки {subscriptionToken} id : {string.Join(",", ids)}, пользователь :{_clientWrapper.AccountConfigurations.ConnectorLogin}");
            }
            return true;
        }
    }
}
