namespace Connector.Common
{
    using System;

    using Syletro.Eds.Core;

    /// <summary>
    /// Интерфейс менджера событий документов подписок
    /// </summary>
    public interface ISubscriptionEventManager
    {
        /// <summary>
        /// Добавляет связь между модулем и типом события, которое он будет обрабатывать
        /// </summary>
        /// <param name="eventType">Тип события</param>
        /// <param name="moduleType">Тип модуля</param>
        void AddEventTypeRelation(DocumentEventType eventType, Type moduleType);

        /// <summary>
        /// Устанавливает событие как обработанное
        /// </summary>
        /// <param name="eventId">Id события</param>
        void SetEventProcessed(long eventId, DocumentEventType eventType, Type moduleType, string connectorLogin, ISqliteDatabase database);
    }
}
