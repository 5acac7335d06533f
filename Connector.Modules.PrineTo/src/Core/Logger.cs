/*
 * Wraps two named NLog loggers in static calls that put a fixed prefix before every message. Plain
 * text goes to the main logger at Info level. Errors go to both loggers at Error level, and the
 * whole exception goes to the main logger at Trace level.
 */
using System;
using NLog;

namespace Connector.Modules.PrineTo.Core
{
    /// <summary>
    /// Упрощает вызов методов <see cref="NLog.Logger"/> (NLog), формирует сообщения.
    /// </summary>
    public static class Logger
    {
        private static readonly NLog.Logger NLogger = LogManager.GetLogger("CourierLogger");
        private static readonly NLog.Logger NLoggerError = LogManager.GetLogger("CourierLoggerError");

        public static void Write(string str)
        {
            NLogger.Info($"Альфа-Трейд : {str}");
        }

        public static void Write(string str, Exception e)
        {
            // If str is null or empty, only the prefix and e.Message are written. Otherwise "
            // Message: " is placed between str and the exception message.
            var message = string.IsNullOrEmpty(str) ? string.Empty : $"{str} Message: ";
            NLoggerError.Error($"Альфа-Трейд : {message} {e.Message}");
            NLogger.Error($"Альфа-Трейд : {message} {e.Message}");
            NLogger.Trace(e);
        }
    }
}
