/*
 * Serialization root that pairs a document's numeric id, read from the DocumentID element, and its
 * number with one nested processing record.
 */
using System.Xml.Serialization;

namespace Connector.Modules.Fennorex.Core.Aperak
{
    [XmlRoot]
    public class StatusMessage
    {
        [XmlElement("DocumentID")]
        public long DocumentId { get; set; }

        [XmlElement]
        public string DocumentNumber { get; set; }

        [XmlElement]
        public DocumentProcessing DocumentProcessing { get; set; }
    }
}
