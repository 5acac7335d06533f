/*
 * Declares a factory contract that supplies routers for EDI license accounts on a given exchange
 * platform, either several at once or one at a time.
 */
namespace Connector.Common
{
    using System.Collections.Generic;

    using Connector.Common.Settings;

    /// <summary>
    /// Интерфейс фабрики роутеров
    /// </summary>
    public interface IRouterFactory
    {
        /// <summary>
        /// Возвращает роутеры
        /// </summary>
        IEnumerable<IRouter> Get(IEnumerable<ILicenseEDIAccount> licenseEDIAccounts, ExchangePlatform exchangePlatform);

        /// <summary>
        /// Single-account form of the sequence overload above: returns one router for the given
        /// account and platform.
        /// </summary>
        IRouter Get(ILicenseEDIAccount licenseEDIAccount, ExchangePlatform exchangePlatform);
    }
}
