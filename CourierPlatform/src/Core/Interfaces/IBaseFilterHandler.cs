using System.Threading;

using Connector.Common;
using Connector.Common.Settings.FilterSettings;

using Syletro.Eds.Api;

namespace CourierPlatform.Core.Interfaces
{
    /// <summary>
    /// Класс, содержащий методы, определяющие по установленным в настройках фильтрам - подходит документ для обработки, или нет
    /// </summary>
    public interface IBaseFilterHandler
    {
        /// <summary>
        /// Проверка документа по установленным фильтрам
        /// </summary>
        /// <param name="filters">Установленные фильтры</param>
        /// <param name="daysBefore">Ограничение обработки исходящих документов</param>
        /// <param name="document">Проверяемый документ</param>
        /// <param name="clientWrapper">Обертка подключения клиента</param>
        /// <returns>True - документ подходит обработки, false - нет</returns>
        (bool check, bool skipCheck) CheckDocument(BaseFilters filters, int? daysBefore, Document document, IClientWrapper clientWrapper, CancellationToken cancellationToken);

        /// <summary>
        /// Проверка квитанции по установленным фильтрам
        /// </summary>
        /// <param name="filters">Установленные фильтры</param>
        /// <param name="daysBefore">Ограничение обработки исходящих квитанций</param>
        /// <param name="document">Проверяемый документ</param>
        /// <param name="ticketId">Проверяемая квитанция</param>
        /// <param name="clientWrapper">Обертка подключения клиента</param>
        /// <returns>True - квитанция подходит обработки, false - нет</returns>
        (bool check, bool skipCheck) CheckTicket(BaseFilters filters, int? daysBefore, Document document, long ticketId, IClientWrapper clientWrapper, CancellationToken cancellationToken);

        (bool check, bool skipCheck) CheckTicket(BaseFilters filters, int? daysBefore, long documentId, long ticketId, IClientWrapper clientWrapper, CancellationToken cancellationToken);
    }
}
