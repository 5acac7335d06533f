/*
 * Signs reply receipts (tickets) for documents on an EDS service, either from stored subscription
 * events or by polling the full ticket list. Process is the entry point: it checks the settings
 * and the certificate, then sends the work to the subscription path or the folder path. When
 * processing is off or the certificate is invalid, all new events are marked processed so they do
 * not pile up. Both paths load each ticket's document, run the base filter and then the
 * correction-document filter, and only then call CreateSignedTicketReply. Events are marked
 * processed through the subscription event manager under the user module's type and the connector
 * login.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Connector.Common;
using Connector.Common.Settings;
using CourierPlatform.Core.Interfaces;
using Syletro.Eds.Api;
using Syletro.Eds.Core;
using Ticket = Syletro.Eds.Api.Ticket;

namespace CourierPlatform.Core.Courier
{
	public class AutoSignerTickets
    {
	    /// <summary>
	    /// An event passes IsTicket only if its ExtendedTicketType is in this set and its
	    /// TicketType is in TicketTransportDocumentTypes; a hash set keeps each lookup cheap.
	    /// </summary>
	    private static readonly ICollection<ExtendedDocumentType> TicketExtendedDocumentTypes = new HashSet<ExtendedDocumentType>
	    {
        // Все типы
			ExtendedDocumentType.IncomingMessage, 
			ExtendedDocumentType.ContractProposal, 
			ExtendedDocumentType.ContractOffer, 
			ExtendedDocumentType.RevokingProposal, 
			
        // Ответы
			ExtendedDocumentType.ContractProposalAccepted
	    };

	    /// <summary>
	    /// The second half of the IsTicket check, matched against the event's TicketType.
	    /// </summary>
	    private static readonly ICollection<TransportDocumentType> TicketTransportDocumentTypes = new HashSet<TransportDocumentType>
	    {
        // Все типы
			TransportDocumentType.Invoice, 
			TransportDocumentType.XML, 
			TransportDocumentType.Contract, 
			TransportDocumentType.ContractCorrect, 
			TransportDocumentType.CommonDocument, 
			TransportDocumentType.XMLUPD,
			TransportDocumentType.XMLSCHF,
			TransportDocumentType.EventXML,
			TransportDocumentType.EventDocument,
			TransportDocumentType.TransportXMLDocumentFormalizedTransferList,
			TransportDocumentType.TransportXMLDocumentBillLadingSender,
			TransportDocumentType.TransportXMLDocumentBillLadingCarrier,

        // Ответы   
			TransportDocumentType.AnnulmentRequest,
		};
		
		private readonly IClientWrapper _clientWrapper;
        private readonly IComClient _comClient;
        private readonly ISqliteDatabase _database;
        /// <summary>
        /// These are the event types the subscription path reads from the database; the user module
        /// supplies NewTicket and ToRevoke.
        /// </summary>
        private readonly List<DocumentEventType> _documentEventTypes;
        private readonly IBaseFilterHandler _baseFilterHandler;
        private readonly ICorrectionDocumentsFilterHandler _correctionDocumentsFilterHandler;
        private readonly ISubscriptionEventManager _subscriptionEventManager;
        private readonly CourierSign _settings;

        public AutoSignerTickets
        (
            IClientWrapper clientWrapper,
            IComClient comClient,
            ISqliteDatabase database,
            CourierSign settings,
            List<DocumentEventType> documentEventTypes,
            ISubscriptionEventManager subscriptionEventManager,
            IBaseFilterHandler baseFilterHandler,
            ICorrectionDocumentsFilterHandler correctionDocumentsFilterHandler
        )
        {
            _clientWrapper = clientWrapper;
            _settings = settings;
            _comClient = comClient;
            _database = database;
            _documentEventTypes = documentEventTypes;
            _subscriptionEventManager = subscriptionEventManager;
            _baseFilterHandler = baseFilterHandler;
            _correctionDocumentsFilterHandler = correctionDocumentsFilterHandler;
        }

        /// <summary>
        /// Cancellation surfaces as OperationCanceledException and is only logged. Any other
        /// exception is logged and swallowed, so a failed run just ends and the next call starts
        /// again from the database state.
        /// </summary>
        public void Process(CancellationToken cancellationToken)
        {
            try
            {
                cancellationToken.ThrowIfCancellationRequested();

                if (_settings.Enabled)
                {
                    // Without a valid certificate nothing can be signed, so pending events are
                    // drained rather than left to accumulate.
                    if (!_clientWrapper.CertificateInfo.IsValid())
                    {
                        Logger.Error($"Подписание квитанций. Не найден валидный сертификат." +
                                     $"Отпечаток активного сертификата пользователя {_clientWrapper.CertificateInfo.Thumbprint}. " +
                                     $"События будут помечены как обработанные. Проверьте наличие установленного сертификата у пользователя, под которым работает служба.");
                        SetEventsProcessed(cancellationToken);
                        return;
                    }

                    // The two modes exclude each other: with subscription on, folder polling never
                    // runs in the same call.
                    if (_settings.Folder.TicketsSubscription)
                    {
                        TicketsProcessingBySubscription(cancellationToken);
                    }
                    else
                    {
                        Logger.Write("Обработка квитанций по подписке отключена. События будут помечены как обработанные.");
                        // Events are drained before folder polling because the folder path reads
                        // tickets straight from the service and never consults events.
                        SetEventsProcessed(cancellationToken);
                        if (_settings.Folder.Tickets)
                        {
                            TicketProcessingByFolders(cancellationToken);
                        }
                    }
                }
                else
                {
                    Logger.Write("Обработка квитанций отключена.");
                    SetEventsProcessed(cancellationToken);
                }
                
            }
            catch (OperationCanceledException)
            {
                Logger.Write("Завершение обработки квитанций по причине отмены выполнения.");
            }
            catch (Exception e)
            {
                Logger.Error("Произошла ошибка при обработке квитанций.", e);
            }
        }

        /// <summary>
        /// Handles one subscription event. It returns early, leaving the event new for a retry on
        /// the next run, when the document comes back null, the filter delays it, signing returns
        /// false, or an unexpected exception occurs. Non-ticket events, tickets not needing a
        /// reply, null TicketId or DocumentId, and tickets failing a filter all reach the end and
        /// are marked processed without signing.
        /// </summary>
        internal void TicketProcessingBySubscription(DocumentEvent documentEvent, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            if (!IsTicket(documentEvent))
            {
                Logger.Write($"Квитанция id [{documentEvent.TicketId}] для документа id [{documentEvent.DocumentId}] не является подписываемой.");
                SetEventProcessed(documentEvent.Id, documentEvent.EventType, _subscriptionEventManager);
                return;
            }

            try
            {
                if (documentEvent.TicketId != null)
                {
                    var ticket = _comClient.TicketGet(documentEvent.TicketId.Value);

                    if (ticket.NeedReply)
                    {
                        //Если происходит ошибка при обработке квитанции, событие не будет обработано, и обработка будет происходить заново при следующем запуске 

                        if (ticket.DocumentId != null)
                        {
                            var (result, document) = _clientWrapper.GetDocument(ticket.DocumentId.Value);
                            if (document == null) return;
                            // The delayed flag is checked before checkPassed. A delayed event
                            // returns without being marked, so it is offered again on a later run.
                            var (checkPassed, delayed) = _baseFilterHandler.CheckTicket(_settings.Filters, _settings.DaysBefore, document, ticket.Id, _clientWrapper, cancellationToken);
                            if (delayed)
                            {
                                Logger.Write($"Действия по документу id [{document.Id}] отложены. Дата документа {document.Date:d}.");
                                return;
                            }
                            // Because of the short-circuit &&, the correction filter runs only
                            // when the base filter passed.
                            if (checkPassed && _correctionDocumentsFilterHandler.CheckCorrectionDocuments(_settings.Filters.CorrectionDocumentTypeFilter, document, _clientWrapper, ticket.Id))
                            {
                                Logger.Write($"Обработка события [{documentEvent.Id}], квитанция [{documentEvent.TicketId}], тип [{documentEvent.ExtendedTicketType}], документ [{documentEvent.DocumentId}].");
                                
                                //Если подписать не удалось, то ошибка будет делать повторную попытку
                                if (_clientWrapper.CreateSignedTicketReply(ticket) == false)
                                    return;
                            }
                        }
                    }
                }

            }
            catch (Exception e)
            {
	            // An exception whose message contains any entry of CommonHelper.ExpectedExceptions
	            // is treated as a final answer, and the event falls through to be marked
	            // processed. Any other exception returns and leaves the event pending.
	            if (CommonHelper.ExpectedExceptions.Any(x => e.Message.Contains(x)))
	            {
		            Logger.Write($"Событие {documentEvent.Id} помечено как обработанное поскольку был получен ответ: {e.Message}");
	            }
	            else
	            {
		            Logger.Error($"Ошибка обработки события [{documentEvent.Id}], квитанция [{documentEvent.TicketId}], документ [{documentEvent.DocumentId}].", e);
		            return;
	            }
            }

            SetEventProcessed(documentEvent.Id, documentEvent.EventType, _subscriptionEventManager);
        }

        /// <summary>
        /// Both fields must be non-null and each must be in its set. For example, ContractOffer
        /// with Invoice passes, ContractOffer with a TicketType outside the set fails, and a null
        /// TicketType fails before any lookup.
        /// </summary>
        internal static bool IsTicket(DocumentEvent documentEvent)
        {
            return documentEvent.ExtendedTicketType != null &&
                   documentEvent.TicketType != null &&
                   TicketExtendedDocumentTypes.Contains(documentEvent.ExtendedTicketType.Value) &&
                   TicketTransportDocumentTypes.Contains(documentEvent.TicketType.Value);
        }

        /// <summary>
        /// Folder mode does no event bookkeeping. It signs whatever GetSigningTickets returns and
        /// does not look at the boolean returned by CreateSignedTicketReply.
        /// </summary>
        internal void TicketProcessingByFolders(CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            var tickets = GetSigningTickets(cancellationToken).ToList();
            // This is a lazy query; it is enumerated only when the log line joins it.
            var ticketsId = tickets.Select(x => x.Id);

            Logger.Write($"Количество квитанций на обработку по папкам: {tickets.Count}.");

            if (tickets.Any())
            {
                Logger.Write($"Идентификаторы квитанций на обработку: {string.Join(",", ticketsId)}.");
                Logger.Write("Обработка квитанций по папкам.");

                // ForAll runs the delegate on several threads at once, so CreateSignedTicketReply
                // is called concurrently on the shared _clientWrapper, in no fixed order.
                tickets.AsParallel().ForAll(ticket =>
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    Logger.Write($"Требуется подпись квитанции [{ticket.Id}] для документа [{ticket.DocumentId}].");
                    _clientWrapper.CreateSignedTicketReply(ticket);
                });

                Logger.Write("Обработка квитанций по папкам завершена.");
            }
        }
        
        /// <summary>
        /// Builds the folder-mode worklist. Tickets without a DocumentId are logged and dropped. A
        /// ticket with a document is kept only when GetDocument's first value is false, a document
        /// came back, the base filter passes without delay, and the correction filter passes.
        /// </summary>
        internal IEnumerable<Ticket> GetSigningTickets(CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            var tickets = _clientWrapper.GetTicketsList();
            // The unordered PLINQ Where keeps only tickets with a DocumentId, and the resulting
            // list may not follow the source order.
            var ticketsWithDocumentId = tickets.AsParallel().Where(x => x.DocumentId != null).ToList();

            var result = new List<Ticket>();

            // Except compares tickets with Ticket's own equality and yields distinct elements,
            // leaving the tickets whose DocumentId is null.
            var ticketsWithoutDocumentId = tickets.Except(ticketsWithDocumentId).ToList();

            if (ticketsWithoutDocumentId.Any())
            {
                // string.Join formats each ticket through its ToString.
                Logger.Write($"Невозможно обработать квитанции: {string.Join(", ", ticketsWithoutDocumentId)}. Отсутствуют идентификаторы документов.");
            }
            
            foreach (var ticket in ticketsWithDocumentId)
            {
                cancellationToken.ThrowIfCancellationRequested();
                var (result1, document) = _clientWrapper.GetDocument(ticket.DocumentId.Value);
                if (!result1 && document != null)
                {
                    var (checkPassed, delayed) = _baseFilterHandler.CheckTicket(_settings.Filters, _settings.DaysBefore, document, ticket.Id, _clientWrapper, cancellationToken);
                    if (delayed)
                    {
                        // Delayed tickets are skipped without any record; they are reconsidered on
                        // a later call if GetTicketsList still returns them.
                        continue;
                    }
                    if (checkPassed && _correctionDocumentsFilterHandler.CheckCorrectionDocuments(_settings.Filters.CorrectionDocumentTypeFilter, document, _clientWrapper, ticket.Id))
                    {
                        result.Add(ticket);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Subscription mode reads the new events and keeps only those whose type is in
        /// _documentEventTypes, then handles them one by one. New events of other types are left
        /// untouched by this path.
        /// </summary>
        private void TicketsProcessingBySubscription(CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            //Получение необработанных событий от базы
            var events = _database.GetNewEvents().Where(
                x => _documentEventTypes.Contains(x.EventType)).ToList();

            var eventIds = events.Select(x => x.Id);

            Logger.Write($"Количество событий для обработки квитанций по подписке: {events.Count}.");

            if (events.Any())
            {
                Logger.Write($"Идентификаторы событий для обработки квитанций: {string.Join(",", eventIds)}.");
                Logger.Write("Обработка квитанций по подписке.");

                //Маркирование событий как обработанных в случае если их тип не проходит через фильтр
                foreach (var documentEvent in events)
                {
                    TicketProcessingBySubscription(documentEvent, cancellationToken);
                }

                Logger.Write("Обработка квитанций по подписке завершена.");
            }
        }

        /// <summary>
        /// Marks every new event processed whatever its type. Cancellation is checked before each
        /// one, so a cancel leaves the remaining events pending.
        /// </summary>
        private void SetEventsProcessed(CancellationToken cancellationToken)
        {
            var events = _database.GetNewEvents();

            foreach (var documentEvent in events)
            {
                cancellationToken.ThrowIfCancellationRequested();
                SetEventProcessed(documentEvent.Id, documentEvent.EventType, _subscriptionEventManager);
            }
        }
        
        /// <summary>
        /// The records are tagged with AutoSignerTicketsUserModule rather than this class, and are
        /// scoped to the account by the connector login.
        /// </summary>
        private void SetEventProcessed(long id, DocumentEventType eventType, ISubscriptionEventManager manager)
		{
			manager.SetEventProcessed(id, eventType, typeof(AutoSignerTicketsUserModule), _clientWrapper.AccountConfigurations.ConnectorLogin, _database);
		}
    }
}
