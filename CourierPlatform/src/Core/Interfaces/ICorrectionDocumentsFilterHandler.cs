using Connector.Common;
using Connector.Common.Settings.FilterSettings;

using Syletro.Eds.Api;

namespace CourierPlatform.Core.Interfaces
{
    /// <summary>
    /// Filters correction documents by their type-filter settings.
    /// </summary>
    public interface ICorrectionDocumentsFilterHandler
    {
        /// <summary>
        /// Критерии фильтрации корректировочных документов.
        /// </summary>
        /// <param name="correctionDocumentTypeFilter">Параметры настройки фильтров по корректировочным документам</param>
        /// <param name="document">Проверяемый документ</param>
        /// <param name="clientWrapper">Обертка подключения клиента</param>
        /// <param name="ticketId">Необязательный параметр - идентификатор квитанции, связанной с проверяемым документом</param>
        /// <returns>True, если документ соответствует всем критериям фильтра, false, если не соответствует</returns>
        bool CheckCorrectionDocuments(
            CorrectionDocumentTypeFilter correctionDocumentTypeFilter,
            Document document,
            IClientWrapper clientWrapper,
            long ticketId = 0);
    }
}
