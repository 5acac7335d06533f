/*
 * An empty interface that marks this module as an IAdditionalModule.
 */
using Connector.Common;

namespace Connector.Modules.Fennorex
{
    public interface IFennorexModule : IAdditionalModule
    {
    }
}
