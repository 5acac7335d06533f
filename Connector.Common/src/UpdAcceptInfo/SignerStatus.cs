/*
 * Defines the signer status codes 1 to 6; each is written to XML as its numeric code text with a
 * Russian Description, and aliases below share those values. No member has the value 0, so a
 * default or unset SignerStatus has no name.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Connector.Common.UpdAcceptInfo
{
	[Serializable()]
	public enum SignerStatus
	{
		[XmlEnum("1"), Description("Работник организации покупателя")]
		GoodsDealer = 1,

		[XmlEnum("2"), Description("Работник организации – составителя информации покупателя")]
		SellerInformation = 2,

		[XmlEnum("3"), Description("Работник иной уполномоченной организации")]
		AuthorizedEntity = 3,

		[XmlEnum("4"), Description("Уполномоченное физическое лицо (в том числе индивидуальный предприниматель)")]
		AuthorizedIndividual = 4,

		[XmlEnum("5"), Description("Работник организации - покупателя")]
		GoodsBuyer = 5,

		[XmlEnum("6"), Description("Работник организации – составителя файла обмена информации покупателя, если составитель файла обмена информации покупателя не является покупателем")]
		BuyerInformationFile = 6,

		// Names used by the modules for the codes above; XML keeps the codes of the first names.
		[XmlIgnore, Description("Работник организации покупателя")]
		MemberOrgBuyer = GoodsDealer,
		[XmlIgnore, Description("Работник организации – составителя информации покупателя")]
		MemberOrgInvoicer = SellerInformation,
		[XmlIgnore, Description("Работник иной уполномоченной организации")]
		AuthorizedOfAnotherOrganization = AuthorizedEntity,
		/// <summary>
		/// Authorized and AuthorizedOfAnotherOrganization both equal AuthorizedEntity, hold 3 and
		/// are written as "3".
		/// </summary>
		[XmlIgnore, Description("Работник иной уполномоченной организации")]
		Authorized = AuthorizedEntity,
		/// <summary>
		/// InformationContent is a second alias of SellerInformation, so it equals
		/// MemberOrgInvoicer and both hold 2.
		/// </summary>
		[XmlIgnore, Description("Работник организации – составителя информации покупателя")]
		InformationContent = SellerInformation,
	}
}
