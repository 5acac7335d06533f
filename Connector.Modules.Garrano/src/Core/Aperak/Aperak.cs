/*
 * Maps the DocumentProcessing element of a status file: the decision, its date as text, and the
 * comment.
 */
using System.Xml.Serialization;

namespace Connector.Modules.Garrano.Core.Aperak
{
    [XmlRoot(ElementName = "DocumentProcessing")]
    public class Aperak
    {
        [XmlElement]
        public string Comment { get; set; }

        [XmlElement]
        public string DocumentStatus { get; set; }

        [XmlElement]
        public string StatusDate { get; set; }
    }
}
