/*
 * Applies the corrections filter to invoice-type documents when the filter is enabled and the
 * document type is one of the filter's available types. In that case the document content is
 * downloaded and parsed as XML to see whether it carries a correction number. The type code must
 * then be listed among the corrected or the original codes accordingly. Errors during the check
 * let the document through.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Connector.Common;
using Connector.Common.Core;
using Connector.Common.Settings.FilterSettings;
using CourierPlatform.Core.Interfaces;
using Syletro.Eds.Api;
using Sphere.Shared.Core;
using Sphere.Shared.Core.Extentions;

namespace CourierPlatform.Core.Courier.FilterHandlers
{
    public class CorrectionDocumentsFilterHandler : ICorrectionDocumentsFilterHandler
    {
        #region Public members

        /// <summary>
        /// MIME types for which content is parsed as XML; any other content type counts as an
        /// original document.
        /// </summary>
        public static readonly HashSet<string> MineTypeXml = new HashSet<string>
        {
            "application/xml",
            "text/xml",
        };

        #endregion

        #region Private constants

        /// <summary>
        /// XPath attribute paths; a match on any of the three marks the document as a correction.
        /// </summary>
        private const string XPartCorrectionUcd = "Файл/Документ/СвКСчФ/ИспрКСчФ/@НомИспрКСчФ";

        private const string XPartCorrectionUpd = "Файл/Документ/СвСчФакт/ИспрСчФ/@НомИспрСчФ";

        private const string XPartCorrectionUpd970 = "Файл/Документ/СвСчФакт/ИспрДок/@НомИспр";

        #endregion

        #region Public methods

        /// <summary>
        /// Проверка УПД/УКД/ЭСФ на кол-во исправлений.
        /// </summary>
        /// <returns>true - проверку пройдено </returns>
        /// <returns>false - проверку не пройдено.</returns>
        public bool CheckCorrectionDocuments(
            CorrectionDocumentTypeFilter correctionDocumentTypeFilter,
            Document document,
            IClientWrapper clientWrapper,
            long ticketId = 0) //Необходимо для корректных сообщений в лог.
        {
            // Runs before the try block, so a null document throws instead of being passed by the
            // catch below.
            Ensure.NotNull(document, nameof(document));

            var res = false;

            try
            {
                // Documents whose type code is not among the available types, and any document
                // while the filter is disabled, pass without downloading content.
                if (correctionDocumentTypeFilter.Enabled &&
                    CorrectionDocumentTypeFilter.AvailableTypes.Any(x => x.GetEnumMemberValue() == document.DocumentTypeCode))
                {
                    // For example, a corrected document with code UPD_SF passes only if
                    // CorrectedTypeCodes contains UPD_SF; an uncorrected one needs it in
                    // OriginalTypeCodes.
                    res = IsCorrectedDocument(clientWrapper, document.Id)
                        ? correctionDocumentTypeFilter.CorrectedTypeCodes.Contains(document.DocumentTypeCode)
                        : correctionDocumentTypeFilter.OriginalTypeCodes.Contains(document.DocumentTypeCode);

                    if (res == false)
                    {
                        // A ticketId of 0 selects the document wording; any other value logs the
                        // ticket id together with the document id.
                        Logger.Write(ticketId == 0
                                ? $"Документ с идентификатором {document.Id} не соответствует установленному фильтру по документам, имеющим исправления"
                                : $"Квитанция с идентификатором {ticketId} не соответствует установленному фильтру по документам, имеющим исправления. Идентификатор документа [{document.Id}].");
                    }
                }
                else
                {
                    res = true;
                }
            }
            catch (Exception ex)
            {
                // The message says processing will continue, so the check returns true after an
                // exception.
                Logger.Error($"Произошла ошибка проверки документа с идентификатором {document.Id} в соответствии с фильтром по документам, имеющим исправления. Обработка будет произведена.", ex);
                res = true;
            }

            return res;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Является ли документ исправлением
        /// </summary>
        /// <returns>True - исправленный документ</returns>
        /// <returns>false - исходный документ</returns>
        private static bool IsCorrectedDocument(IClientWrapper clientWrapper, long documentId)
        {
            var res = false;
            var content = clientWrapper.GetDocumentContent(documentId);

            if (MineTypeXml.Contains(content.MimeType))
            {
                // Resolvers are set to null on both the document and the reader so external
                // references in the content are not fetched while loading.
                var dataXml = new XmlDocument { XmlResolver = null };

                using (var reader = XmlReader.Create(new MemoryStream(content.Content), new XmlReaderSettings { XmlResolver = null }))
                {
                    dataXml.Load(reader);
                }

                res =
                    dataXml.SelectSingleNode(XPartCorrectionUpd) != null || // Корректировочный УПД
                    dataXml.SelectSingleNode(XPartCorrectionUpd970) != null || // Корректировочный УПД merge 970 -> 980
                    dataXml.SelectSingleNode(XPartCorrectionUcd) != null; // Корректировочный УКД
            }

            return res;
        }

        #endregion
    }
}
