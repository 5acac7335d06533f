/*
 * Root XML shape holding this namespace's Account list, the exchange period, the API URL and the
 * scheme number, under a root element named CourierSettings.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CourierPlatform.Settings.Migration.Versions.V16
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
