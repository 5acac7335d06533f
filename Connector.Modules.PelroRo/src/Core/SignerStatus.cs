/*
 * Signer status codes serialized as their digits; AcceptXml.PersonType is cast to this type and
 * checked against the allowed sets for each title kind.
 */
using System.Xml.Serialization;

namespace Connector.Modules.PelroRo.Core
{
	public enum SignerStatus : int
	{
		[XmlEnum("1")]
		GoodsDealer = 1,

		[XmlEnum("2")]
		SellerInformation = 2,

		[XmlEnum("3")]
		AuthorizedEntity = 3,

		[XmlEnum("4")]
		AuthorizedIndividual = 4,

		[XmlEnum("5")]
		GoodsBuyer = 5,

		[XmlEnum("6")]
		BuyerInformationFile = 6
	}
}
