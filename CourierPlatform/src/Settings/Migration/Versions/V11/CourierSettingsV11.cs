/*
 * Section classes for the eleventh schema. They are declared here so that code in this namespace
 * uses them instead of the same-named V01 and V06 classes it imports. Document, DownloadSettings,
 * Folder, FolderCfg, NotStructByNameCfg and UsePathSetting have the same members as V06, and
 * UploadStructDocument has the same members as V06's, with the nested V01 type qualified. Document
 * is sealed, and NotStructByNameCfg's Folders list holds the Folder class from this namespace.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using CourierPlatform.Settings.Migration.Versions.V01;
using CourierPlatform.Settings.Migration.Versions.V06;

namespace CourierPlatform.Settings.Migration.Versions.V11
{
    public class UploadStructDocument : DocExchangeCfg
    {
        public bool AutoInputDataOfSigner { get; set; }
        public bool ExtAtributeEnable { get; set; }
        public bool BindDocuments { get; set; }
        /// <summary>
        /// Qualified with V01 because V06 also declares UploadCorrectStructDocument, and an
        /// unqualified name found in both imports would not compile.
        /// </summary>
        public V01.UploadCorrectStructDocument UploadCorrectStructDocument { get; set; }
        public bool InnDisableCheck { get; set; }
    }
    
    /// <summary>
    /// Carries no XmlType, so the serializer uses the class name as its type name and the property
    /// names for its elements.
    /// </summary>
    public class DownloadSettings
    {
        public bool Enabled { get; set; }
        public Document Document { get; set; }
        public BaseDownloadSettings Ticket { get; set; }
        public bool DirectionIn { get; set; }
        public bool DirectionOut { get; set; }

    }
    
    public sealed class Document : BaseDownloadSettings
    {
        public bool CanReload { get; set; }
        public bool ByContragents { get; set; }
        [XmlArrayItem("Contragent")]
        public List<V06.Contragent> Contragents { get; set; }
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
    
    public class Folder : DocExchangeCfg
    {
        public string Mask { get; set; }
        public string FormatDate { get; set; }
    }
    
    public class FolderCfg
    {
        public bool Draft { get; set; }
        public bool OnProcess { get; set; }
        public bool Tickets { get; set; }
        public string SubscriptionToken { get; set; }
        public bool DocumentsSubscription { get; set; }
        public bool TicketsSubscription { get; set; }
    }
    
    public class NotStructByNameCfg
    {
        public bool Enabled { get; set; }
        public bool WithSignature { get; set; }
        /// <summary>
        /// Initialized so a missing Folders element gives an empty list; entries are the Folder
        /// class declared in this namespace.
        /// </summary>
        public List<Folder> Folders { get; set; } = new List<Folder>();
    }
    
    public class UsePathSetting
    {
        public bool Enabled { get; set; }
        public string Path { get; set; }
    }
}
