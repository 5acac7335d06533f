/*
 * Document card read from XML under a DocumentCard root; it adds the receiver's Iuedo code and
 * attachment names listed as DocAttachments/Attachment elements.
 */
using System;
using System.Xml.Serialization;
using Syletro.Eds.Api;

namespace CourierPlatform.Core.Courier
{
	[Serializable]
	[XmlRoot(Namespace = "", ElementName = "DocumentCard", DataType = "string", IsNullable = true)]
	public class LocalDocumentCard : DocumentCard
	{
		public string ReceiverIuedo { get; set; }
		
		[XmlArray("DocAttachments")]
        [XmlArrayItem("Attachment")]	
		public string[] DocAttachments { get; set; }
	}
}
