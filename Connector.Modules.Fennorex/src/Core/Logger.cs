/*
 * Writes module log lines with a fixed prefix through two NLog loggers: messages go to the general
 * one, errors go to both, and the full exception is traced only on the general logger.
 */
using System;
using NLog;

namespace Connector.Modules.Fennorex.Core
{
    public class Logger
    {
        private static readonly NLog.Logger NLogger = LogManager.GetLogger("CourierLogger");
        private static readonly NLog.Logger NLoggerError = LogManager.GetLogger("CourierLoggerError");

        public static void Write(string str)
        {
            NLogger.Info("Лама : " + str);
        }

        public static void Write(string str, Exception e)
        {
            string message = string.IsNullOrEmpty(str) ? string.Empty : str + " Message: ";
            NLoggerError.Error("Лама : " + message + " " + e.Message);
            NLogger.Error("Лама : " + message + " " + e.Message);
            NLogger.Trace(e);
        }
    }
}
