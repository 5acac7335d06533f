/*
 * Declares an empty interface deriving from IAdditionalModule, with no members of its own.
 */
using Connector.Common;

namespace Connector.Modules.Welraria
{
    public interface IWelrariaModule : IAdditionalModule
    {
    }
}
