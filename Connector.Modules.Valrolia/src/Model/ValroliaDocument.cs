/*
 * Classes that XmlSerializer maps onto an APERAK document, one class per nested element, each
 * named after its tag. Aperak is the root. It holds single UNH, BGM, DTM, SG4 and UNT children and
 * a repeatable SG2 list, and SG4 nests ERC, FTX and SG5 further down. Every leaf is a string, so
 * no value is parsed or checked during deserialization, and a missing element simply leaves its
 * property null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;


namespace Connector.Modules.Valrolia.Model
{
    #region Aperak

    /// <summary>
    /// XmlRoot takes effect only when S009 is serialized on its own. Nested inside UNH, the element
    /// name comes from the XmlElement on the UNH property instead.
    /// </summary>
    [XmlRoot(ElementName = "S009")]
    public class S009
    {
        [XmlElement(ElementName = "E0065")]
        public string E0065 { get; set; }

        [XmlElement(ElementName = "E0052")]
        public string E0052 { get; set; }

        [XmlElement(ElementName = "E0054")]
        public string E0054 { get; set; }

        [XmlElement(ElementName = "E0051")]
        public string E0051 { get; set; }

        [XmlElement(ElementName = "E0057")]
        public string E0057 { get; set; }
    }

    /// <summary>
    /// UNH and UNT each carry their own E0062 element. Nothing in these classes compares the two.
    /// </summary>
    [XmlRoot(ElementName = "UNH")]
    public class UNH
    {
        [XmlElement(ElementName = "E0062")]
        public string E0062 { get; set; }

        [XmlElement(ElementName = "S009")]
        public S009 S009 { get; set; }
    }

    [XmlRoot(ElementName = "C002")]
    public class C002
    {
        [XmlElement(ElementName = "E1001")]
        public string E1001 { get; set; }
    }

    [XmlRoot(ElementName = "C106")]
    public class C106
    {
        [XmlElement(ElementName = "E1004")]
        public string E1004 { get; set; }
    }

    [XmlRoot(ElementName = "BGM")]
    public class BGM
    {
        [XmlElement(ElementName = "C002")]
        public C002 C002 { get; set; }

        [XmlElement(ElementName = "C106")]
        public C106 C106 { get; set; }

        [XmlElement(ElementName = "E1225")]
        public string E1225 { get; set; }
    }

    /// <summary>
    /// All three parts stay as raw strings, so no date conversion happens at this level.
    /// </summary>
    [XmlRoot(ElementName = "C507")]
    public class C507
    {
        [XmlElement(ElementName = "E2005")]
        public string E2005 { get; set; }

        [XmlElement(ElementName = "E2380")]
        public string E2380 { get; set; }

        [XmlElement(ElementName = "E2379")]
        public string E2379 { get; set; }
    }

    [XmlRoot(ElementName = "DTM")]
    public class DTM
    {
        [XmlElement(ElementName = "C507")]
        public C507 C507 { get; set; }
    }

    [XmlRoot(ElementName = "C506")]
    public class C506
    {
        [XmlElement(ElementName = "E1153")]
        public string E1153 { get; set; }

        [XmlElement(ElementName = "E1154")]
        public string E1154 { get; set; }
    }

    /// <summary>
    /// RFF is shared by SG2 and SG5, so a change to it alters both groups.
    /// </summary>
    [XmlRoot(ElementName = "RFF")]
    public class RFF
    {
        [XmlElement(ElementName = "C506")]
        public C506 C506 { get; set; }
    }

    [XmlRoot(ElementName = "SG2")]
    public class SG2
    {
        [XmlElement(ElementName = "RFF")]
        public RFF RFF { get; set; }
    }

    [XmlRoot(ElementName = "C901")]
    public class C901
    {
        [XmlElement(ElementName = "E9321")]
        public string E9321 { get; set; }

        [XmlElement(ElementName = "E3055")]
        public string E3055 { get; set; }
    }

    [XmlRoot(ElementName = "ERC")]
    public class ERC
    {
        [XmlElement(ElementName = "C901")]
        public C901 C901 { get; set; }
    }

    /// <summary>
    /// Each E4440 element becomes one list entry in document order, with no wrapper element. For
    /// example, three E4440 siblings give a three-item list.
    /// </summary>
    [XmlRoot(ElementName = "C108")]
    public class C108
    {
        [XmlElement(ElementName = "E4440")]
        public List<string> E4440 { get; set; }
    }

    /// <summary>
    /// FTX is used both directly in SG4 and inside SG5.
    /// </summary>
    [XmlRoot(ElementName = "FTX")]
    public class FTX
    {
        [XmlElement(ElementName = "E4451")]
        public string E4451 { get; set; }

        [XmlElement(ElementName = "E4453")]
        public string E4453 { get; set; }

        [XmlElement(ElementName = "C108")]
        public C108 C108 { get; set; }
    }

    [XmlRoot(ElementName = "SG5")]
    public class SG5
    {
        [XmlElement(ElementName = "RFF")]
        public RFF RFF { get; set; }

        [XmlElement(ElementName = "FTX")]
        public FTX FTX { get; set; }
    }

    [XmlRoot(ElementName = "SG4")]
    public class SG4
    {
        [XmlElement(ElementName = "ERC")]
        public ERC ERC { get; set; }

        [XmlElement(ElementName = "FTX")]
        public FTX FTX { get; set; }

        [XmlElement(ElementName = "SG5")]
        public SG5 SG5 { get; set; }
    }

    [XmlRoot(ElementName = "UNT")]
    public class UNT
    {
        [XmlElement(ElementName = "E0074")]
        public string E0074 { get; set; }

        [XmlElement(ElementName = "E0062")]
        public string E0062 { get; set; }
    }

    /// <summary>
    /// Root type to hand to XmlSerializer. The APERAK name must match the document element exactly,
    /// because XML names are case-sensitive.
    /// </summary>
    [XmlRoot(ElementName = "APERAK")]
    public class Aperak
    {
        [XmlElement(ElementName = "UNH")]
        public UNH UNH { get; set; }

        [XmlElement(ElementName = "BGM")]
        public BGM BGM { get; set; }

        [XmlElement(ElementName = "DTM")]
        public DTM DTM { get; set; }

        /// <summary>
        /// Every SG2 sibling adds one entry to this list.
        /// </summary>
        [XmlElement(ElementName = "SG2")]
        public List<SG2> SG2 { get; set; }

        /// <summary>
        /// SG4, unlike SG2, is bound to a single object rather than a list.
        /// </summary>
        [XmlElement(ElementName = "SG4")]
        public SG4 SG4 { get; set; }

        [XmlElement(ElementName = "UNT")]
        public UNT UNT { get; set; }
    }

    #endregion
}
