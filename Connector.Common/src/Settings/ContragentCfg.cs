using System.Collections.Generic;

namespace Connector.Common.Settings
{
    /// <summary>
    /// Фильтр по контрагентам.
    /// </summary>
    public class ContragentCfg
    {
        /// <summary>
        /// Включение
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Список контрагентов.
        /// </summary>
        public List<Contragent> Contragents { get; set; } = new List<Contragent>();
    }
}
