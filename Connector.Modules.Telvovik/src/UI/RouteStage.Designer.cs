using Connector.Common;
using Connector.Modules.Telvovik.Core;

namespace Connector.Modules.Telvovik.UI
{
    /// <summary>
    /// Уровни этапов.
    /// </summary>
    public static class RouteStage
    {
        /// <summary>
        /// Предпоследний.
        /// </summary>
        public const string N1 = "N-1";

        /// <summary>
        /// Последний.
        /// </summary>
        public const string N = "N";

        /// <summary>
        /// Предпредпоследний.
        /// </summary>
        public const string N2 = "N-2";
    }
}
