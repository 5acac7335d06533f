/*
 * Hands out the NLog logger named CourierLogger, fetched on first use and then cached in a static
 * field.
 */
using NLog;

namespace Connector.Modules.MirerelUpload
{
    public class MirerelUploadLogger
    {
        static Logger instance;
        public static Logger Logger
        {
            get { return instance ?? (instance = LogManager.GetLogger("CourierLogger")); }
        }
    }
}
