/*
 * Maps a FeedBackStatus XML status message onto properties; ProcessAperaks deserializes each input
 * file into it and Validate checks its fields.
 */
using System.Xml.Serialization;

namespace Connector.Modules.Ixnetor.Core
{
    [XmlRoot("FeedBackStatus")]
    public class Aperak
    {
        [XmlElement]
        public string Result { get; set; }

        [XmlElement]
        public long DocumentParentId { get; set; }

        [XmlElement]
        public string TextComment { get; set; }

        [XmlElement]
        public string AcceptDate { get; set; }
    }
}
