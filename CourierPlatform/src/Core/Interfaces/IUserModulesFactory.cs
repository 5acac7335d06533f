/*
 * Declares a factory that returns the loaded user modules for a given account and its client
 * wrapper.
 */
using System.Collections.Generic;

using Connector.Common;

using Connector.Common.Settings;

namespace CourierPlatform.Core.Interfaces
{
    public interface IUserModulesFactory
    {
        /// <summary>
        /// Метод возвращет список загруженных плагинов 
        /// </summary>
        IEnumerable<IUserModule> GetUserModules(Account account, IClientWrapper clientWrapper);
    }
}
