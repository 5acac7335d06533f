/*
 * Holds the module's fixed values: company name, authority text, date format and signer status. It
 * also holds the input settings: whether processing is enabled, and the products, services, status
 * and Aperak folders.
 */
namespace Connector.Modules.PrineTo.UI
{
    public class PrineToSettings
    {
        public const string CompanyName = "Компания-Пример";
        public const string Authority = "Должностные обязанности";
        public const string FormatDate = "dd.MM.yyyy";
        public const int SignerStatusGoodsBuyer = 5;

        #region Input

        public bool EnableProcess { get; set; }

        public string ProductsFolder { get; set; }

        public string ServicesFolder { get; set; }

        public string StatusFolder { get; set; }

        public string AperakFolder { get; set; }

        #endregion
    }
}
