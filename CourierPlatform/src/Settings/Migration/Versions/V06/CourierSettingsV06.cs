/*
 * Sixth schema of the settings data classes for XmlSerializer, importing V01 and V02. Declaring
 * Account, DownloadSettings, CourierSign, CourierUpload and its nested sections here makes those
 * local classes take precedence over the same names in V01. Cert and CertFilters come from V02,
 * and the V02 CertFilters in turn uses V01 FolderCfg, not the FolderCfg declared here.
 * CourierFactoring, CourierReject, MailCredentials, DocExchangeCfg, UploadByZipArchive,
 * UploadByDbf and UploadTicket remain the V01 types.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using CourierPlatform.Settings.Migration.Versions.V01;
using CourierPlatform.Settings.Migration.Versions.V02;

namespace CourierPlatform.Settings.Migration.Versions.V06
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
        /// A public field, which XmlSerializer reads and writes like a property.
        /// </summary>
        public string Login;
        public DownloadSettings Download { get; set; }
        public CourierSign Sign { get; set; }
        public CourierUpload Upload { get; set; }
        public CourierFactoring Factoring { get; set; }
        public CourierReject Reject { get; set; }
        public MailCredentials MailSettings { get; set; }
        public string Inn { get; set; }
        public string Kpp { get; set; }
        public string Password { get; set; }
        public string IdEdo { get; set; }
        /// <summary>
        /// New string elements; a document from an earlier schema leaves them null.
        /// </summary>
        public string ApiKey { get; set; }
        public string Folder { get; set; }
    }
    
    public class DownloadSettings
    {
        public bool Enabled { get; set; }
        public bool DirectionIn { get; set; }
        public bool DirectionOut { get; set; }
        public Document Document { get; set; }
        /// <summary>
        /// Ticket is typed as the base download settings class, so it carries only the members of
        /// that base.
        /// </summary>
        public BaseDownloadSettings Ticket { get; set; }
    }
    
    /// <summary>
    /// Not sealed, unlike the V03 Document; it adds PdfMask and ProtocolMask and has no Path or
    /// Mask of its own.
    /// </summary>
    public class Document : BaseDownloadSettings
    {
        public bool CanReload { get; set; }
        public bool ByContragents { get; set; }
        [XmlArrayItem("Contragent")]
        public List<Contragent> Contragents { get; set; }
        public bool ByTypeCode { get; set; }
        [XmlArrayItem("TypeCode")]
        public List<string> TypeCodes { get; set; }
        public bool ByTypeCodesPriority { get; set; }
        [XmlArrayItem("TypeCode")]
        public List<string> TypeCodesPriority { get; set; }
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
        public bool IsDocflowCompleted { get; set; }

        public string PdfMask { get; set; }
        public string ProtocolMask { get; set; }
        public bool IsPdf { get; set; }
        public bool IsSign { get; set; }
        public bool IsProtocol { get; set; }
        public string ExternMask { get; set; }
    }
    
    public class CourierSign
    {
        public bool Enabled { get; set; }
        public bool Input { get; set; }
        public bool Output { get; set; }
        /// <summary>
        /// Cert and CertFilters resolve to V02, since V01 names its classes CourierCert and
        /// CourierCertFilters.
        /// </summary>
        public Cert Cert { get; set; }
        public CertFilters Filters { get; set; }
    }
    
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
    /// Repeats ExtAtributeEnable, BindDocuments and UploadCorrectStructDocument, which also sit on
    /// CourierUpload; the two levels are separate elements and are read independently.
    /// </summary>
    public class UploadStructDocument : DocExchangeCfg
    {
        public bool AutoInputDataOfSigner { get; set; }
        public bool ExtAtributeEnable { get; set; }
        public bool BindDocuments { get; set; }
        public UploadCorrectStructDocument UploadCorrectStructDocument { get; set; }
        public bool InnDisableCheck { get; set; }
    }
    
    public class UsePathSetting
    {
        public bool Enabled { get; set; }
        public string Path { get; set; }
    }
    
    public class NotStructByNameCfg
    {
        public bool Enabled { get; set; }
        public bool WithSignature { get; set; }
        /// <summary>
        /// Initialized so a missing Folders element yields an empty list; the items are the Folder
        /// class declared below.
        /// </summary>
        public List<Folder> Folders { get; set; }= new List<Folder>();
    }

    public class Folder: DocExchangeCfg
    {
        public string Mask { get; set; }
        public string FormatDate { get; set; }
    }

    /// <summary>
    /// Names the token SubscriptionToken where V01 FolderCfg has TicketsSubscriptionToken; element
    /// names follow property names, so a value saved under one name is not read into the other.
    /// </summary>
    public class FolderCfg
    {
        public bool Draft { get; set; }
        public bool OnProcess { get; set; }
        public bool Tickets { get; set; }
        public string SubscriptionToken { get; set; }
        public bool DocumentsSubscription { get; set; }
        public bool TicketsSubscription { get; set; }
    }
}
