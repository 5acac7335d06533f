/*
 * Writes module messages through two NLog loggers with a fixed prefix. A plain message goes at
 * Info level to the main logger. A message with an exception has the exception message appended,
 * is written as Error to both loggers, and the exception itself is traced on the main logger.
 */
namespace Connector.Modules.Belritro.Core
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using NLog;

    /// <summary>
    ///     Класс, отвечающий за логирование событий <see cref="ILogger" />
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented",
        Justification = "Обработка курьером.")]
    public class Logger : ILogger
    {
        private static readonly NLog.Logger NLogger = LogManager.GetLogger("CourierLogger");
        private static readonly NLog.Logger NLoggerError = LogManager.GetLogger("CourierLoggerError");

        /// <inheritdoc />
        public void Write(string message, Exception exception = null)
        {
            // A null message becomes empty, so the prefix is still written.
            message ??= string.Empty;

            if (exception == null)
            {
                message = $"Valtelin : {message}";
                NLogger.Info(message);
            }
            else
            {
                message = $"Valtelin : {message} Message: {exception.Message}";
                NLoggerError.Error(message);
                NLogger.Error(message);
                NLogger.Trace(exception);
            }
        }
    }
}
