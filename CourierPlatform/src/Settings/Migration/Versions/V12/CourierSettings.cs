/*
 * Root XML shape whose Accounts list holds this namespace's Account; the unnamed XmlRoot names the
 * root element CourierSettings.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CourierPlatform.Settings.Migration.Versions.V12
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
