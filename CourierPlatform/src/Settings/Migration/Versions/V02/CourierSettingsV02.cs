/*
 * Second schema of the settings data classes for XmlSerializer. It redeclares the root, Account,
 * the download section and the signing section with its certificate, filters and TypeCfg, and
 * takes every other type from V01 through the using directive. C# resolves a name to a type in the
 * current namespace before an imported one. So Account.Download is the V02 CourierDownload, while
 * Upload, Factoring, Reject and MailSettings are V01 types, and CertFilters still uses the V01
 * ContragentCfg and FolderCfg.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using CourierPlatform.Settings.Migration.Versions.V01;

namespace CourierPlatform.Settings.Migration.Versions.V02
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
        /// <summary>
        /// Login is a public field here rather than a property; XmlSerializer handles public fields
        /// too, so it is still read and written as a Login element.
        /// </summary>
        public string Login;
        public CourierDownload Download { get; set; }
        public bool UseSubscription { get; set; }
        public CourierSign Sign { get; set; }
        public CourierUpload Upload { get; set; }
        public CourierFactoring Factoring { get; set; }
        public CourierReject Reject { get; set; }
        public MailCredentials MailSettings { get; set; }
        public string Inn { get; set; }
        public string Kpp { get; set; }
        public string Password { get; set; }
        public string Path { get; set; }
        public string IdEdo { get; set; }
    }

    [XmlType("Download.Settings")]
    public class CourierDownload
    {
        public string DocumentForm { get; set; }
        public bool IsPdf { get; set; }
        public bool IsProtocol { get; set; }
        public bool IsSign { get; set; }
        public bool Enabled { get; set; }
        public string ExternPathMask { get; set; }
        public string FileNameMask { get; set; }
        public string Path { get; set; }
        public bool IsLoadTickets { get; set; }
        public string TicketForm { get; set; }
        public string TicketsPath { get; set; }
        public CourierStatusesByFolders StatusesByFolders { get; set; }
        /// <summary>
        /// The Use flags are stored apart from their lists; the lists have no initializer and are
        /// null when their elements are absent, even if the matching flag is true.
        /// </summary>
        public bool UseDownloadDocumentFilter { get; set; }
        public bool UseDownloadDocumentPriority { get; set; }
        public List<string> DownloadDocumentFilter { get; set; }
        public List<string> DownloadDocumentPriority { get; set; }
        public bool IsDocflowCompleted { get; set; }
        public bool UseDownloadContragentsFilter { get; set; }
        public List<Contragent> Contragents { get; set; }
        public string TicketNameMask { get; set; }
        public DateTime StartDateFrom { get; set; }
        public DateTime StartDateTo { get; set; }
        public string DownLoadPath { get; set; }
    }

    [Serializable]
    public class CourierSign
    {
        /// <summary>
        /// Cert resolves to the V02 Cert class, not V01 CourierCert; the property name keeps the
        /// element named Cert.
        /// </summary>
        public Cert Cert { get; set; }
        public bool Enabled { get; set; }
        public CertFilters Filters { get; set; }
        /// <summary>
        /// Without the initializers V01 gave these, a document lacking Input or Output now reads
        /// back as false.
        /// </summary>
        public bool Input { get; set; }
        public bool Output { get; set; }
    }

    public class Cert
    {
        [XmlIgnore]
        public System.Security.Cryptography.X509Certificates.X509Certificate2 Certificate { get; set; }

        /// <summary>
        /// Должность субъекта
        /// </summary>
        public string Dolgnost { get; set; }
        /// <summary>
        /// Фамилия, имя и отчество
        /// </summary>
        public string Fio { get; set; }
        /// <summary>
        /// Фамилия
        /// </summary>
        public string FamilyName { get; set; }
        /// <summary>
        /// Имя
        /// </summary>
        public string FirstName { get; set; }
        /// <summary>
        /// ИНН субъекта
        /// </summary>
        public string Inn { get; set; }
        /// <summary>
        /// Общее имя (CommonName)
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Организация
        /// </summary>
        public string Orgname { get; set; }
        /// <summary>
        /// Отчество
        /// </summary>
        public string SecondName { get; set; }
        /// <summary>
        /// Отпечаток 
        /// </summary>
        public string Thumbprint { get; set; }

        /// <summary>
        /// Public now, so XmlSerializer writes and reads it, unlike the internal property on V01
        /// CourierCert.
        /// </summary>
        public bool HasPrivateKey { get; set; }
    }

    public class CertFilters
    {
        public bool AutoInputDataOfSigner { get; set; }
        public ContragentCfg Contragent { get; set; }
        public FolderCfg Folder { get; set; }
        public bool FutureDocSing { get; set; }
        public bool ParentFirst { get; set; }
        public bool Postponement { get; set; }
        /// <summary>
        /// The initializer makes a missing Timeout element read back as 1 rather than 0; nothing
        /// here states its unit.
        /// </summary>
        public int Timeout { get; set; } = 1;
        public TypeCfg Type { get; set; }
    }

    /// <summary>
    /// Holds an Enabled switch and a list of codes instead of V01's per-type bool flags; items keep
    /// the DocumentTypeCode name inside a DocumentType element, and without an initializer the list
    /// is null when absent.
    /// </summary>
    public class TypeCfg
    {
        public bool Enabled { get; set; }
        [XmlArrayItem("DocumentTypeCode")]
        public List<string> DocumentType { get; set; }
    }
}
