/*
 * Declares an empty interface deriving from IAdditionalModule; it adds no members.
 */
using Connector.Common;

namespace Connector.Modules.PrineTo
{
    public interface IPrineToModule : IAdditionalModule
    {
    }
}
