/*
 * Declares the courier settings contract: accounts, exchange period and API address, plus loading,
 * saving, deep cloning and copying values in from another settings instance.
 */
using System.Collections.Generic;

using Connector.Common;
using Connector.Common.Settings;

namespace CourierPlatform.Settings
{
    public interface ICourierSettings : IBaseCourierSettings, IDeepCloneable<ICourierSettings>
    {
        /// <summary>
        /// Учетные записи
        /// </summary>
        List<Account> Accounts { get; set; }

        /// <summary>
        /// Период обмена
        /// </summary>
        int ExchangePeriod { get; set; }

        /// <summary>
        /// Адрес API
        /// </summary>
        string ApiUrl { get; set; }

        void Load();

        void Save();

        void CloneFrom(ICourierSettings settings);
    }
}
