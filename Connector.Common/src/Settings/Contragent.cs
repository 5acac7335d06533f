/*
 * Counterparty record with INN, KPP, OGRN, Iuedo and name, used in counterparty lists in the
 * settings.
 */
namespace Connector.Common.Settings
{
    /// <summary>
    /// Данные о контрагенте.
    /// </summary>
    public class Contragent
    {
        /// <summary>
        /// All five strings start as empty, so a new or XML-deserialized instance never returns
        /// null unless null is assigned later.
        /// </summary>
        public Contragent()
        {
            Inn = string.Empty;
            Iuedo = string.Empty;
            Name = string.Empty;
            Kpp = string.Empty;
            Ogrn = string.Empty;
        }

        public string Inn { get; set; }

        public string Kpp { get; set; }

        public string Ogrn { get; set; }

        public string Iuedo { get; set; }

        public string Name { get; set; }
    }
}
