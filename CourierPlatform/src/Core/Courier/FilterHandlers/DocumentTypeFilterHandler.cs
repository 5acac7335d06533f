using System;
using System.Linq;
using Connector.Common;
using Connector.Common.Settings.FilterSettings;
using CourierPlatform.Core.Interfaces;

namespace CourierPlatform.Core.Courier.FilterHandlers
{
    /// <summary>
    /// Filters by document type code against the configured rules. A disabled filter passes
    /// everything.
    /// </summary>
    public class DocumentTypeFilterHandler : IDocumentTypeFilterHandler
    {
        #region Public methods

        /// <summary>
        /// Проверяет документ на соответствие фильтрам по типам документов.
        /// </summary>
        ///<param name="filter">Типы документов, которые необходимо отправлять/не отправлять на сервер электронных документов.</param>
        /// <param name="documentTypeCode">Тип документа.</param>
        /// <param name="documentId">Идентификатор документа.</param>
        /// <param name="documentDate">Дата документа.</param>
        /// <returns>result - объект для проверки / отказа в проверке документа; needSkipCheck - нужно ли отправлять все документы выбранного типа без дополнительных проверок.</returns>
        public (bool check, bool needSkipCheck) CheckDocument(DocumentTypeFilter filter, string documentTypeCode, long documentId, DateTime documentDate)
        {
            var (check, needSkipCheck) = CheckDocumentType(filter, documentTypeCode, documentDate);

            if (check == false)
            {
                Logger.Write($"Документ с идентификатором [{documentId}] не соответствует установленному фильтру по типу документа.");
            }

            return (check, needSkipCheck);
        }

        /// <summary>
        /// Проверяет квитанцию на соответствие фильтрам по типам документов.
        /// </summary>
        /// <param name="filter">Файл с конфигурацией фильтрации.</param>
        /// <param name="documentTypeCode">Тип документа.</param>
        /// <param name="documentId">Идентификатор документа.</param>
        /// <param name="documentDate">Дата документа.</param>
        /// <param name="ticketId">Идентификатор квитанции.</param>
        /// <returns>result - объект для проверки / отказа в проверке документа; needSkipCheck - нужно ли отправлять все документы выбранного типа без дополнительных проверок.</returns>
        public (bool check, bool needSkipCheck) CheckTicket(DocumentTypeFilter filter, string documentTypeCode, long documentId, DateTime documentDate, long ticketId)
        {
            var (check, needSkipCheck) = CheckDocumentType(filter, documentTypeCode, documentDate);

            if (check == false)
            {
                Logger.Write($"Квитанция с идентификатором [{ticketId}] не соответствует установленному фильтру по типу документа. Идентификатор документа [{documentId}].");
            }

            return (check, needSkipCheck);
        }

        #endregion

        private static (bool check, bool needSkipCheck) CheckDocumentType(DocumentTypeFilter filter, string documentTypeCode, DateTime documentDate)
        {
            if (filter.Enabled == false)
            {
                return (true, false);
            }

            // Only the first rule with a matching code is used. A null rule list or no matching
            // rule rejects the document.
            var docType = filter.DocumentTypeRules?.FirstOrDefault(x => x.Code == documentTypeCode);

            // The second flag is true when the rule's DaysBefore check fails for the document
            // date. This means the document passes without further filters.
            return docType != null 
                ? (true, !CommonHelper.CheckDaysBefore(docType.DaysBefore, documentDate)) 
                : (false, false);
        }
    }
}
