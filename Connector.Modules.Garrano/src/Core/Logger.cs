/*
 * Writes module messages through two NLog loggers, each message prefixed with a fixed company tag.
 */
using JetBrains.Annotations;
using System;
using NLog;

namespace Connector.Modules.Garrano.Core
{
    public static class Logger
    {
        private const string Company = "Melvania : ";
        
        private static readonly NLog.Logger NLogger = LogManager.GetLogger("CourierLogger");
        private static readonly NLog.Logger NLoggerError = LogManager.GetLogger("CourierLoggerError");

        public static void Write(string str)
        {
            NLogger.Info(Company + str);
        }

        /// <summary>
        /// Errors go to both loggers, and the full exception goes only to the main logger at Trace
        /// level. An empty text leaves just the prefix and the exception message.
        /// </summary>
        public static void Write(string str, Exception e)
        {
            var message = string.IsNullOrEmpty(str) ? string.Empty : str + " Message: ";
            NLoggerError.Error(Company + message + " " + e.Message);
            NLogger.Error(Company + message + " " + e.Message);
            NLogger.Trace(e);

        }
    }
}
