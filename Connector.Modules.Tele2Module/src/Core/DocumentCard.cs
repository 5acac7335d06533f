/*
 * Maps card XML: Filename items inside Content list attachment names, and Id carries the numeric
 * document identifier.
 */
using System.Xml.Serialization;

namespace Connector.Modules.Tele2Module.Core
{
  [XmlRoot("DocumentCard", Namespace = "", ElementName = "DocumentCard")]
  public class DocumentCard
  {
    [XmlArray("Content")]
    [XmlArrayItem("Filename")]
    public string[] DocAttachments { get; set; }

    [XmlElement(ElementName = "Id")]
    public long DocumentId { get; set; }
  }
}
