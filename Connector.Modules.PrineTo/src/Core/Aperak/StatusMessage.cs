/*
 * Shape of a status message for XmlSerializer: document identity, source file name and a nested
 * DocumentProcessing element.
 */
namespace Connector.Modules.PrineTo.Core.Aperak
{
    using System.Xml.Serialization;

    /// <summary> Инициализация сообщения Аперак. </summary>
    [XmlRoot]
    public class StatusMessage
    {
        [XmlElement]
        public string DocumentDate { get; set; }
        /// <summary>
        /// A non-numeric DocumentID makes deserialization throw, and a missing one leaves the value
        /// at 0.
        /// </summary>
        [XmlElement("DocumentID")]
        public long DocumentId { get; set; }
        [XmlElement]
        public string DocumentNumber { get; set; }
        [XmlElement]
        public DocumentProcessing DocumentProcessing { get; set; }
        [XmlElement]
        public string FileName { get; set; }
    }
}
