/*
 * Holds a status message's processing details as raw strings for XmlSerializer;
 * HandoverDescription maps to an element named differently from the property.
 */
namespace Connector.Modules.PrineTo.Core.Aperak
{
    using System.Xml.Serialization;

    /// <summary> Оброботка документов. </summary>
    [XmlRoot]
    public class DocumentProcessing
    {
        [XmlElement]
        public string Comment { get; set; }
        [XmlElement]
        public string DocumentStatus { get; set; }
        [XmlElement("СодОпер")]
        public string HandoverDescription { get; set; }
        [XmlElement]
        public string StatusDate { get; set; }
    }
}
