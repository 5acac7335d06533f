using System.Threading;

using Connector.Common;
using Connector.Common.Settings.FilterSettings;

using Syletro.Eds.Api;

namespace CourierPlatform.Core.Interfaces
{
    /// <summary>
    /// Класс, содержащий методы, определяющие по установленным в настройках фильтрам по контрагентам - подходит документ для обработки, или нет
    /// </summary>
    public interface IContragentFilterHandler
    {
        /// <summary>
        /// Проверка типа документа, по установленному фильтру по контрагентам
        /// </summary>
        /// <param name="filter">Установленные фильтры по контрагентам</param>
        /// <param name="document">Проверяемый документ</param>
        /// <param name="clientWrapper">Обертка подключения клиента</param>
        /// <returns>True - документ можно обработать, false - нет</returns>
        (bool isMatch, bool needJournalizeInLocalDb) CheckDocument(ContragentFilter filter, Document document, IClientWrapper clientWrapper, CancellationToken cancellationToken);

        /// <summary>
        /// Проверка типа квитанции по установленным фильтрам по контрагентам
        /// </summary>
        /// <param name="filter">Установленные фильтры по контрагентам</param>
        /// <param name="document">Документ проверяемой квитанции</param>
        /// <param name="ticketId">Проверяемая квитанция</param>
        /// <param name="clientWrapper">Обертка подключения клиента</param>
        /// <returns>True - квитанция подходит обработке, false - нет</returns>
        (bool isMatch, bool needJournalizeInLocalDb) CheckTicket(ContragentFilter filter, Document document, long ticketId, IClientWrapper clientWrapper, CancellationToken cancellationToken);

        /// <summary>
        /// Empties the company card cache so later lookups go to the server.
        /// </summary>
        void ClearCompaniesBuffer();

        /// <summary>
        /// Получить карточку контрагента по идентификаторуЭДО (из буфера или с сервера)
        /// </summary>
        /// <param name="ediCode">Идентификатор ЭДО</param>
        /// <param name="clientWrapper">Обертка подключения клиента</param>
        /// <returns>Карточка компании</returns>
        Company GetCompany(string ediCode, IClientWrapper clientWrapper);

        /// <summary>
        /// Получить идентификатор ЭДО второго участника документа
        /// </summary>
        /// <param name="document">Проверяемый документ</param>
        /// <param name="clientWrapper">Обертка подключения клиента</param>
        /// <returns>Идентификатор ЭДО</returns>
        string GetParticipantEdiCode(Document document, IClientWrapper clientWrapper, CancellationToken cancellationToken);

        /// <summary>
        /// Проверка необходимости использования общих фильтров
        /// </summary>
        /// <param name="filter">Установленные фильтры по контрагентам</param>
        /// <param name="document">Проверяемый документ</param>
        /// <param name="clientWrapper">Обертка подключения клиента</param>
        /// <returns>True - использовать общие фильтры, false - использовать (в том числе) фильтры контрагентов</returns>
        bool CheckUseGeneralFilters(ContragentFilter filter, Document document, IClientWrapper clientWrapper, CancellationToken cancellationToken);
    }
}
