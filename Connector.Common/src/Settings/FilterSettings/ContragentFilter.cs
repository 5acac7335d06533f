using System.Collections.Generic;

namespace Connector.Common.Settings.FilterSettings
{
    /// <summary>
    /// Counterparty filter. The rule list is copied so that edits to the clone leave the original
    /// alone.
    /// </summary>
    public class ContragentFilter: IDeepCloneable<ContragentFilter>
    {
        /// <summary>
        /// Использовать фильтр для выгружаемых документов
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Исключать контрагентов, для которых нет правила
        /// </summary>
        public bool ExcludeOther { get; set; } = true;

        /// <summary>
        /// Коллекция фильтров, в которую может входить ИНН, КПП, Наименование контрагента
        /// </summary>
        public List<ContragentRule> ContragentRules { get; set; } = new List<ContragentRule>();

        public ContragentFilter DeepClone()
        {
            var cf = (ContragentFilter)this.MemberwiseClone();

            // A null list stays null, even though the initializer normally keeps it non-null.
            cf.ContragentRules = ContragentRules?.DeepClone();

            return cf;
        }
    }
}
