/*
 * Exposes AutoSignerTickets through the IAutosignerTickets module interface. Init scopes the
 * database tables to the account's connector login and builds the signer with the account's sign
 * settings and this module's event types. Process delegates to that signer and throws
 * InvalidOperationException if Init has not been called. Dispose disposes the database shared with
 * the signer.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Connector.Common;
using CourierPlatform.Core.Interfaces;
using Syletro.Eds.Core;

namespace CourierPlatform.Core.Courier
{
    public class AutoSignerTicketsUserModule : IAutosignerTickets
    {
	    private readonly IBaseFilterHandler _baseFilterHandler;
        private readonly ICorrectionDocumentsFilterHandler _correctionDocumentsFilterHandler;
        private readonly ISubscriptionEventManager _subscriptionEventManager;
        private readonly ISqliteDatabase _database;

	    /// <summary>
	    /// This list instance is passed to the signer as its subscription event filter, so any
	    /// change made to it after Init also changes what the signer picks up.
	    /// </summary>
	    public List<DocumentEventType> EventTypes { get; } = new List<DocumentEventType>
	    {
		    DocumentEventType.NewTicket,
		    DocumentEventType.ToRevoke,
	    };


	    public AutoSignerTicketsUserModule(
            ISubscriptionEventManager subscriptionEventManager,
            ISqliteDatabase database,
            IBaseFilterHandler baseFilterHandler,
            ICorrectionDocumentsFilterHandler correctionDocumentsFilterHandler)
        {
	        _subscriptionEventManager = subscriptionEventManager;
	        _database = database;
	        _baseFilterHandler = baseFilterHandler;
            _correctionDocumentsFilterHandler = correctionDocumentsFilterHandler;
        }
		
	    public bool HasOwnSettings => false;
	    public string Name => "Модуль обработки квитанций";
	    /// <summary>
	    /// The module has no settings UI, which matches HasOwnSettings being false.
	    /// </summary>
	    public System.Windows.Forms.UserControl UserControl => null;
	    public bool UseSubscription => true;

	    private AutoSignerTickets _autoSigner;
	    
        /// <summary>
        /// Disposes the database given to the constructor; the signer created in Init uses the same
        /// instance.
        /// </summary>
        public void Dispose()
        {
	        _database.Dispose();
        }

        public void EventProcessed(){}

        /// <summary>
        /// Init must run before Process. Calling it again resets the table prefix and replaces the
        /// signer.
        /// </summary>
        public void Init(IClientWrapper clientWrapper)
        {
            var userSettings = clientWrapper.AccountConfigurations;
            _database.SetTableNamePrefix(userSettings.ConnectorLogin);

            _autoSigner = new AutoSignerTickets
            (
                clientWrapper,
                clientWrapper.ComClient,
                _database,
                userSettings.Sign,
                EventTypes,
                _subscriptionEventManager,
                _baseFilterHandler,
                _correctionDocumentsFilterHandler
            );
        }

        public void Process(CancellationToken cancellationToken)
        {
            if (_autoSigner == null)
            {
                throw new InvalidOperationException("Не вызван метод Init");
            }

            _autoSigner.Process(cancellationToken);
        }
    }
}
