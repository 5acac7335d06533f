/*
 * Wraps one NLog logger named System. Plain messages go out at Info, failures at Error with the
 * full exception at Trace, and WriteMail text at Warn. ApplyUserSettings adjusts archive retention
 * of named file targets from user settings.
 */
using NLog;
using NLog.Targets;
using System;

namespace Service
{
    public static class Logger
    {
        private static readonly NLog.Logger NLogger = LogManager.GetLogger("System");

        public static void Write(string log)
        {
            NLogger.Info(log);
        }

        public static void Write(string log, Exception e)
        {
            // A null or empty message falls back to the exception text alone; otherwise both are
            // joined with a space, e.g. "Failed" and "timeout" give "Failed timeout".
            NLogger.Error(string.IsNullOrEmpty(log) ? e.Message : log + " " + e.Message);
            NLogger.Trace(e);
        }

        public static void WriteMail(string s)
        {
            NLogger.Warn(s);
        }

        internal static void ApplyUserSettings(Connector.Common.Settings.ConnectorSettings connectorSettings)
        {
            var logSetting = connectorSettings.LogSetting;

            var system = "logfile";
            var general = new[] { "CourierLogger", "ElrotorEdiLogger" };
            var error = new[] { "CourierLoggerError", "ElrotorEdiLoggerError" };

            // A lifetime of zero leaves the target's configured archive limit as it is. Otherwise
            // the limit becomes the lifetime when archive deletion is enabled and 0 when it isn't;
            // e.g. SystemLogLifeTimeDays 14 with deletion on sets MaxArchiveDays to 14. Targets
            // that are missing or aren't file targets are skipped.
            if (logSetting.SystemLogLifeTimeDays != 0)
            {
                if (LogManager.Configuration.FindTargetByName(system) is FileTarget systemFileTarget)
                {
                    systemFileTarget.MaxArchiveDays = logSetting.EnabledDeleteArchiveLog ? logSetting.SystemLogLifeTimeDays : 0;
                }
            }
            if (logSetting.LogLifeTimeDays != 0)
            {
                foreach (var name in general)
                {
                    if (LogManager.Configuration.FindTargetByName(name) is FileTarget generalFileTarget)
                    {
                        generalFileTarget.MaxArchiveDays = logSetting.EnabledDeleteArchiveLog ? logSetting.LogLifeTimeDays : 0;
                    }
                }
            }
            if (logSetting.ErrorLogLifeTimeDays != 0)
            {
                foreach (var name in error)
                {
                    if (LogManager.Configuration.FindTargetByName(name) is FileTarget errorFileTarget)
                    {
                        errorFileTarget.MaxArchiveDays = logSetting.EnabledDeleteArchiveLog ? logSetting.ErrorLogLifeTimeDays : 0;
                    }
                }
            }
            // Pushes the changed target settings to loggers that already exist.
            LogManager.ReconfigExistingLoggers();
        }
    }
}
