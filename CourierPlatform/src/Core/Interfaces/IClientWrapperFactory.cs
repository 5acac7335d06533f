using Connector.Common;

using Connector.Common.Settings;

namespace CourierPlatform.Core.Interfaces
{
    /// <summary>
    /// Builds the client wrapper for one account.
    /// </summary>
    public interface IClientWrapperFactory
    {
        /// <summary>
        /// метод создает клиент обертки
        /// </summary>
        IClientWrapper GetClientWrapper(Account account);
    }
}
