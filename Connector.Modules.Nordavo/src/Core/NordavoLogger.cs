/*
 * Lazily fetches the NLog logger named CourierLogger and caches it in a static field.
 */
using NLog;

namespace Connector.Modules.Nordavo.Core
{
    public static class NordavoLogger
    {
        private static Logger instance;

        public static Logger Logger => instance ?? (instance = LogManager.GetLogger("CourierLogger"));
    }
}
