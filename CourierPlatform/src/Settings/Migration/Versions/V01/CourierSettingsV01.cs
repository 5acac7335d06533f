/*
 * Plain data classes that XmlSerializer maps to and from a settings document. A CourierSettings
 * root holds the exchange period, the API address, a scheme number and a list of accounts. Each
 * Account hangs its download, signing, upload, factoring, reject and mail sections off child
 * objects. No class has logic of its own: the XML attributes, property initializers and member
 * visibility decide element names, defaults for absent elements and what stays out of the file.
 * The V02, V03, V06, V08 and V11 namespaces import this one, so they reuse these types wherever
 * they declare no class of the same name.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;

namespace CourierPlatform.Settings.Migration.Versions.V01
{
    /// <summary>
    /// [XmlRoot] without a name keeps the class name, so the root element is CourierSettings, which
    /// is also the root element of the same-named classes in V02, V03, V06 and V08.
    /// </summary>
    [XmlRoot]
    [Serializable]
    public class CourierSettings : IBaseCourierSettings
    {
        public List<Account> Accounts { get; set; }
        public int ExchangePeriod { get; set; }
        public string ApiUrl { get; set; }
        /// <summary>
        /// An ordinary int element: nothing in this class checks or sets it, and a document without
        /// it deserializes with 0.
        /// </summary>
        public int SchemeVersion { get; set; }
    }

    /// <summary>
    /// [Serializable] matters to runtime serialization only; XmlSerializer just needs a public
    /// parameterless constructor, which each class here gets by default because none declares a
    /// constructor.
    /// </summary>
    [Serializable]
    public class Account
    {
        public CourierDownload Download { get; set; }
        public string Login { get; set; }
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

    /// <summary>
    /// [XmlType] renames the type to Download.Settings for the serializer; the element under
    /// Account is still named after the Download property, and the type name appears only where the
    /// type is itself the root or is named in xsi:type.
    /// </summary>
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
        public string TicketsPath { get; set; }
        public CourierStatusesByFolders StatusesByFolders { get; set; }
        public bool IsDocflowCompleted { get; set; }
        public List<Contragent> Contragents { get; set; }
        public string TicketNameMask { get; set; }
        /// <summary>
        /// DateTime is a value type, so a document missing StartDateFrom or StartDateTo leaves
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime StartDateFrom { get; set; }
        public DateTime StartDateTo { get; set; }
        public int PeriodDays { get; set; }
        public string DownLoadPath { get; set; }
    }

    [Serializable]
    public class CourierSign
    {
        /// <summary>
        /// Initializers run in the constructor before the serializer fills members, so a Sign
        /// element without Input or Output reads back as true for them, not false.
        /// </summary>
        public bool Input { get; set; } = true;
        public bool Output { get; set; } = true;
        public CourierCert Cert { get; set; }
        public bool Enabled { get; set; }
        public CourierCertFilters Filters { get; set; }
    }

    public class CourierCert
    {
        /// <summary>
        /// [XmlIgnore] keeps the certificate object out of the file; only the descriptive strings
        /// and Thumbprint are stored, so Certificate is null after loading until code assigns it.
        /// </summary>
        [XmlIgnore]
        public X509Certificate2 Certificate { get; set; }

        public String Dolgnost { get; set; }
        public String Fio { get; set; }
        public String FamilyName { get; set; }
        public String FirstName { get; set; }
        public String Inn { get; set; }
        public String Name { get; set; }
        public String Orgname { get; set; }
        public String SecondName { get; set; }
        public String Thumbprint { get; set; }

        /// <summary>
        /// XmlSerializer handles only public members, so this internal property is neither written
        /// nor read back and stays false after loading.
        /// </summary>
        internal bool HasPrivateKey { get; set; }
    }

    [Serializable]
    public class CourierCertFilters
    {
        public ContragentCfg Contragent { get; set; }
        public FolderCfg Folder { get; set; }
        public TypeCfg Type { get; set; }
        public bool FutureDocSing { get; set; }
        public bool SynchronizationRequisites { get; set; }
        public bool AutoInputDataOfSigner { get; set; }
        public bool ParentFirst { get; set; }
    }

    public class ContragentCfg
    {
        public bool Enabled { get; set; }
        public List<Contragent> Contragents { get; set; }
    }

    [Serializable]
    public class TypeCfg
    {
        public bool Invoice { get; set; }
        public bool CorrectionInvoice { get; set; }
        public bool Torg12 { get; set; }
        public bool UPD { get; set; }
        public bool UKD { get; set; }
        public bool UPD_SF { get; set; }
        public bool UPD_Dop { get; set; }
        public bool UPD_SfDop { get; set; }
        public bool UKD_Sf { get; set; }
        public bool UKD_Dis { get; set; }
        public bool UKD_SfDis { get; set; }
        public bool UpdInvoice { get; set; }
        public bool UpdInfo { get; set; }
        public bool UpdInvoiceInfo { get; set; }
        public bool UcdInvoice { get; set; }
        public bool UcdDic { get; set; }
        public bool UcdInvoiceDic { get; set; }

        /// <summary>
        /// [XmlArrayItem] names each entry DocumentTypeCode: two codes are written as a
        /// DocumentTypeFilter element holding two DocumentTypeCode elements. Because of the
        /// initializer, the list is empty rather than null when the element is absent, and the
        /// serializer adds read entries into it.
        /// </summary>
        [XmlArrayItem("DocumentTypeCode")]
        public List<string> DocumentTypeFilter { get; set; } = new List<string>();
    }

    public class Contragent
    {
        public string Inn { get; set; }
        public string Kpp { get; set; }
        public string Ogrn { get; set; }
        public string Iuedo { get; set; }
        public string Name { get; set; }
    }

    public class FolderCfg
    {
        public bool Draft { get; set; }
        public bool OnProcess { get; set; }
        public bool Tickets { get; set; }
        public string TicketsSubscriptionToken { get; set; }
        public bool DocumentsSubscription { get; set; }
        public bool TicketsSubscription { get; set; }
    }

    [Serializable]
    public class CourierFactoring
    {
        public bool Enable { get; set; }
        public bool EnableUseTextFormat { get; set; }
        public string Folder { get; set; }
    }

    public class CourierReject
    {
        public bool Enabled { get; set; }
        public string Path { get; set; }
    }

    public class MailCredentials
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string Host { get; set; }
        public long Port { get; set; }
        public bool EnableSsl { get; set; }
        public bool UseAd { get; set; }
        /// <summary>
        /// These lists have no initializer, so they remain null when their element is missing from
        /// the document; callers that enumerate them need a null check.
        /// </summary>
        public List<string> NotifyRecepients { get; set; }
        public List<string> NoticesErrorsRecipients { get; set; }
    }

    /// <summary>
    /// Groups the upload sources; each nested section has its own Enabled flag, stored separately
    /// from the outer Enabled.
    /// </summary>
    public class CourierUpload
    {
        public bool Enabled { get; set; }
        public bool StatusMonitoring { get; set; }
        public bool FutureDocSing { get; set; }
        public bool ExtAtributeEnable { get; set; }
        public bool BindDocuments { get; set; }
        public UploadCorrectStructDocument UploadCorrectStructDocument { get; set; }
        public UploadStructDocument Struct { get; set; }
        public DocExchangeCfg NotStructByXmlCard { get; set; }
        public NotStructByNameCfg NotStructByName { get; set; }
        public UploadByZipArchive ByZipArchive { get; set; }
        public UploadByDbf ByDbf { get; set; }
        public UploadTicket UploadTicket { get; set; }
        /// <summary>
        /// WithSignature reuses DocExchangeCfg, which itself has a bool WithSignature, so this
        /// element contains its own WithSignature child alongside Enabled and Path.
        /// </summary>
        public DocExchangeCfg WithSignature { get; set; }
    }

    public class UploadCorrectStructDocument
    {
        public bool OperatorEDO { get; set; }
        public bool IuedoSenderReceiver { get; set; }
        public bool IdFile { get; set; }
        public bool FileName { get; set; }
        public bool TotalSumm { get; set; }
        public bool TdNumber { get; set; }
    }

    /// <summary>
    /// XmlSerializer writes inherited members into the same element, so a Struct element carries
    /// Enabled, Path and WithSignature from DocExchangeCfg plus the two flags here.
    /// </summary>
    public class UploadStructDocument : DocExchangeCfg
    {
        public bool AutoInputDataOfSigner { get; set; }
        public bool InnDisableCheck { get; set; }
    }

    public class DocExchangeCfg
    {
        public bool Enabled { get; set; }
        public string Path { get; set; }
        public bool WithSignature { get; set; }
    }

    public class NotStructByNameCfg
    {
        public bool Enabled { get; set; }
        public bool WithSignature { get; set; }
        /// <summary>
        /// Initialized so a NotStructByName element without Folders yields an empty list rather
        /// than null.
        /// </summary>
        public List<Folder> Folders { get; set; } = new List<Folder>();
    }

    /// <summary>
    /// Each folder entry is a DocExchangeCfg plus Mask and FormatDate strings; both are stored as
    /// given and nothing here parses them.
    /// </summary>
    public class Folder : DocExchangeCfg
    {
        public string Mask { get; set; }
        public string FormatDate { get; set; }
    }

    public class UploadByZipArchive
    {
        public bool Enabled { get; set; }
        public string Path { get; set; }
    }

    public class UploadByDbf
    {
        public bool Enabled { get; set; }
        /// <summary>
        /// Holds several paths, unlike the single Path of the other upload sections; no
        /// initializer, so it is null when absent.
        /// </summary>
        public List<string> Paths { get; set; }
    }

    public class UploadTicket
    {
        public bool Enabled { get; set; }
        public string TicketPath { get; set; }
    }
}
