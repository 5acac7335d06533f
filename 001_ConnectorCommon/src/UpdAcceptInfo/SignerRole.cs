using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Connector.Common.UpdAcceptInfo
{
	/// <summary>
	/// XmlEnum values are the serialized codes, so changing them breaks existing XML; the numeric
	/// values match them.
	/// </summary>
	[Serializable()]
	public enum SignerRole
	{
		/// <summary>
		/// Description text is the human-readable label; edit it freely without affecting
		/// serialization.
		/// </summary>
		[XmlEnum("0"), Description("Лицо, ответственное за подписание счетов-фактур")]
		Invoice = 0,

		[XmlEnum("1"), Description("Лицо, совершившее сделку, операцию")]
		Deal = 1,

		[XmlEnum("2"), Description("Лицо, совершившее сделку, операцию и ответственное за ее оформление")]
		DealDecor = 2,

		[XmlEnum("3"), Description("Лицо, ответственное за оформление свершившегося события")]
		Decor = 3,

		[XmlEnum("4"), Description("Лицо, совершившее сделку, операцию и ответственное за подписание счетов-фактур")]
		DealInvoice = 4,

		[XmlEnum("5"), Description("Лицо, совершившее сделку, операцию и ответственное за ее оформление и за подписание счетов-фактур")]
		DealDecorInvoice = 5,

		[XmlEnum("6"), Description("Лицо, ответственное за оформление свершившегося события и за подписание счетов-фактур")]
		DecorInvoice = 6,

		/// <summary>
		/// Code 29 sits apart from the 0–6 sequence; it is not 7.
		/// </summary>
		[XmlEnum("29"), Description("Лицо с иными полномочиями")]
		OtherScopes = 29,
	}
}
