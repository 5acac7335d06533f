/*
 * An empty interface that marks this module as an IAdditionalModule.
 */
using Connector.Common;

namespace Connector.Modules.Garrano
{
    public interface IGarranoModule : IAdditionalModule
    {
    }
}
