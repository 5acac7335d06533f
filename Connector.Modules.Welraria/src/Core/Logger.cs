/*
 * Prefixes every message and sends it to NLog. Plain messages go to the main logger at Info;
 * exception messages go at Error to both the main and error loggers, with the full exception
 * traced on the main one.
 */
using System;
using NLog;

namespace Connector.Modules.Welraria.Core
{
    public static class Logger
    {
        private static readonly NLog.Logger NLogger = LogManager.GetLogger("CourierLogger");
        private static readonly NLog.Logger NLoggerError = LogManager.GetLogger("CourierLoggerError");

        public static void Write(string str)
        {
            NLogger.Info($"Raldelio : {str}");
        }

        public static void Write(string str, Exception e)
        {
            string msg = string.IsNullOrEmpty(str) ? string.Empty : str + " Message: ";
            NLoggerError.Error($"Raldelio : {msg} {e.Message}");

            NLogger.Error($"Raldelio : {msg} {e.Message}");
            NLogger.Trace(e);
        }
    }
}
