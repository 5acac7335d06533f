/*
 * Wraps two NLog loggers so every entry carries the current login and client name. Callers set
 * LoginName and ClientName ahead of time. Each Write, Debug or Error call then copies those values
 * into the mapped diagnostics context before logging, so layouts that read those keys see the
 * latest values. Error sends its text to both loggers and can add the exception at trace level.
 */
using System;
using NLog;

namespace CourierPlatform
{
    public static class Logger
    {
        /// <summary>
        /// Main target: every method writes here, including the debug notes about missing login or
        /// client.
        /// </summary>
        private static readonly NLog.Logger NLogger = LogManager.GetLogger("CourierLogger");

        /// <summary>
        /// Used only by Error, so error text can be routed to a separate sink configured under this
        /// name.
        /// </summary>
        private static readonly NLog.Logger NLoggerError = LogManager.GetLogger("CourierLoggerError");

        public static string ClientName { get; set; }

        public static string LoginName { get; set; }

        public static void Write(string message)
        {
            if (!string.IsNullOrEmpty(LoginName))
            {
                MappedDiagnosticsContext.Set("loginName", LoginName);
            }
            else
            {
                // An empty string overwrites any value left by an earlier call, so an entry never
                // shows a previous login; a debug note records that the user was missing.
                MappedDiagnosticsContext.Set("loginName", string.Empty);
                NLogger.Debug("Не удалось прочитать текущего пользователя.");
            }
            if (!string.IsNullOrEmpty(ClientName))
            {
                MappedDiagnosticsContext.Set("clientName", ClientName);
            }
            else
            {
                MappedDiagnosticsContext.Set("clientName", string.Empty);
                NLogger.Debug("Не удалось прочитать наименование клиента.");
            }
            NLogger.Info(message);
        }
        public static void Debug(string message)
        {
            if (!string.IsNullOrEmpty(LoginName))
            {
                MappedDiagnosticsContext.Set("loginName", LoginName);
            }
            else
            {
                MappedDiagnosticsContext.Set("loginName", string.Empty);
                NLogger.Debug("Не удалось прочитать текущего пользователя.");
            }
            if (!string.IsNullOrEmpty(ClientName))
            {
                MappedDiagnosticsContext.Set("clientName", ClientName);
            }
            else
            {
                MappedDiagnosticsContext.Set("clientName", string.Empty);
                NLogger.Debug("Не удалось прочитать наименование клиента.");
            }
            NLogger.Debug(message);
        }

        public static void Error(string message, Exception exception = null, bool needLogTrace = true)
        {
            // Nothing is logged when both the message and the exception are absent.
            if (string.IsNullOrEmpty(message) && exception == null)
            {
                return;
            }
            if (!string.IsNullOrEmpty(LoginName))
            {
                MappedDiagnosticsContext.Set("loginName", LoginName);
            }
            else
            {
                MappedDiagnosticsContext.Set("loginName", string.Empty);
                NLogger.Debug("Не удалось прочитать текущего пользователя.");
            }
            if (!string.IsNullOrEmpty(ClientName))
            {
                MappedDiagnosticsContext.Set("clientName", ClientName);
            }
            else
            {
                MappedDiagnosticsContext.Set("clientName", string.Empty);
                NLogger.Debug("Не удалось прочитать наименование клиента.");
            }

            // Message "Save failed" with exception message "Timeout" gives "Save failed Timeout";
            // an empty message gives just "Timeout".
            string errorMessage = string.IsNullOrEmpty(message) ? exception.Message : exception == null ? message : message + " " + exception.Message;
            NLoggerError.Error(errorMessage);
            NLogger.Error(errorMessage);

            // Trace receives the whole exception object rather than only its text; passing false
            // for needLogTrace skips this.
            if (needLogTrace && exception != null) 
            {
                NLogger.Trace(exception);
            }
        }
    }
}
