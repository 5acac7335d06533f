/*
 * Declares the upload contract with the same Process signature as IAperakProcessor, so both take
 * identical arguments.
 */
using System.Threading;
using Connector.Common;
using Connector.Modules.Belritro.Settings;

namespace Connector.Modules.Belritro.Core.Upload
{
    public interface IUploadDocument
    {
        void Process(IClientWrapper clientWrapper, IBelritroSettings settings, CancellationToken cancellationToken);
    }
}
