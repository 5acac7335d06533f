/*
 * An empty interface that marks this module as an IAdditionalModule.
 */
using Connector.Common;

namespace Connector.Modules.Evnolin
{
    public interface IEvnolinModule : IAdditionalModule
    {
    }
}
