/*
 * Maps a rejection message XML file with root element Reject; an empty RejectReason sends the file
 * to the error folder unprocessed.
 */
using System.Xml.Serialization;

namespace Connector.Modules.PelroRo.Core.Aperaks
{
	[XmlRoot(Namespace = "", ElementName = "Reject")]
	public class RejectXml : IAperak
	{
		[XmlElement(ElementName = "DocumentId")]
		public long DocumentId { get; set; }

		[XmlElement(ElementName = "RejectReason")]
		public string RejectReason { get; set; }
	}
}
