/*
 * Root XML shape of the version-10 settings: accounts resolved through the V08 import, plus the
 * exchange period, API address and scheme version number.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using CourierPlatform.Settings.Migration.Versions.V08;

namespace CourierPlatform.Settings.Migration.Versions.V10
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
