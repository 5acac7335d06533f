/*
 * Lazily creates one NLog logger named CourierLogger on first access and caches it in a static
 * field.
 */
using NLog;

namespace Connector.Modules.Tele2Module.Core
{
  public class Tele2Logger
  {
    private static Logger _instance;

    public static Logger Logger
    {
      get { return _instance ?? (_instance = LogManager.GetLogger("CourierLogger")); }
    }
  }
}
