/*
 * Root of a status file read by XmlSerializer. It names the target document and carries the nested
 * decision.
 */
using System.Xml.Serialization;

namespace Connector.Modules.Garrano.Core.Aperak
{
    [XmlRoot]
    public class StatusMessage
    {
        [XmlElement]
        public string DocumentDate { get; set; }

        /// <summary>
        /// The element keeps the upper-case ID spelling. A missing element leaves zero, which
        /// ValidationAperak rejects.
        /// </summary>
        [XmlElement(ElementName = "DocumentID")]
        public long DocumentId { get; set; }

        [XmlElement]
        public string DocumentNumber { get; set; }

        [XmlElement]
        public Aperak DocumentProcessing { get; set; }

        [XmlElement]
        public string FileName { get; set; }
    }
}
