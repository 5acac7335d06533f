using Connector.Common;
using Connector.Common.Settings.FilterSettings;

namespace CourierPlatform.Core.Interfaces
{
    /// <summary>
    /// Класс, содержащий методы, определяющие по установленным в настройках фильтрам - подходит документ для обработки, или нет
    /// </summary>
    public interface IDirectionFilterHandler
    {
        /// <summary>
        /// Проверка документа по установленному фильтру по направлению документов
        /// </summary>
        /// <param name="filters">Установленные фильтры</param>
        bool CheckDocument(BaseFilters filters, long receiverId, long senderId, long companyId, long documentId);

        /// <summary>
        /// Проверка квитанции по установленному фильтру по направлению документов
        /// </summary>
        /// <param name="filters">Установленные фильтры</param>
        bool CheckTicket(BaseFilters filters, long receiverId, long senderId, long companyId, long documentId, long ticketId);
    }
}
