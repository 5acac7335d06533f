using System.Threading;

namespace CourierPlatform.Core.Interfaces
{
    /// <summary>
    /// Runs one exchange pass for a single account.
    /// </summary>
    public interface IAccountWorker
    {
        /// <summary>
        /// Метод выполняет обмен документами (отправку/получение) для пользователя системы сервиса
        /// </summary>
        /// <param name="iterationNumber">Номер итерации обмена</param>
        /// <param name="cancellationToken">Токен отмены</param>
        void Exchange(long iterationNumber, CancellationToken cancellationToken);
    }
}
