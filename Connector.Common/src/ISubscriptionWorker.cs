namespace Connector.Common
{
    using System.Threading;

    /// <summary>
    /// Интерфейс модуля подписок
    /// </summary>
    public interface ISubscriptionWorker : IUserModule
    {
        /// <summary>
        /// Обновляет события, которые могут не использоваться для модулей, не использующих подписки, или для ненастроенных модулей
        /// </summary>
        void UpdateUnUseEvents();

        /// <summary>
        /// Удаляет обработанные события
        /// </summary>
        void DeleteProcessedEvents();

        /// <summary>
        /// Загружает события
        /// </summary>
        void LoadEvents(CancellationToken cancellationToken);
    }
}
