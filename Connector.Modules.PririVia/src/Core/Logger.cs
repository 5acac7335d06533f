/*
 * Static logging wrapper over two NLog loggers. Info messages go to one logger, and errors go to
 * both. Every message gets a module prefix, and the full exception is traced.
 */
using System;
using NLogManager = NLog.LogManager;

namespace Connector.Modules.PririVia.Core
{
    public static class Logger
    {
        private static readonly NLog.Logger NLogger = NLogManager.GetLogger("CourierLogger");

        private static readonly NLog.Logger NLoggerError = NLogManager.GetLogger("CourierLoggerError");

        public static void Write(string str) => NLogger.Info($"ПринтПроф : {str}");

        public static void Write(string str, Exception e)
        {
            var s = string.IsNullOrEmpty(str) ? string.Empty : str + " Message: ";
            NLoggerError.Error($"ПринтПроф : {s} {e.Message}");
            NLogger.Error($"ПринтПроф : {s} {e.Message}");
            NLogger.Trace(e);
        }
    }
}
