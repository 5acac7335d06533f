/*
 * Defines the version-5 settings shape for XML serialization. CourierSettings is the root and
 * holds the Accounts. Each Account bundles login data with signing, download, upload, reject,
 * factoring and mail sections. Types from older versions are reused through the usings, and
 * aliases and qualified names choose which version each member uses.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using CourierPlatform.Settings.Migration.Versions.V01;
using CourierPlatform.Settings.Migration.Versions.V02;
using CourierPlatform.Settings.Migration.Versions.V03;
using TypeCfg = CourierPlatform.Settings.Migration.Versions.V02.TypeCfg;

namespace CourierPlatform.Settings.Migration.Versions.V05
{
    /// <summary>
    /// Учетная запись
    /// </summary>
    [Serializable]
    public class Account
    {
        public string ConnectorLogin { get; set; }
        /// <summary>
        /// Qualified as V03, so the download section keeps the version-3 shape whatever other
        /// namespaces are imported.
        /// </summary>
        public V03.DownloadSettings Download { get; set; }
        public CourierSign Sign { get; set; }
        public CourierUpload Upload { get; set; }
        public CourierFactoring Factoring { get; set; }
        public CourierReject Reject { get; set; }
        public MailCredentials MailSettings { get; set; }
        public string Inn { get; set; }
        public string Kpp { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// This is a public field, not a property; XmlSerializer also writes public fields, so it
        /// still appears in the XML.
        /// </summary>
        public string Login;
        public string IdEdo { get; set; }
    }

    public class CertFilters
    {
        public TypeCfg Type { get; set; }
        public CorrectionDocumentTypeCfg CorrectionDocumentType { get; set; }
        /// <summary>
        /// Qualified as V01, so the contragent filter keeps the version-1 shape even though later
        /// versions declare their own ContragentCfg.
        /// </summary>
        public V01.ContragentCfg Contragent { get; set; }
        public FolderCfg Folder { get; set; }
        public bool FutureDocSing { get; set; }
        public bool ParentFirst { get; set; }
        public bool AutoInputDataOfSigner { get; set; }
    }

    public class CorrectionDocumentTypeCfg
    {
        public bool Enabled { get; set; }

        /// <summary>
        /// Each code is written as a DocumentTypeCode element inside the Corrected element, and
        /// Original below uses the same item name.
        /// </summary>
        [XmlArrayItem("DocumentTypeCode")]
        public List<string> Corrected { get; set; }

        [XmlArrayItem("DocumentTypeCode")]
        public List<string> Original { get; set; }
    }

    public class CourierSign
    {
        public Cert Cert { get; set; }
        public bool Enabled { get; set; }
        public CertFilters Filters { get; set; }
        public bool Input { get; set; }
        public bool Output { get; set; }
    }

    [Serializable]
    [XmlRoot]
    public class CourierSettings : IBaseCourierSettings
    {
        public List<Account> Accounts { get; set; }
        public int ExchangePeriod { get; set; }

        public string ApiUrl { get; set; }

        /// <summary>
        /// Номер версии настроек, можно не проверять при получении настроек
        /// </summary>
        public int SchemeVersion { get; set; }
    }
}
