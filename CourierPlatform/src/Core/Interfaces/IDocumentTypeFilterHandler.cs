using System;

using Connector.Common;
using Connector.Common.Settings.FilterSettings;

using Syletro.Eds.Api;

namespace CourierPlatform.Core.Interfaces
{
    /// <summary>
    /// Класс, содержащий методы, определяющие по установленным в настройках фильтрам по типам документов - подходит документ для обработки, или нет
    /// </summary>
    public interface IDocumentTypeFilterHandler
    {
        /// <summary>
        /// Проверка типа документа, по установленному фильтру по типам документов
        /// </summary>
        /// <param name="filter">Установленные фильтры по типам документов</param>
        /// <param name="documentTypeCode">Код типа документа</param>
        /// <param name="documentId">Идентификатор документа</param>
        /// <returns>True - документ можно обрабатывать, false - нет</returns>
        (bool check, bool needSkipCheck) CheckDocument(DocumentTypeFilter filter, string documentTypeCode, long documentId, DateTime documentDate);

        /// <summary>
        /// Проверка квитанции на возможность обработки по установленным фильтрам по типам документов
        /// </summary>
        /// <param name="filter">Установленные фильтры по типам документов</param>
        /// <param name="documentTypeCode">Код типа документа</param>
        /// <param name="documentId">Идентификатор документа</param>
        /// <param name="ticketId">Идентификатор проверяемой квитанции</param>
        /// <returns>True - квитанцию можно обробатывать, false - нет</returns>
        (bool check, bool needSkipCheck) CheckTicket(DocumentTypeFilter filter, string documentTypeCode, long documentId, DateTime documentDate, long ticketId);
    }
}
