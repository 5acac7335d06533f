/*
 * Fetches the NLog logger named CourierLogger on first use and caches it in a static field. Write
 * logs plain text at Info. With an exception, it logs the text followed by the exception message
 * at Error and the full exception at Trace.
 */
using NLog;

namespace Connector.Modules.Valrolia.Core
{
    public class ValroliaLogger
    {
        public static Logger Logger
        {
            get
            {
                return _instance ?? (_instance = NLog.LogManager.GetLogger("CourierLogger"));
            }
        }

        private static Logger _instance;

        public static void Write(string str)
        {
            Logger.Info(str);
        }

        public static void Write(string str, System.Exception e)
        {
            if (string.IsNullOrEmpty(str))
            {
                Logger.Error(e.Message);
            }
            else
            {
                Logger.Error(str + e.Message);
            }
            Logger.Trace(e);
        }
    }
}
