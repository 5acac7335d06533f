/*
 * Holds an account's download settings as a tree that can be serialised to XML. DownloadSettings
 * has an on switch, a document branch, a ticket branch and filters. Every class in the tree copies
 * itself through DeepClone, which starts from MemberwiseClone to copy the value and string
 * properties. It then replaces each nested object or list with the result of that member's own
 * DeepClone, and the ?. calls keep a null branch null.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Connector.Common.Settings.FilterSettings;

namespace Connector.Common.Settings
{
    /// <summary>
    /// Настройки загрузки документов и извещений
    /// </summary>
    public class DownloadSettings : IDeepCloneable<DownloadSettings>
    {
        public bool Enabled { get; set; }

        /// <summary>
        /// This has no initializer, so it stays null until it is set or read from XML, and
        /// DeepClone keeps it null. The same holds for Ticket.
        /// </summary>
        public DocumentDownloadSettings Document { get; set; }

        public TicketDownloadSettings Ticket { get; set; }

        /// <summary>
        /// Unlike Document and Ticket, Filters starts as an empty BaseFilters object, so a new
        /// instance always has filters to read.
        /// </summary>
        public BaseFilters Filters { get; set; } = new BaseFilters();

        public DownloadSettings DeepClone()
        {
            var clone = (DownloadSettings)MemberwiseClone();
            clone.Document = Document?.DeepClone();
            clone.Ticket = Ticket?.DeepClone();
            clone.Filters = Filters?.DeepClone();
            return clone;
        }
    }

    /// <summary>
    /// Загрузка документов
    /// </summary>
    public sealed class DocumentDownloadSettings : BaseDownloadSettings
    {
        public bool CanReloadPdf { get; set; }

        public bool CanReloadProtocol { get; set; }

        public bool CanReloadMetadata { get; set; }

        public bool CanReloadZip { get; set; }

        public DateTime DateFrom { get; set; }

        public DateTime DateTo { get; set; }

        /// <summary>
        /// Маска подпапок, например {SenderINN}\{FormType}
        /// </summary>
        public string ExternMask { get; set; }

        /// <summary>
        /// Загружать только завершенный документооборот
        /// </summary>
        public bool IsDocflowCompleted { get; set; }

        public bool NeedDownloadPdf { get; set; }

        public bool NeedDownloadProtocol { get; set; }

        public bool NeedDownloadSign { get; set; }

        public bool NeedDownloadTicket { get; set; }

        public bool NeedDownloadMetadata { get; set; }

        public string PdfMask { get; set; } = "{OriginalName}";

        public string ProtocolMask { get; set; } = "{OriginalName}";

        public DocumentTypeCodesPriority Priority { get; set; } = new DocumentTypeCodesPriority();

        /// <summary>
        /// Declared with new, so it hides the base DeepClone. A call made through a
        /// BaseDownloadSettings reference runs the base method and does not copy Priority.
        /// </summary>
        public new DocumentDownloadSettings DeepClone()
        {
            var clone = (DocumentDownloadSettings)MemberwiseClone();
            clone.Priority = Priority?.DeepClone();
            return clone;
        }
    }

    /// <summary>
    /// Загрузка извещений
    /// </summary>
    public sealed class TicketDownloadSettings : BaseDownloadSettings
    {
        public string TechnologicalTicketMask { get; set; } = "{TechnologicalTicketId}";

        /// <summary>
        /// The extension is stored with its leading dot, as the default value shows.
        /// </summary>
        public string TransportTicketFormat { get; set; } = ".json";

        public string TransportTicketMask { get; set; } = "{TransportPackageIdInternal}";

        /// <summary>
        /// Only MemberwiseClone is needed here, because every property declared in this class is a
        /// string.
        /// </summary>
        public new TicketDownloadSettings DeepClone()
        {
            return (TicketDownloadSettings)MemberwiseClone();
        }
    }

    /// <summary>
    /// Порядок загрузки по кодам типов документов
    /// </summary>
    public class DocumentTypeCodesPriority : IDeepCloneable<DocumentTypeCodesPriority>
    {
        public bool Enabled { get; set; }

        /// <summary>
        /// Makes the serialiser write each list entry as a DocumentTypeCode element inside the
        /// DocumentTypeCodes element.
        /// </summary>
        [XmlArrayItem("DocumentTypeCode")]
        public List<string> DocumentTypeCodes { get; set; } = new List<string>();

        public DocumentTypeCodesPriority DeepClone()
        {
            var clone = (DocumentTypeCodesPriority)MemberwiseClone();
            // Without this line, MemberwiseClone would leave the clone and the original sharing
            // one list object.
            clone.DocumentTypeCodes = DocumentTypeCodes?.DeepClone();
            return clone;
        }
    }
}
