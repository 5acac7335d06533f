/*
 * Maps document folders to arrays of statuses and stores the map as XML. Each folder becomes a
 * child element named after the enum value, with a comma-separated list of status names as its
 * text. ReadXml parses that form back, skipping unknown element names and dropping status names
 * that do not parse.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Syletro.Eds.Core;

namespace CourierPlatform.Settings
{
  public class CourierStatusesByFolders : Dictionary<DocumentFolder, DocumentStatus[]>, IXmlSerializable
  {
    public XmlSchema GetSchema() => null;

    public void ReadXml(XmlReader reader)
    {
      // An empty wrapper element is consumed and leaves the dictionary unchanged.
      if (reader.IsEmptyElement)
      {
        reader.Read();
        return;
      }
      reader.Read();
      // Each pass consumes exactly one child, either through ReadElementContentAsString or Skip,
      // until the wrapper's closing tag.
      while (reader.NodeType != XmlNodeType.EndElement)
      {
        DocumentFolder result;
        if (Enum.TryParse<DocumentFolder>(reader.Name, out result))
        {
          // For example "A,B,Q" with Q not a status name gives [A, B]; empty text splits to [""],
          // which yields an empty array.
          string[] strArray = reader.ReadElementContentAsString().Split(',');
          List<DocumentStatus> documentStatusList = new List<DocumentStatus>();
          foreach (string s in strArray)
          {
            DocumentStatus documentStatus;
            if (Enum.TryParse<DocumentStatus>(s, out documentStatus))
              documentStatusList.Add(documentStatus);
          }
          // A repeated folder element throws ArgumentException, because Add rejects duplicate
          // keys.
          this.Add(result, documentStatusList.ToArray());
        }
        else
          reader.Skip();
      }
      reader.ReadEndElement();
    }

    public void WriteXml(XmlWriter writer)
    {
      foreach (DocumentFolder key in this.Keys)
      {
        writer.WriteStartElement(key.ToString());
        DocumentStatus[] documentStatusArray = this[key];
        // Null and empty arrays are both written as an empty element, so both read back as an
        // empty array.
        if (documentStatusArray != null && documentStatusArray.Length != 0)
        {
          int index = 0;
          string str = documentStatusArray[index++].ToString();
          while (index < documentStatusArray.Length)
            str = str + "," + documentStatusArray[index++].ToString();
          writer.WriteValue(str);
        }
        writer.WriteEndElement();
      }
    }
  }
}
