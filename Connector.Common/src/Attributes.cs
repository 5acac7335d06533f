/*
 * XML-serializable list of key/value pairs. An Attributes root holds repeated Item elements, and
 * each Item stores its key and value as XML attributes.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Connector.Common
{
    [XmlRoot(ElementName = "Attributes")]
    public class Attributes
    {
        [XmlElement(ElementName = "Item")]
        public List<Item> Item { get; set; }
    }

    [XmlRoot(ElementName = "Item")]
    public class Item
    {
        [XmlAttribute(AttributeName = "key")]
        public string Key { get; set; }

        [XmlAttribute(AttributeName = "value")]
        public string Value { get; set; }
    }
}
