/*
 * Signer authority options with Russian DescriptionAttribute labels, which BindEnumToCombobox
 * would show because GetDescription has no entry for this type. Numbering starts at 1, so the
 * default value 0 names no member.
 */
#region Usings

using System.ComponentModel;

#endregion

namespace Connector.Modules.Evnolin.UI.Settings
{
    public enum SignerStatus
    {
        [Description("Работник организации покупателя")]
        GoodsDealer = 1,

        [Description("Работник организации – составителя информации покупателя")]
        SellerInformation = 2,

        [Description("Работник иной уполномоченной организации")]
        AuthorizedEntity = 3,

        [Description("Уполномоченное физическое лицо (в том числе индивидуальный предприниматель)")]
        AuthorizedIndividual = 4,

        [Description("Работник организации - покупателя")]
        GoodsBuyer = 5,

        [Description("Работник организации – составителя файла обмена информации покупателя, если составитель файла обмена информации покупателя не является покупателем")]
        BuyerInformationFile = 6,
    }
}
