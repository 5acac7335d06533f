/*
 * Third schema of the settings data classes for XmlSerializer, importing V01 and V02. Unqualified
 * names resolve first to this namespace, then to whichever import declares them: Cert comes from
 * V02, while CourierUpload, CourierFactoring, CourierReject, MailCredentials, ContragentCfg,
 * FolderCfg and Contragent come from V01. CourierSign and TypeCfg exist in both V01 and V02, and
 * declaring them here makes the local classes the ones used. The download section is split into
 * separate document and ticket objects that share a base.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using CourierPlatform.Settings.Migration.Versions.V01;
using CourierPlatform.Settings.Migration.Versions.V02;

namespace CourierPlatform.Settings.Migration.Versions.V03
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
        /// Download is now a DownloadSettings object with separate Document and Ticket children
        /// rather than one flat set of properties.
        /// </summary>
        public DownloadSettings Download { get; set; }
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
    public class DownloadSettings
    {
        public bool Enabled { get; set; }
        public Document Document { get; set; }
        public Ticket Ticket { get; set; }
        /// <summary>
        /// Both directions default to true through initializers, so a Download element without them
        /// reads back as true.
        /// </summary>
        public bool DirectionIn { get; set; } = true;
        public bool DirectionOut { get; set; } = true;
    }

    /// <summary>
    /// XmlSerializer writes inherited members into the same element, so a Document element carries
    /// Enabled, Form and Mask from BaseSettings alongside its own properties.
    /// </summary>
    public sealed class Document : BaseSettings
    {
        public bool CanReload { get; set; }
        public bool ByContragents { get; set; }
        /// <summary>
        /// Each entry is written as a Contragent element; no initializer, so the list is null when
        /// the element is absent.
        /// </summary>
        [XmlArrayItem("Contragent")]
        public List<Contragent> Contragents { get; set; }
        public bool ByTypeCode { get; set; }
        [XmlArrayItem("TypeCode")]
        public List<string> TypeCodes { get; set; }
        public bool ByTypeCodesPriority { get; set; }
        /// <summary>
        /// Shares the TypeCode item name with TypeCodes, but the parent element names differ, so
        /// the two lists never mix on reading.
        /// </summary>
        [XmlArrayItem("TypeCode")]
        public List<string> TypeCodesPriority { get; set; }
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
        public bool IsDocflowCompleted { get; set; }
        public string Path { get; set; }
        public bool IsPdf { get; set; }
        public bool IsSign { get; set; }
        public bool IsProtocol { get; set; }
        public string ExternMask { get; set; }
    }
    
    public sealed class Ticket : BaseSettings
    {
        public string Path { get; set; }
    }

    /// <summary>
    /// Common base of Document and Ticket; the Enabled here is separate from the Enabled on
    /// DownloadSettings.
    /// </summary>
    public class BaseSettings
    {
        public bool Enabled { get; set; }
        public DocumentForm Form { get; set; }
        public string Mask { get; set; }
    }

    [Serializable]
    public class CourierSign
    {
        public Cert Cert { get; set; }
        public bool Enabled { get; set; }
        public CertFilters Filters { get; set; }
        public bool Input { get; set; }
        public bool Output { get; set; }
    }

    public class CertFilters
    {
        public bool AutoInputDataOfSigner { get; set; }
        public ContragentCfg Contragent { get; set; }
        public FolderCfg Folder { get; set; }
        public bool FutureDocSing { get; set; }
        public bool ParentFirst { get; set; }
        public bool Postponement { get; set; }
        public int Timeout { get; set; } = 1;
        public TypeCfg Type { get; set; }
    }

    public class TypeCfg
    {
        public bool Enabled { get; set; }
        [XmlArrayItem("DocumentTypeCode")]
        public List<string> DocumentType { get; set; }
    }
}
