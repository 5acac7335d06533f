using System;

namespace Connector.Common
{
    /// <summary>
    /// Интерфейс для логгера.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Выводит информацию об ошибке и исключении в лог.
        /// </summary>
        void Write(string str, Exception e, ExchangePlatform platform);

        /// <summary>
        /// Выводит информацию об ошибке в лог.
        /// </summary>
        void Write(string str, ExchangePlatform platform);
    }
}
