/*
 * Maps an acceptance message XML file, with root element Accept, onto properties that the document
 * processor reads when it builds and sends the acceptance for the referenced document.
 */
using System.Xml.Serialization;

namespace Connector.Modules.PelroRo.Core.Aperaks
{
	[XmlRoot(Namespace = "", ElementName = "Accept")]
	public class AcceptXml : IAperak
	{
		[XmlElement(ElementName = "Comment")]
		public string Comment { get; set; }

		[XmlElement(ElementName = "DocumentId")]
		public long DocumentId { get; set; }

		[XmlElement(ElementName = "AcceptanceDate")]
		public string AcceptanceDate { get; set; }

		[XmlElement(ElementName = "AcceptancePerson")]
		public string AcceptancePerson { get; set; }

		/// <summary>
		/// Cast directly to SignerStatus; a value outside the set allowed for the document's title
		/// kind is replaced with a default.
		/// </summary>
		[XmlElement(ElementName = "PersonType")]
		public long PersonType { get; set; }

		[XmlElement(ElementName = "WarrantyNumber")]
		public string WarrantyNumber { get; set; }

		[XmlElement(ElementName = "WarrantyDate")]
		public string WarrantyDate { get; set; }
	}
}
