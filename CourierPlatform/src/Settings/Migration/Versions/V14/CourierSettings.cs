/*
 * Root XML shape holding this namespace's Account list plus the exchange period, API URL and
 * scheme number, under the root element CourierSettings.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CourierPlatform.Settings.Migration.Versions.V14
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
