/*
 * Writes module messages through two NLog loggers, adding a fixed tag to each message. Plain text
 * goes to the main logger as Info. Errors go to both the main and the error-only logger, and the
 * full exception is also traced on the main one.
 */
#region Usings

using NLog;
using System;

#endregion

namespace Connector.Modules.Evnolin.Core
{
    public static class Logger
    {
        #region Variables

        private static readonly NLog.Logger NLogger = LogManager.GetLogger("CourierLogger");
        private static readonly NLog.Logger NLoggerError = LogManager.GetLogger("CourierLoggerError");

        #endregion

        #region Public methods

        public static void Write(string str)
        {
            NLogger.Info("Pelrevel : " + str);
        }

        public static void Write(string str, Exception e)
        {
            // With empty str, each error line is just the tag, a space and the exception message.
            var prefix = string.IsNullOrEmpty(str) ? string.Empty : str + " Message: ";
            NLoggerError.Error("Pelrevel : " + prefix + " " + e.Message);
            NLogger.Error("Pelrevel : " + prefix + " " + e.Message);
            NLogger.Trace(e);
        }

        #endregion
    }
}
