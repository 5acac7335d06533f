/*
 * Static front end over two named NLog loggers. Before each write it stores LoginName in the
 * mapped diagnostics context under loginName, so layouts can include it. The plain overload logs
 * at Info. The exception overload writes the message as an error to both loggers, then sends the
 * exception object to the main logger at Trace.
 */
using System;
using NLog;
using NLog.Config;
using NLog.Targets;

namespace RalleRex.Core
{
    public static class Logger
    {
        private static readonly global::NLog.Logger NLogger = LogManager.GetLogger("DalnerixLogger");
        private static readonly global::NLog.Logger NLoggerError = LogManager.GetLogger("DalnerixLoggerError");

        public static string LoginName { get; set; }

        public static void Write(string log)
        {
            if (!string.IsNullOrEmpty(LoginName))
            {
                // MappedDiagnosticsContext is per thread in NLog, so the value is set again on
                // every write rather than once.
                MappedDiagnosticsContext.Set("loginName", LoginName);
            }
            else
            {
                MappedDiagnosticsContext.Set("loginName", string.Empty);
                NLogger.Debug("Не удалось прочитать текущего пользователя.");
            }
            NLogger.Info(log);
        }

        public static void Write(string log, Exception e)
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

            // An empty log yields just e.Message; otherwise the two are joined with a space, as in
            // "Save failed Access denied".
            NLoggerError.Error(string.IsNullOrEmpty(log) ? e.Message : log + " " + e.Message);

            NLogger.Error(string.IsNullOrEmpty(log) ? e.Message : log + " " + e.Message);
            // The full exception, including its stack, reaches the output only where Trace is
            // enabled for this logger.
            NLogger.Trace(e);
        }
    }
}
