using System;
using System.Collections.Generic;

namespace Connector.Common.Settings
{
    /// <summary>
    /// Настройки ПО ЭДО.
    /// </summary>
    [Serializable]
    public class Courier
    {
        /// <summary>
        /// Default settings: production API address, no accounts, and an exchange period of 10.
        /// </summary>
        internal static Courier Default()
        {
            return new Courier
            {
                ApiUrl = "https://api.edo-prod.example/",
                Accounts = new List<Account>(),
                ExchangePeriod = 10,
            };
        }

        /// <summary>
        ///Список учетных записей ПО ЭДО.
        /// </summary>
        public List<Account> Accounts { get; set; }

        /// <summary>
        ///Периодичность обмена с ФЛ.
        /// </summary>
        public int ExchangePeriod { get; set; }

        /// <summary>
        /// Получить адресс api
        /// </summary>
        public string ApiUrl { get; set; }
    }
}
