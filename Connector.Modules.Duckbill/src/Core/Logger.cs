using System;
using NLog;

namespace Connector.Modules.Duckbill.Core
{
    /// <summary>
    /// Логгирование модуля.
    /// </summary>
    public static class Logger
    {
        private static readonly NLog.Logger NLogger =
            LogManager.GetLogger("CourierLogger");

        /// <summary>
        /// Записать сообщение в лог.
        /// </summary>
        /// <param name="str">Сообщение.</param>
        public static void Write(string str)
        {
            NLogger.Info("Ромашка : " + str);
        }

        /// <summary>
        /// Записать сообщение об ошибке в лог.
        /// </summary>
        /// <param name="str">Описательная часть сообщения.</param>
        /// <param name="e">Ошибка.</param>
        public static void Write(string str, Exception e)
        {
            // With an empty description the output is just the prefix and the exception message.
            string message = string.IsNullOrEmpty(str) ? string.Empty : str + " Message: ";
            NLogger.Error("Ромашка : " + message + " " + e.Message);
            // The full exception is written at Trace level, so the stack shows only when that
            // level is enabled.
            NLogger.Trace(e);
        }
    }
}
