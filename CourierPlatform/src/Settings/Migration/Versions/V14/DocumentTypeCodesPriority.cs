/*
 * Priority list of document type codes, turned on by a switch, with each code written as a
 * DocumentTypeCode element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CourierPlatform.Settings.Migration.Versions.V14
{
	public class DocumentTypeCodesPriority
	{
		public bool Enabled { get; set; }
		[XmlArrayItem("DocumentTypeCode")]
		public List<string> DocumentTypeCodes { get; set; } = new List<string>();
	}
}
