/*
 * Reads the key–value attributes that accompany a document from an XML file in the same folder,
 * named attributes_ plus the document's name without extension. Get returns an empty list when
 * that file is missing, fails to parse or deserializes to null.
 */
namespace CourierPlatform.Core
{
    using Connector.Common;
    using Connector.Common.Core;
    using Syletro.Eds.Core;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Serialization;

    public class DocumentAttributeDataProvider : IDocumentAttributeDataProvider
    {
        public List<KeyValueObject> Get(string documentFullFileName)
        {
            List<KeyValueObject> keyValueObjectList = new List<KeyValueObject>();
            string attributeFileName = this.GetAttributeFileName(documentFullFileName);
            if (File.Exists(attributeFileName))
            {
                try
                {
                    // Deserialization and key conversion failures are logged and swallowed, so a
                    // bad attribute file does not make Get throw.
                    var attributes = Connector.Common.Utils.DeserializeFromFile<Attributes>(attributeFileName);
                    if (attributes != null)
                    {
                        // Items with a null or empty Key are skipped. Every other key must be
                        // numeric, because Convert.ToInt64 throws on text such as "abc".
                        keyValueObjectList.AddRange(attributes.Item
                        .Where(x => string.IsNullOrEmpty(x.Key) == false)
                        .Select(
                      (Func<Item, KeyValueObject>)(item => new KeyValueObject()
                      {
                          Key = Convert.ToInt64(item.Key),
                          Value = item.Value
                      })));
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("Ошибка десериализации файла атрибутов " + attributeFileName + " message:" + ex.Message + " ");
                }
            }
            return keyValueObjectList;
        }

        private string GetAttributeFileName(string documentFullFileName)
        {
            string directoryName = Path.GetDirectoryName(documentFullFileName);
            string withoutExtension = Path.GetFileNameWithoutExtension(documentFullFileName);
            string path = Path.Combine(directoryName, "attributes_" + withoutExtension + ".xml");
            // For a missing file the empty result makes Get's File.Exists check fail, so Get skips
            // parsing.
            return File.Exists(path) ? path : string.Empty;
        }
    }
}
