/*
 * Declares an empty interface deriving from IAdditionalModule; it adds no members.
 */
using Connector.Common;

namespace Connector.Modules.Valrolia.Deferred
{
    public interface IValroliaDeferredModule : IAdditionalModule
    {
    }
}
