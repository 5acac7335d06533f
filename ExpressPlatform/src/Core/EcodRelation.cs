/*
 * XML-mapped records of exchange relations with partners. EcodRelation holds one relation's fields
 * as kebab-case elements, and EcodRelations collects those records under the relation-response
 * type. Path lives on the object but is never read from or written to XML.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ExpressPlatform.Core
{
    public class EcodRelation
    {
        [XmlElement(ElementName = "relation-id")]
        public string Id { get; set; }
        [XmlElement(ElementName = "partner-iln")]
        public string PartnerIln { get; set; }
        [XmlElement(ElementName = "partner-name")]
        public string PartnerName { get; set; }
        [XmlElement(ElementName = "direction")]
        public string Direction { get; set; }
        [XmlElement(ElementName = "document-type")]
        public string DocumentType { get; set; }
        [XmlElement(ElementName = "document-version")]
        public string DocumentVersion { get; set; }
        [XmlElement(ElementName = "document-standard")]
        public string DocumentStandard { get; set; }
        [XmlElement(ElementName = "document-test")]
        public string DocumentTest { get; set; }
        [XmlElement(ElementName = "description")]
        public string Description { get; set; }
        [XmlElement(ElementName = "test")]
        public string Test { get; set; }
        /// <summary>
        /// Excluded from XML, so after deserialization it stays null until code sets it.
        /// </summary>
        [XmlIgnore]
        public string Path { get; set; }

        [XmlElement(ElementName = "with-declaration")]
        public bool WithDeclaration { get; set; }
    }

    [XmlType(TypeName = "relation-response")]
    public class EcodRelations
    {
        /// <summary>
        /// XmlElement on a list makes each relation a direct, repeated child element with no
        /// wrapping list element around them.
        /// </summary>
        [XmlElement(ElementName = "relation")]
        public List<EcodRelation> Relations { get; set; }
    }
}
