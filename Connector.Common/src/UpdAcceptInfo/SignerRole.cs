/*
 * Defines the signer role codes of the accept info; each is written to XML as its numeric code
 * text and carries a Russian Description for display. The first eight names own the codes 0 to 6
 * and 29, and every later name is an alias that shares one of those values, so an alias and its
 * target compare equal and can't be told apart once stored.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Connector.Common.UpdAcceptInfo
{
	/// <summary>
	/// Each member's integer value matches its code, so (int)DealDecorInvoice is 5 and its XmlEnum
	/// text is "5".
	/// </summary>
	[Serializable()]
	public enum SignerRole
	{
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
		/// The codes jump from 6 to 29, so the values 7 to 28 have no name in this enum.
		/// </summary>
		[XmlEnum("29"), Description("Лицо с иными полномочиями")]
		OtherScopes = 29,

		// Names used by the modules for the codes above; XML keeps the codes of the first names.
		[XmlIgnore, Description("Лицо, совершившее сделку, операцию")]
		DealMaker = Deal,
		/// <summary>
		/// Each alias repeats its target's Description, so the text is the same whichever field a
		/// reflection lookup resolves for the value 1.
		/// </summary>
		[XmlIgnore, Description("Лицо, совершившее сделку, операцию")]
		Indefinite = Deal,
		[XmlIgnore, Description("Лицо, совершившее сделку, операцию")]
		Buyer = Deal,
		[XmlIgnore, Description("Лицо, совершившее сделку, операцию")]
		Storekeeper = Deal,
		[XmlIgnore, Description("Лицо, совершившее сделку, операцию")]
		SdelkaDover = Deal,
		[XmlIgnore, Description("Лицо, совершившее сделку, операцию")]
		MemberOrgInvoicer = Deal,
		/// <summary>
		/// The Cyrillic names are aliases as well, so they, Buyer and SdelkaDover all hold 1 and
		/// compare equal to Deal and to each other.
		/// </summary>
		[XmlIgnore, Description("Лицо, совершившее сделку, операцию")]
		Организация__грузоотправитель__руководитель_организации_или_иное_уполномоченное_лицо = Deal,
		[XmlIgnore, Description("Лицо, совершившее сделку, операцию")]
		Организация__получатель__руководитель_организации_или_иное_уполномоченное_лицо = Deal,
		[XmlIgnore, Description("Лицо, совершившее сделку, операцию и ответственное за ее оформление")]
		DealDesigner = DealDecor,
		[XmlIgnore, Description("Лицо, совершившее сделку, операцию и ответственное за ее оформление")]
		Customer = DealDecor,
		[XmlIgnore, Description("Лицо, совершившее сделку, операцию и ответственное за ее оформление")]
		SdelkaDirector = DealDecor,
		[XmlIgnore, Description("Лицо, совершившее сделку, операцию и ответственное за ее оформление")]
		MemberOrgInvoice = DealDecor,
		[XmlIgnore, Description("Лицо, ответственное за оформление свершившегося события")]
		Designer = Decor,
		[XmlIgnore, Description("Лицо, ответственное за оформление свершившегося события")]
		OfficeFarmerCustomer = Decor,
		/// <summary>
		/// CE is an alias of Decor, holds 3 and is written as "3" through Decor.
		/// </summary>
		[XmlIgnore, Description("Лицо, ответственное за оформление свершившегося события")]
		CE = Decor,
		[XmlIgnore, Description("Лицо, ответственное за оформление свершившегося события")]
		ResponsibleForAccounting = Decor,
		[XmlIgnore, Description("Лицо, ответственное за оформление свершившегося события")]
		MemberOrgCollect = Decor,
		[XmlIgnore, Description("Лицо, ответственное за подписание счетов-фактур")]
		SfInvoice = Invoice,
		/// <summary>
		/// Invoice, DealInvoice and DecorInvoice have one alias each, while DealDecorInvoice (5)
		/// and OtherScopes (29) have none.
		/// </summary>
		[XmlIgnore, Description("Лицо, совершившее сделку, операцию и ответственное за подписание счетов-фактур")]
		SellerAqcuiring = DealInvoice,
		[XmlIgnore, Description("Лицо, ответственное за оформление свершившегося события и за подписание счетов-фактур")]
		BuyerInformationFile = DecorInvoice,
	}
}
