/*
 * Root and Account classes for the eighth schema; every section type comes from V01 or V06. Both
 * imports declare CourierSign and CourierUpload, so Account qualifies them to avoid an ambiguous
 * reference. Signing keeps V06's shape, while Upload uses V01's, whose Struct lacks the extra V06
 * flags. The aliases pin DownloadSettings to V06 and CourierFactoring to V01.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using CourierPlatform.Settings.Migration.Versions.V01;
using CourierPlatform.Settings.Migration.Versions.V06;
using DownloadSettings = CourierPlatform.Settings.Migration.Versions.V06.DownloadSettings;
using CourierFactoring = CourierPlatform.Settings.Migration.Versions.V01.CourierFactoring;

namespace CourierPlatform.Settings.Migration.Versions.V08
{
    [XmlRoot]
    [Serializable]
    public class CourierSettings : IBaseCourierSettings
    {
        public List<Account> Accounts { get; set; }
        public int ExchangePeriod { get; set; }
        public string ApiUrl { get; set; }
        public int SchemeVersion { get; set; }
    }
    
    [Serializable]
    public class Account
    {
        public string Login;
        /// <summary>
        /// A separate string element next to Login; a document from an earlier schema leaves it
        /// null.
        /// </summary>
        public string ConnectorLogin { get; set; }
        public DownloadSettings Download { get; set; }
        public V06.CourierSign Sign { get; set; }
        public V01.CourierUpload Upload { get; set; }
        public CourierFactoring Factoring { get; set; }
        public CourierReject Reject { get; set; }
        public MailCredentials MailSettings { get; set; }
        public string Inn { get; set; }
        public string Kpp { get; set; }
        public string Password { get; set; }
        public string IdEdo { get; set; }
        public string ApiKey { get; set; }
        public string Folder { get; set; }
    }
}
