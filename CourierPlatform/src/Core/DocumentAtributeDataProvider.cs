/*
 * Finds and moves the attribute sidecar file that sits next to a document. Get reads that file and
 * turns its entries into key/value objects. FileMove later moves the same file into a Sent or
 * ErrorSent subfolder, depending on how sending went. Both public methods find the file through
 * GetAttributeFileName, which builds the name "attributes_" + document name without extension +
 * ".xml" in the document's folder. It returns an empty string when that file does not exist, so a
 * missing sidecar gives an empty attribute list and no move.
 */
namespace CourierPlatform.Core
{
    using Connector.Common;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Поставщик атрибутов документов.
    /// </summary>
    public class DocumentAtributeDataProvider : IDocumentAtributeDataProvider
    {
        /// <summary>
        /// Получить атрибуты документа.
        /// </summary>
        /// <param name="documentName">Имя документа.</param>
        /// <returns>Полученные атрибуты документа.</returns>
        public List<Syletro.Eds.Core.KeyValueObject> Get(string documentName)
        {
            // The result is never null: it stays empty when there is no sidecar, when
            // deserialization yields null or when reading fails.
            List<Syletro.Eds.Core.KeyValueObject> Attributes = new List<Syletro.Eds.Core.KeyValueObject>();
            string attributePath = GetAttributeFileName(documentName);
            // GetAttributeFileName already returns an empty string for a missing file, and
            // File.Exists on an empty string is false, so this check also covers that case.
            if (File.Exists(attributePath))
            {
                try
                {
                    var attributes = Connector.Common.Utils.DeserializeFromFile<Attributes>(attributePath);
                    if(attributes != null)
                    {
                        // Entries with a null or empty key are dropped. Each remaining key is
                        // parsed as a 64-bit integer, so a key "15" becomes 15. A non-numeric key
                        // throws, and the catch below handles it.
                        Attributes.AddRange(attributes.Item
                             .Where(x => string.IsNullOrEmpty(x.Key) == false)
                             .Select(item => new Syletro.Eds.Core.KeyValueObject
                             {
                                 Key = Convert.ToInt64(item.Key),
                                 Value = item.Value
                             }));
                    }                    
                }
                catch (Exception e)
                {
                    // A failure is only logged and not rethrown, so the caller still gets the list
                    // and carries on.
                    Connector.Common.Core.Logger.Write($"Ошибка десериализации файла атрибутов {attributePath} message:" + e.Message + " ", new Exception());
                }
            }
                    
            return Attributes;
        }

        /// <summary>
        /// Перемещение документа в зависимости от результата их обработки.
        /// </summary>
        /// <param name="documentName">Путь к документу.</param>
        /// <param name="isError">Указывает, произошла ли ошибка при отправке документа.</param>
        public void FileMove(string documentName, bool isError)
        {
            // Only the attributes_ sidecar is moved here, not the document itself. An empty path
            // means there is no sidecar, and nothing happens.
            var filePath = GetAttributeFileName(documentName);
            if (!string.IsNullOrEmpty(filePath))
            {
                if (isError)
                {
                    MoveFileUnderProcessingError(filePath);
                }
                else
                {
                    MoveFileUnderProcessingSuccess(filePath);
                }
            }
        }

        /// <summary>
        /// For example, In\doc1.xml maps to In\attributes_doc1.xml, but only if that file already
        /// exists.
        /// </summary>
        private string GetAttributeFileName(string documentName)
        {
            string folder = Path.GetDirectoryName(documentName);
            string fileName = Path.GetFileNameWithoutExtension(documentName);
            string newFileName = Path.Combine(folder, "attributes_" + fileName + ".xml");

            if (File.Exists(newFileName))
            {
                return newFileName;
            }

            return string.Empty;
        }

        private void MoveFileUnderProcessingError(string fullFileName)
        {
            string folder = Path.GetDirectoryName(fullFileName);
            string fileName = Path.GetFileName(fullFileName);
            if (folder != null)
            {
                // The target keeps the file name and goes into an ErrorSent subfolder beside it,
                // for example In\ErrorSent\attributes_doc1.xml.
                string error = Path.Combine(folder, "ErrorSent", fileName);

                Connector.Common.Utils.ExternMove(fullFileName, error);
            }
        }

        public void MoveFileUnderProcessingSuccess(string fullFileName)
        {
            string folder = Path.GetDirectoryName(fullFileName);
            string fileName = Path.GetFileName(fullFileName);
            if (folder != null)
            {
                // On success the file goes into a Sent subfolder of its own folder, for example
                // In\Sent\attributes_doc1.xml.
                string to = Path.Combine(folder, "Sent", fileName);

                Connector.Common.Utils.ExternMove(fullFileName, to);
            }
        }
    }
}
