/*
 * Combines IConnectorPlatform and INinjectModule into one contract for binding.
 */
using Connector.Common;
using Ninject.Modules;

namespace RalleRex
{
    public interface IRalleRex : IConnectorPlatform, INinjectModule
    {
    }
}
