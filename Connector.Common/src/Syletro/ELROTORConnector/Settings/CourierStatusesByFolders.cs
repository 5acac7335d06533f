/*
 * Dictionary from document folder to an array of statuses, made XML-serializable by hand because
 * XmlSerializer does not handle dictionaries. Each entry is written as a child element named after
 * the folder enum member. Its text is the comma-separated list of status names, and ReadXml parses
 * that same shape back.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Syletro.Eds.Core;

namespace Syletro.ELROTORConnector.Settings
{
    /// <summary>
    ///     Безопасное представление для сериализации словаря
    /// </summary>
    /// <remarks>
    ///     https://stackoverflow.com/a/7935980/12306464
    /// </remarks>
    public class CourierStatusesByFolders : Dictionary<DocumentFolder, DocumentStatus[]>, IXmlSerializable
    {
        public XmlSchema GetSchema()
        {
            // No schema is supplied; IXmlSerializable implementations return null here.
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // An empty element has no end tag; it is read past so the parent's next element follows.
            if (reader.IsEmptyElement)
            {
                // We do not need to do anything else to populate
                // an empty dictionary
                reader.Read();
                return;
            }

            reader.Read();

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                // Child elements whose name is not a folder member are skipped, and so are status
                // names that do not parse, so unknown entries drop out without error.
                if (Enum.TryParse(reader.Name, out DocumentFolder key))
                {
                    string[] values = reader.ReadElementContentAsString().Split(',');

                    var statuses = new List<DocumentStatus>();
                    foreach (string value in values)
                    {
                        if (Enum.TryParse(value, out DocumentStatus status))
                            statuses.Add(status);
                    }

                    // Add throws on a repeated folder element, so a file listing the same folder
                    // twice fails to load.
                    Add(key, statuses.ToArray());
                }
                else
                {
                    reader.Skip();
                }
            }

            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            foreach (DocumentFolder key in Keys)
            {
                writer.WriteStartElement(key.ToString());

                DocumentStatus[] value = this[key];
                // A null or empty array writes an empty element, which reads back as an empty
                // array.
                if (value != null && value.Length > 0)
                {
                    int i = 0;
                    string statuses = value[i++].ToString();
                    for (; i < value.Length; i++) statuses += "," + value[i].ToString();
                    writer.WriteValue(statuses);
                }

                writer.WriteEndElement();
            }
        }
    }
}
