/*
 * Wraps the NLog logger named CourierLogger and prefixes each message with the module's label. The
 * exception overload logs the message at Error and the full exception at Trace.
 */
using System;
using NLog;

namespace Connector.Modules.Ixnetor.Core
{
    public static class Logger
    {
        private static readonly NLog.Logger NLogger = LogManager.GetLogger("CourierLogger");

        public static void Write(string str)
        {
            NLogger.Info("Мираторг : " + str);
        }

        public static void Write(string str, Exception e)
        {
            if (string.IsNullOrEmpty(str))
                NLogger.Error("Мираторг : " + e.Message);
            else
                NLogger.Error("Мираторг : " + str + " Message: " + e.Message);

            NLogger.Trace(e);
        }
    }
}
