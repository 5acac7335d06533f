/*
 * Implements ILogger over two named NLog loggers, prefixing each message with the module name.
 * Plain messages go to CourierLogger at Info level. Errors go at Error level to both
 * CourierLoggerError and CourierLogger, and then the whole exception is traced on CourierLogger.
 */
using System;
using Connector.Modules.Valrolia.Deferred.Settings;
using NLog;

namespace Connector.Modules.Valrolia.Deferred.Core
{
    public class Logger : ILogger
    {
        #region Свойства

        private static readonly NLog.Logger NLogger = LogManager.GetLogger("CourierLogger");
        private static readonly NLog.Logger NLoggerError = LogManager.GetLogger("CourierLoggerError");

        #endregion
        #region Методы

        public void Write(string str)
        {
            NLogger.Info($"{ValroliaDeferredSettings.ModuleName} : " + str);
        }

        public void Write(string str, Exception e)
        {
            // Example: "Save failed" with an exception message "Denied" logs "<module> : Save
            // failed Message:  Denied"; an empty str leaves only the spacing before the exception
            // message.
            var message = string.IsNullOrEmpty(str) ? string.Empty : str + " Message: ";
            NLoggerError.Error($"{ValroliaDeferredSettings.ModuleName} : " + message + " " + e.Message);
            NLogger.Error($"{ValroliaDeferredSettings.ModuleName} : " + message + " " + e.Message);
            NLogger.Trace(e);
        }

        #endregion
    }
}
