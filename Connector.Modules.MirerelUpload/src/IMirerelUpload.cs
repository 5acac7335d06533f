/*
 * Declares an empty interface deriving from IAdditionalModule, adding nothing of its own.
 */
using Connector.Common;

namespace Connector.Modules.MirerelUpload
{
    public interface IMirerelUpload : IAdditionalModule
    {
    }
}
