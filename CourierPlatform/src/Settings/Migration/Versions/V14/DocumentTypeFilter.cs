/*
 * Type-code filter with the same shape as the priority list: a switch plus codes in
 * DocumentTypeCode items.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CourierPlatform.Settings.Migration.Versions.V14
{
	public class DocumentTypeFilter
	{
		public bool Enabled { get; set; }

		[XmlArrayItem("DocumentTypeCode")]
		public List<string> DocumentTypeCodes { get; set; } = new List<string>();
	}
}
