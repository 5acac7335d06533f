/*
 * Writes module log entries through two NLog loggers, stamping them with the login and client
 * names kept in static properties through the mapped diagnostics context. Info entries go only to
 * the general logger, while errors go to both loggers, and the exception can also be traced to the
 * general logger. The properties are shared static state, so callers set them before logging, as
 * the processing pass does at its start.
 */
namespace Connector.Modules.SignBuyerTitleModule.Core
{
    #region using

    using NLog;
    using NLog.Fluent;
    using System;

    #endregion

    public static class Logger
    {
        private static readonly NLog.Logger NLogger = LogManager.GetLogger("CourierLogger");

        private static readonly NLog.Logger NLoggerError = LogManager.GetLogger("CourierLoggerError");

        public static string ClientName { get; set; }

        public static string LoginName { get; set; }

        public static void Write(string message)
        {
            // An empty login is stored as an empty string rather than left unset, and a debug
            // entry records that the user could not be read.
            if (!string.IsNullOrEmpty(LoginName))
            {
                MappedDiagnosticsContext.Set("loginName", LoginName);
            }
            else
            {
                MappedDiagnosticsContext.Set("loginName", string.Empty);
                NLogger.Debug(@"Не удалось прочитать текущего пользователя.");
            }

            if (!string.IsNullOrEmpty(ClientName))
            {
                MappedDiagnosticsContext.Set("clientName", ClientName);
            }
            else
            {
                MappedDiagnosticsContext.Set("clientName", string.Empty);
                NLogger.Debug(@"Не удалось прочитать наименование клиента.");
            }

            NLogger.Info(message);
        }

        /// <summary>
        /// Unlike Write, this refreshes only loginName, so clientName keeps whatever value was last
        /// set.
        /// </summary>
        public static void Error(string message, Exception exception = null, bool needLogTrace = true)
        {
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
                NLogger.Debug(@"Не удалось прочитать текущего пользователя.");
            }



            // With no message the exception text alone is used, with no exception the message
            // alone, and with both they are joined by a space: "Ошибка" and an exception "disk
            // full" give "Ошибка disk full". The check above ensures exception is not null when
            // message is empty.
            string msg = string.IsNullOrEmpty(message) ? exception.Message : exception == null ? message : message + ' ' + exception.Message;

            NLoggerError.Error(msg);
            NLogger.Error(msg);
            
            if (needLogTrace && exception != null)
            {
                // The full exception goes only to the general logger, not to the error logger.
                NLogger.Trace(exception);
            }
        }
    }
}
