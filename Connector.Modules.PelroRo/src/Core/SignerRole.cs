/*
 * Signer scope codes serialized as their digits; CreateAcceptInfo uses Deal (1) or Decor (3) as
 * the authority scope.
 */
using System.Xml.Serialization;

namespace Connector.Modules.PelroRo.Core
{
	public enum SignerRole : int
	{
		[XmlEnum("0")]
		Invoice = 0,

		[XmlEnum("1")]
		Deal = 1,

		[XmlEnum("2")]
		DealDecor = 2,

		[XmlEnum("3")]
		Decor = 3,

		[XmlEnum("4")]
		DealInvoice = 4,

		[XmlEnum("5")]
		DealDecorInvoice = 5,

		[XmlEnum("6")]
		DecorInvoice = 6
	}
}
