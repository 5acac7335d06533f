/*
 * Declares one void Process operation that takes a client wrapper, the module settings and a
 * cancellation token.
 */
using System.Threading;
using Connector.Common;
using Connector.Modules.Belritro.Settings;

namespace Connector.Modules.Belritro.Core.Aperak
{
    public interface IAperakProcessor
    {
        void Process(IClientWrapper clientWrapper, IBelritroSettings settings, CancellationToken cancellationToken);
    }
}
