/*
 * Holds one processing record that XmlSerializer maps to elements named after its properties; the
 * status date stays plain text and is never parsed.
 */
using System.Xml.Serialization;

namespace Connector.Modules.Fennorex.Core.Aperak
{
    [XmlRoot]
    public class DocumentProcessing
    {
        [XmlElement]
        public string Comment { get; set; }

        [XmlElement]
        public string DocumentStatus { get; set; }

        [XmlElement]
        public string StatusDate { get; set; }
    }
}
