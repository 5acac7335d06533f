/*
 * Pulls one value out of a UPD or UCD document's XML: the Значен attribute of the first ТекстИнф
 * child of that type's ИнфПолФХЖ1 block whose Идентиф equals GlnId. The result is an empty string
 * when the content is not loaded, the type code matches neither prefix, or nothing matches. Any
 * exception is logged and swallowed rather than passed to the caller.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using Syletro.Eds.Api;
using Document = Syletro.Eds.Api.Document;

namespace Connector.Modules.Fennorex.Core.DownloadDocument
{
    /// <summary>
    /// Получение GLN из поля "ID" для УПД.
    /// </summary>
    public static class DocumentParser
    {
        #region Private const values
        private const string GlnId = "gln_грузополучателя";

        #endregion

        #region Public static methods

        /// <summary>
        /// Получение GLN документа
        /// </summary>
        public static string GetGln(Document document)
        {
            var gln = string.Empty;
            try
            {
                // A missing document or missing content is logged and returns the empty string
                // instead of throwing.
                if (document?.Content?.Content == null)
                {
                    Logger.Write(
                        $"Невозможно получение gln грузополучателя для документа id [{document?.Id}], т.к. не загружено содержимое.");
                    return gln;
                }
                using (var stream = new System.IO.MemoryStream(document.Content.Content))
                {
                    // The content is parsed once as an XElement and then reparsed from its text
                    // into an XmlDocument, so that the XPath below can run through
                    // SelectSingleNode.
                    var sourceXDocumnet = XElement.Load(stream);
                    //загружаем XML в документ
                    var sourceXmlDocumnet = new XmlDocument();
                    sourceXmlDocumnet.LoadXml(sourceXDocumnet.ToString());
                    var node = string.Empty;
                    // A null DocumentTypeCode throws here and ends in the catch below, which still
                    // returns the empty string; a code that starts with neither prefix leaves node
                    // empty, and the search is skipped.
                    if (document.DocumentTypeCode.ToUpper().StartsWith("UPD"))
                    {
                        // Each // is an XPath descendant step, so ИнфПолФХЖ1 is found at any depth
                        // under Документ inside the Файл root, and only the first such node is
                        // searched.
                        node = "Файл//Документ//СвСчФакт//ИнфПолФХЖ1";
                    }
                    else if (document.DocumentTypeCode.ToUpper().StartsWith("UCD"))
                    {
                        node = "Файл//Документ//СвКСчФ//ИнфПолФХЖ1";
                    }
                    if (!string.IsNullOrEmpty(node))
                    {
                        var list = sourceXmlDocumnet.SelectSingleNode(node)
                            ?.ChildNodes;
                        if (list != null)
                        {
                            foreach (XmlNode xmlElement in list)
                            {
                                if (xmlElement?.Name == "ТекстИнф")
                                {
                                    if (xmlElement.Attributes?["Идентиф"]
                                            ?.Value == GlnId)
                                    {
                                        // If the matching element has no Значен attribute, gln
                                        // becomes null; break keeps the first match.
                                        gln = xmlElement.Attributes?["Значен"]
                                            ?.Value;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Write("Ошибка в GetGln в модуле.", e);
            }
            return gln;
        }

        #endregion
    }
}
