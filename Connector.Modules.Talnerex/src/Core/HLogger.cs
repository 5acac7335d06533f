/*
 * Lazily creates and caches the NLog logger named "CourierLogger"; every caller shares it through
 * the static Logger property.
 */
namespace Connector.Modules.Talnerex.Core
{
    /// <summary>
    /// Класс логгера для модуля.
    /// </summary>
    public class HLogger
    {
        private static NLog.Logger _instance;

        public static NLog.Logger Logger 
        {
            get
            {
                return _instance ?? (_instance = NLog.LogManager.GetLogger("CourierLogger"));
            }
        }

    }
}
