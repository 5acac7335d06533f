using Connector.Common.Settings;

namespace CourierPlatform.Core.Interfaces
{
    /// <summary>
    /// Creates a new account or updates an existing one.
    /// </summary>
    public interface IAccountCreator
    {
        /// <summary>
        /// Создание или обновление учетной записи
        /// </summary>
        bool TryCreateOrUpdate(string login, string password, string ediCode, bool isUpdate, string apiKey, out string message, out Account resultAccount);
    }
}
