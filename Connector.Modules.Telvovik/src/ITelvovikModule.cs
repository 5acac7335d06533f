/*
 * Declares an empty interface deriving from IAdditionalModule, adding nothing of its own.
 */
using Connector.Common;

namespace Connector.Modules.Telvovik
{
    public interface ITelvovikModule : IAdditionalModule
    {
    }
}
