using Connector.Common.Settings;

namespace CourierPlatform.Core.Interfaces
{
    /// <summary>
    /// Builds the exchange worker for one account.
    /// </summary>
    public interface IAccountWorkerFactory
    {
        /// <summary>
        /// Создает обработчик обмена для учетной записи
        /// </summary>
        IAccountWorker GetAccountWorker(Account account);
    }
}
