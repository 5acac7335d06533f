/*
 * Static NLog wrapper that stamps each record with the login name through the mapped diagnostics
 * context. Write logs at Info to the main logger. Error logs to both the error logger and the main
 * logger and can add the exception's trace.
 */
using System;
using NLog;

namespace ExpressPlatform.Core
{
    public static class Logger
    {
        private static readonly NLog.Logger NLogger = LogManager.GetLogger("ElrotorEdiLogger");
        private static readonly NLog.Logger NLoggerError = LogManager.GetLogger("ElrotorEdiLoggerError");
        
        public static string LoginName { get; set; }

        public static void Write(string message)
        {
            // The context is process-wide, so the name is set again on every call; a missing name
            // is written as an empty string along with a debug note.
            if (!string.IsNullOrEmpty(LoginName))
                MappedDiagnosticsContext.Set("loginName", LoginName);
            else
            {
                MappedDiagnosticsContext.Set("loginName", string.Empty);
                NLogger.Debug("Не удалось прочитать текущего пользователя.");
            }

            NLogger.Info(message);
        }

        public static void Error(string message, Exception exception = null, bool needLogTrace = true)
        {
            if (string.IsNullOrEmpty(message) && exception == null)
                return;

            if (!string.IsNullOrEmpty(LoginName))
                MappedDiagnosticsContext.Set("loginName", LoginName);
            else
            {
                MappedDiagnosticsContext.Set("loginName", string.Empty);
                NLogger.Debug("Не удалось прочитать текущего пользователя.");
            }

            // Joins the text and the exception message with a space: "Send failed" plus an
            // exception "Timeout" gives "Send failed Timeout".
            var (msg, ex) =
                (string.IsNullOrEmpty(message), exception == null) switch
                {
                    (true, true)   => (null, null),
                    (true, false)  => (exception.Message, exception),
                    (false, true)  => (message, null),
                    (false, false) => (message + " " + exception.Message, exception)
                };
            
            NLoggerError.Error(msg);
            NLogger.Error(msg);
            if(needLogTrace && ex is not null)
                NLogger.Trace(exception);
        }
    }
}
