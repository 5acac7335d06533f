/*
 * Defines the version-6 settings shape, which mostly repeats version 5 but adds its own contragent
 * model and download section. Account now points to a local DownloadSettings, whose Document lists
 * contragents and type codes, and CertFilters points to a local ContragentCfg. Types declared in
 * this namespace take precedence over same-named imported ones, so Account.Sign and
 * CertFilters.Contragent resolve to the local classes. The remaining sections still come from
 * older versions.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using CourierPlatform.Settings.Migration.Versions.V01;
using CourierPlatform.Settings.Migration.Versions.V02;
using CourierPlatform.Settings.Migration.Versions.V03;
using CourierPlatform.Settings.Migration.Versions.V05;
using TypeCfg = CourierPlatform.Settings.Migration.Versions.V02.TypeCfg;

namespace CourierPlatform.Settings.Migration.Versions.V06
{
    public class ContragentCfg
    {
        public bool Enabled { get; set; }
        public List<Contragent> Contragents { get; set; }
    }

    /// <summary>
    /// Sealed and derived from BaseSettings, so its serialized element also carries the public
    /// members it inherits.
    /// </summary>
    public sealed class Document : BaseSettings
    {
        public bool ByContragents { get; set; }
        public bool ByTypeCode { get; set; }
        public bool ByTypeCodesPriority { get; set; }
        public bool CanReload { get; set; }

        [XmlArrayItem("Contragent")]
        public List<Contragent> Contragents { get; set; }

        /// <summary>
        /// These are non-nullable, so a missing element leaves DateTime.MinValue rather than null.
        /// </summary>
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
        public string ExternMask { get; set; }
        public bool IsDocflowCompleted { get; set; }
        public bool IsPdf { get; set; }
        public bool IsProtocol { get; set; }
        public bool IsSign { get; set; }
        public string Path { get; set; }

        /// <summary>
        /// TypeCodes and TypeCodesPriority share the TypeCode item name, so only the enclosing
        /// element tells the two lists apart.
        /// </summary>
        [XmlArrayItem("TypeCode")]
        public List<string> TypeCodes { get; set; }

        [XmlArrayItem("TypeCode")]
        public List<string> TypeCodesPriority { get; set; }
    }

    public class DownloadSettings
    {
        public bool Enabled { get; set; }
        public bool DirectionIn { get; set; }
        public bool DirectionOut { get; set; }
        public Document Document { get; set; }
        public Ticket Ticket { get; set; }
    }

    /// <summary>
    /// Учетная запись
    /// </summary>
    [Serializable]
    public class Account
    {
        public string ConnectorLogin { get; set; }
        public DownloadSettings Download { get; set; }
        public CourierSign Sign { get; set; }
        public CourierUpload Upload { get; set; }
        /// <summary>
        /// Explicitly qualified to V01, so Account serializes the version-1 factoring type, not the
        /// CourierFactoring declared in this namespace.
        /// </summary>
        public V01.CourierFactoring Factoring { get; set; }
        public CourierReject Reject { get; set; }
        public MailCredentials MailSettings { get; set; }
        public string Inn { get; set; }
        public string Kpp { get; set; }
        public string Password { get; set; }
        public string Login;
        public string IdEdo { get; set; }
    }

    public class CertFilters
    {
        public TypeCfg Type { get; set; }
        public CorrectionDocumentTypeCfg CorrectionDocumentType { get; set; }
        public ContragentCfg Contragent { get; set; }
        public FolderCfg Folder { get; set; }
        public bool FutureDocSing { get; set; }
        public bool ParentFirst { get; set; }
        public bool AutoInputDataOfSigner { get; set; }
    }

    public class Contragent
    {
        public long Id { get; set; }
        public string Inn { get; set; }
        public string Kpp { get; set; }
        public string Ogrn { get; set; }

        #pragma warning disable 0618
        /// <summary>
        /// An old alias for EdiCode: both accessors forward to EdiCode, so the two names read and
        /// write one value, and marking it an obsolete error makes new compile-time uses fail.
        /// </summary>
        [Obsolete("Устарел. Используйте EdiCode.", true)]
        public string Iuedo
        {
            get => EdiCode;
            set => EdiCode = value;
        }
        #pragma warning restore 0618

        public string EdiCode { get; set; }
        public string Name { get; set; }
        public List<string> DocumentTypeCodes { get; set; }
        public DocumentTypesProcessingMode DocumentTypesMode { get; set; }
        public bool NeedCheckEdiCode { get; set; }
        /// <summary>
        /// Default true: a new rule, or one read from XML without these elements, applies to both
        /// directions, because XmlSerializer leaves absent members at their constructor values.
        /// </summary>
        public bool DirectionIn { get; set; } = true;
        public bool DirectionOut { get; set; } = true;
    }

    public class CourierFactoring
    {
        public bool Enable { get; set; }
    }

    /// <summary>
    /// Класс Схема БД
    /// </summary>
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

    public class CourierSign
    {
        public Cert Cert { get; set; }
        public bool Enabled { get; set; }
        public CertFilters Filters { get; set; }
        public bool Input { get; set; }
        public bool Output { get; set; }
        /// <summary>
        /// Added on top of the version-5 sign settings; since this class is local, Account.Sign
        /// resolves here rather than to V05.CourierSign.
        /// </summary>
        public bool SendDraft { get; set; }
    }
}
