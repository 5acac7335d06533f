/*
 * Root XML shape whose Accounts list holds this namespace's Account, the one with the Mchd
 * section; the root element is named CourierSettings.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CourierPlatform.Settings.Migration.Versions.V17
{
	[Serializable]
	[XmlRoot]
	public class CourierSettings : IBaseCourierSettings
	{
		public List<Account> Accounts { get; set; }
		public int ExchangePeriod { get; set; }
		public string ApiUrl { get; set; }
		public int SchemeVersion { get; set; }
	}
}
