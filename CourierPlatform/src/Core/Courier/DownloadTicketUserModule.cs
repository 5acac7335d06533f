/*
 * A ticket download module for one account. Init stores the client wrapper and the account, sets
 * the database table prefix and builds the DownloadTicketSubscription that Process uses. When
 * ticket downloads are enabled and all three ticket masks are valid, Process hands the work to
 * that subscription. When downloads are disabled, it marks the pending events processed without
 * downloading anything.
 */
namespace CourierPlatform.Core.Courier
{
    using global::CourierPlatform.Core.Interfaces;
    using Connector.Common;
    using Connector.Common.Settings;
    using Syletro.Eds.Core;
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Windows.Forms;

    public class DownloadTicketUserModule : IDownloadTicket
    {
        private readonly IBaseFilterHandler _baseFilterHandler;
        private readonly ISubscriptionEventManager _subscriptionEventManager;
        private readonly ISqliteDatabase _database;
        private Account _account;
        private IClientWrapper _clientWrapper;
        private DownloadTicketSubscription _downloadTicketSubscription;
        /// <summary>
        /// Passed to the subscription in Init, so only these four event types lead to ticket
        /// downloads.
        /// </summary>
        public List<DocumentEventType> EventTypes { get; } = new List<DocumentEventType>()
        {
            DocumentEventType.TicketsRoaming,
            DocumentEventType.GetTicketSign,
            DocumentEventType.TransportTicketReceived,
            DocumentEventType.TechnologicalTicketReceived
        };

        public DownloadTicketUserModule(ISubscriptionEventManager subscriptionEventManager, ISqliteDatabase database, IBaseFilterHandler baseFilterHandler)
        {
            _subscriptionEventManager = subscriptionEventManager;
            _database = database;
            _baseFilterHandler = baseFilterHandler;
        }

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
                return "Модуль загрузки квитанций";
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
        /// Disposes the injected database, so that instance must not be used after this module is
        /// disposed.
        /// </summary>
        public void Dispose()
        {
            _database.Dispose();
        }

        public void EventProcessed()
        {
        }

        /// <summary>
        /// Must run before Process, because Process reads _account, _clientWrapper and
        /// _downloadTicketSubscription, which are set only here.
        /// </summary>
        public void Init(IClientWrapper clientWrapper)
        {
            _clientWrapper = clientWrapper;
            _account = clientWrapper.AccountConfigurations;
            _database.SetTableNamePrefix(_account.ConnectorLogin);
            _downloadTicketSubscription = new DownloadTicketSubscription(clientWrapper, clientWrapper.ComClient, _database, _account.Download, EventTypes, _subscriptionEventManager, _baseFilterHandler);
        }

        /// <summary>
        /// All exceptions are caught: cancellation is logged as a normal stop and any other error
        /// is logged as a failure. If a mask is invalid, nothing runs and the events stay as they
        /// are.
        /// </summary>
        public void Process(CancellationToken cancellationToken)
        {
            try
            {
                if (_account.Download.Enabled && _account.Download.Ticket.Enabled)
                {
                    string errorMessage;
                    // The && short-circuits, so checking stops at the first invalid mask.
                    // errorMessage then holds that mask's message, and only that check has logged.
                    if (DownloadFileMasks.CheckRequiredMaskElements(_account.Download.Ticket.Mask, "маска квитанции", out errorMessage)
                        && DownloadFileMasks.CheckRequiredTransportTicketMaskElement(_clientWrapper.AccountConfigurations.Download.Ticket.TransportTicketMask, "маска транспортной квитанции", out errorMessage)
                        && DownloadFileMasks.CheckRequiredTechnologicalTicketMaskElement(_clientWrapper.AccountConfigurations.Download.Ticket.TechnologicalTicketMask, "маска технологической квитанции", out errorMessage))
                    {
                        _downloadTicketSubscription.Process(cancellationToken);
                    }
                }
                else
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    // Marks every event from GetNewEvents processed without filtering by
                    // EventTypes, so pending events do not wait while ticket downloads are
                    // disabled.
                    foreach (var documentEvent in _database.GetNewEvents())
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        _subscriptionEventManager.SetEventProcessed(documentEvent.Id, documentEvent.EventType, typeof(DownloadTicketUserModule), _clientWrapper.AccountConfigurations.ConnectorLogin, _database);
                    }
                }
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
    }
}
