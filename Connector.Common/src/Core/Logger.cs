/*
 * Static logging front over two NLog loggers. Write calls go to the main logger at Info level,
 * while Error and CourierError write the same text at Error level to both the main and the error
 * logger. Each call first stores the static LoginName and ClientName, or empty strings when unset,
 * in NLog's mapped diagnostics context so log layouts can print them. These two properties are
 * shared by every caller.
 */
using System;
using NLog;

namespace Connector.Common.Core
{
    public static class Logger
    {
        private static readonly NLog.Logger NLogger = LogManager.GetLogger("CourierLogger");
        private static readonly NLog.Logger NLoggerError = LogManager.GetLogger("CourierLoggerError");

        public static string ClientName { get; set; }
        public static string LoginName { get; set; }

        public static void Write(string message)
        {
            SetContext();
            NLogger.Info(message);
        }

        /// <summary>
        /// Writes the message with the exception text; the full exception goes to Trace.
        /// </summary>
        public static void Write(string message, Exception exception)
        {
            SetContext();
            NLogger.Info(exception == null ? message : $"{message} {exception.Message}");
            if (exception != null)
            {
                NLogger.Trace(exception);
            }
        }

        public static void Error(string message, Exception exception = null, bool needLogTrace = true)
        {
            CourierError(message, exception, needLogTrace);
        }

        private static void SetContext()
        {
            NLog.MappedDiagnosticsContext.Set("loginName", LoginName ?? string.Empty);
            NLog.MappedDiagnosticsContext.Set("clientName", ClientName ?? string.Empty);
        }

        public static void CourierError(string message, Exception exception = null, bool needLogTrace = true)
        {
            // Nothing is logged when both inputs are empty; this guard also means exception is
            // non-null whenever message is empty below.
            if (string.IsNullOrEmpty(message) && (exception == null))
            {
                return;
            }

            if (!string.IsNullOrEmpty(LoginName))
            {
                NLog.MappedDiagnosticsContext.Set("loginName", LoginName);
            }
            else
            {
                NLog.MappedDiagnosticsContext.Set("loginName", String.Empty);
                NLogger.Debug("Не удалось прочитать текущего пользователя.");
            }

            if (!string.IsNullOrEmpty(ClientName))
            {
                NLog.MappedDiagnosticsContext.Set("clientName", ClientName);
            }
            else
            {
                NLog.MappedDiagnosticsContext.Set("clientName", String.Empty);
                NLogger.Debug("Не удалось прочитать наименование клиента.");
            }

            // E.g. message "Send failed" with an exception whose Message is "timeout" gives "Send
            // failed timeout"; an empty message gives just "timeout".
            var fullMessage = string.IsNullOrEmpty(message) ? exception.Message :
                              exception == null ? message : $"{message} {exception.Message}";


            NLoggerError.Error($"{fullMessage}");
            NLogger.Error($"{fullMessage}");
            // The stack trace goes only to the main logger, at Trace level, and needLogTrace false
            // leaves it out.
            if (needLogTrace && (exception != null))
            {
                NLogger.Trace(exception);
            }
        }
    }
}
