/*
 * Version 2 signing type codes. Each list item is a DocumentTypeCode element, and the list starts
 * empty rather than null.
 */
namespace CourierPlatform.Settings.Migrations.V2
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    public class TypeCfg
    {
        [XmlArrayItem("DocumentTypeCode")]
        public List<string> DocumentTypeFilter { get; set; } = new List<string>();
    }
}
