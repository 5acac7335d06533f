/*
 * Downloads tickets for the new events in the account database whose type is in the list it is
 * given, and marks each handled event processed. For a signing-ticket event, it downloads the
 * ticket only if the account login is on the document route, the ticket needs a reply and the
 * ticket passes the filters. For other events, it downloads transport or technological tickets
 * only when the configured ticket form is XML. A failure on one event is logged and the loop moves
 * on; Process absorbs every exception.
 */
namespace CourierPlatform.Core.Courier
{
    using global::CourierPlatform.Core.Interfaces;
    using Connector.Common;
    using Connector.Common.Core;
    using Connector.Common.Settings;
    using Syletro.Eds.Api;
    using Syletro.Eds.Core;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    public class DownloadTicketSubscription
    {
        private readonly IClientWrapper _clientWrapper;
        private readonly IComClient _comClient;
        private readonly ISqliteDatabase _database;
        private readonly List<DocumentEventType> _documentEventTypes;
        private readonly IBaseFilterHandler _baseFilterHandler;
        private readonly ISubscriptionEventManager _subscriptionEventManager;
        private readonly DownloadSettings _settings;
        /// <summary>
        /// An event counts as a signing ticket only when its extended type is in this set and its
        /// transport type is in the next one.
        /// </summary>
        private static readonly ICollection<ExtendedDocumentType> TicketExtendedDocumentTypes = new HashSet<ExtendedDocumentType>()
        {
            ExtendedDocumentType.Ticket,
            ExtendedDocumentType.TicketRoaming,
            ExtendedDocumentType.IncompleteTicket,
            ExtendedDocumentType.TorgTwelveTicket,
            ExtendedDocumentType.AcceptanceCertificateTicketSign
        };
        private static readonly ICollection<TransportDocumentType> TicketTransportDocumentTypes = new HashSet<TransportDocumentType>()
        {
            TransportDocumentType.TicketAccept,
            TransportDocumentType.TicketDecline,
            TransportDocumentType.TicketDeliveryConfirmation,
            TransportDocumentType.TicketDenyMove,
            TransportDocumentType.TicketForMail2,
            TransportDocumentType.TicketRoaming,
            TransportDocumentType.TicketGeneral,
            TransportDocumentType.TicketTechnological,
            TransportDocumentType.TicketRoamingReceiving
        };

        public DownloadTicketSubscription(IClientWrapper clientWrapper, IComClient comClient, ISqliteDatabase database, DownloadSettings settings, List<DocumentEventType> documentEventTypes, ISubscriptionEventManager subscriptionEventManager, IBaseFilterHandler baseFilterHandler)
        {
            _clientWrapper = clientWrapper;
            _comClient = comClient;
            _database = database;
            _settings = settings;
            _documentEventTypes = documentEventTypes;
            _subscriptionEventManager = subscriptionEventManager;
            _baseFilterHandler = baseFilterHandler;
        }

        public void Process(CancellationToken cancellationToken)
        {
            try
            {
                DownloadTickets(cancellationToken);
            }
            catch (OperationCanceledException)
            {
                Logger.Write("Завершение загрузки квитанций по причине отмены выполнения.");
            }
            catch (Exception ex)
            {
                Logger.Error("Произошла ошибка загрузки квитанций.", ex, true);
            }
        }

        /// <summary>
        /// Both nullable types must have values before the set lookups run, so events with either
        /// value missing go to the non-signing branch.
        /// </summary>
        private static bool IsSignTicket(DocumentEvent documentEvent)
        {
            return documentEvent.ExtendedTicketType.HasValue
                && documentEvent.TicketType.HasValue
                && TicketExtendedDocumentTypes.Contains(documentEvent.ExtendedTicketType.Value)
                && TicketTransportDocumentTypes.Contains(documentEvent.TicketType.Value);
        }

        private void DownloadTickets(CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            // Keeps only the new events whose type is among those this subscription was built
            // with.
            var events = _database.GetNewEvents().Where(x => _documentEventTypes.Contains(x.EventType)).ToList();
            // Evaluated lazily, only when the log line below joins the ids.
            var identifiers = events.Select(x => x.Id);
            Logger.Write($"Количество событий для загрузки квитанций по подписке: {events.Count}.");

            if (events.Any())
            {
                Logger.Write("Идентификаторы событий для загрузки квитанций: " + string.Join(",", identifiers) + ".");
                Logger.Write("Загрузка квитанций по подписке.");

                foreach (var documentEvent in events)
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    try
                    {
                        // Starts as true, so an event is still marked processed when it is
                        // skipped. This covers a login not on the route, no ticket id, a ticket
                        // not ready, a ticket rejected by the filters, a non-XML form, or an event
                        // type with no download step.
                        var result = true;

                        if (IsSignTicket(documentEvent))
                        {
                            var routeStages = _comClient.DocumentRoute(documentEvent.DocumentId);

                            // Route stages with an empty login are ignored, and the login
                            // comparison ignores case.
                            if (routeStages.Any(x => !string.IsNullOrEmpty(x.UserLogin)
                                && x.UserLogin.Equals(_clientWrapper.AccountConfigurations.Login, StringComparison.OrdinalIgnoreCase)))
                            {
                                if (documentEvent.TicketId.HasValue)
                                {
                                    var ticket = _comClient.TicketGet(documentEvent.TicketId.Value);

                                    // CheckTicket runs only for tickets that are ready to sign,
                                    // and only Item1 of its tuple decides the outcome.
                                    if (CheckTicketIsReadyToSign(ticket) && _baseFilterHandler.CheckTicket(_settings.Filters, null, documentEvent.DocumentId, ticket.Id, _clientWrapper, cancellationToken).Item1)
                                    {
                                        // A false result leaves the event unmarked, so it will
                                        // come back from GetNewEvents again.
                                        result = _clientWrapper.DownloadTicket(ticket);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (_clientWrapper.AccountConfigurations.Download.Ticket.Form == DocumentForm.Xml)
                            {
                                if (documentEvent.EventType == DocumentEventType.TransportTicketReceived)
                                {
                                    result = _clientWrapper.DownloadTransportTicket(documentEvent.DocumentId);
                                }
                                else if (documentEvent.EventType == DocumentEventType.TechnologicalTicketReceived)
                                {
                                    result = _clientWrapper.DownloadTechnologicalTicket(documentEvent.DocumentId);
                                }
                            }
                        }

                        if (result)
                        {
                            _subscriptionEventManager.SetEventProcessed(documentEvent.Id, documentEvent.EventType, typeof(DownloadTicketUserModule), _clientWrapper.AccountConfigurations.ConnectorLogin, _database);
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception on one event is logged with its ticket and event ids and
                        // leaves that event unmarked; cancellation is still checked at the start
                        // of the next iteration.
                        Logger.Error($"Ошибка загрузки квитанции [{documentEvent.TicketId}] по событию [{documentEvent.Id}].", ex, true);
                    }
                }

                Logger.Write("Загрузка квитанций по подписке завершена.");
            }
        }

        /// <summary>
        /// A ticket is ready only if it needs a reply and is not an IncompleteTicket.
        /// IncompleteTicket events therefore pass IsSignTicket but are skipped here, and because
        /// result stays true they are still marked processed.
        /// </summary>
        private static bool CheckTicketIsReadyToSign(TicketDetails ticket)
        {
            return ticket.NeedReply && ticket.ExtendedType != ExtendedDocumentType.IncompleteTicket;
        }
    }
}
