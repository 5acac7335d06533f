namespace Connector.Common
{
    using Connector.Common.Settings;

    /// <summary>
    /// Декоратор настроек подключаемых библиотек для роутера
    /// </summary>
    public interface ISettingsDecorator
    {
        /// <summary>
        /// Событие обновления настроек
        /// </summary>
        event UpdateEvent UpdateEvent;

        /// <summary>
        /// Настройки
        /// </summary>
        object Settings { get; set; }

        /// <summary>
        /// Обновляет настройки в декораторе
        /// </summary>
        void UpdateSettings(object settings);

        /// <summary>
        /// Проверка на заполненность настроек,
        /// если не заполнены настроки, то декоратор инициализирует их\создает
        /// </summary>
        void InitSettings();
    }
}
