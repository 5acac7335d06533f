namespace Connector.Modules.Belritro.Core
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    ///     Логгер для записи событий модуля Courier
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented",
        Justification = "Обработка Курьером.")]
    public interface ILogger
    {
        /// <summary>
        ///     Запись в лог.
        /// </summary>
        /// <param name="message">Сообщение.</param>
        /// <param name="exception">Возможно null. Exception, который произошел.</param>
        void Write(string message, Exception exception = null);
    }
}
