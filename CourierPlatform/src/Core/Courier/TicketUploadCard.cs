/*
 * Maps a DocumentCard XML root, with no namespace, to an Id and a nested Content element that
 * holds a Filename element.
 */
using System.Xml.Serialization;

namespace CourierPlatform.Core.Courier
{

    [XmlRoot(ElementName = "DocumentCard", Namespace = "")]
    public class TicketUploadCard
    {
        [XmlElement(ElementName = "Id")] public long Id { get; set; }

        [XmlElement(ElementName = "Content")] public Content Content { get; set; }
    }

    public class Content
    {
        [XmlElement("Filename")] public string FileName { get; set; }
    }
}
