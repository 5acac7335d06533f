/*
 * Correction-type filter holding corrected and original type-code lists, each item serialized as a
 * DocumentTypeCode element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Connector.Common.Core;

namespace CourierPlatform.Settings.Migration.Versions.V14
{
	public class CorrectionDocumentTypeFilter
	{
		/// <summary>
		/// Builds a new six-element set on every read, so changes to a returned set never reach
		/// later reads; because it is static, XmlSerializer does not serialize it in any case.
		/// </summary>
		[XmlIgnore]
		public static HashSet<CustomDocumentType> AvailableTypes => new HashSet<CustomDocumentType>
		{
			CustomDocumentType.IzvPol,
			CustomDocumentType.IzvPol520Diadoc,
			CustomDocumentType.IzvPol530Diadoc,
			CustomDocumentType.UKDopPer,
			CustomDocumentType.UKDopPer520Diadoc,
			CustomDocumentType.UKDopPer530Diadoc
		};
		public bool Enabled { get; set; }

		[XmlArrayItem("DocumentTypeCode")]
		public List<string> CorrectedTypeCodes { get; set; } = new List<string>();

		[XmlArrayItem("DocumentTypeCode")]
		public List<string> OriginalTypeCodes { get; set; } = new List<string>();
	}
}
