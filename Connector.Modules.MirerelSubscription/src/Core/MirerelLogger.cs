/*
 * Lazily creates and caches the NLog logger "CourierLogger" shared by this module's classes.
 */
using NLog;

namespace Connector.Modules.MirerelSubscription.Core
{
    public class MirerelLogger
    {
        private static Logger _instance;
        public static Logger Logger => _instance ?? (_instance = LogManager.GetLogger("CourierLogger"));
    }
}
