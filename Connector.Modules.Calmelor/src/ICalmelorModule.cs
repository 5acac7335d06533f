/*
 * An empty interface that marks this module's process as an IAdditionalModule.
 */
using Connector.Common;

namespace Connector.Modules.Calmelor
{
    public interface ICalmelorModule : IAdditionalModule
    {
    }
}
