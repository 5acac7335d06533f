/*
 * Binds the upload, aperak and logger implementations, replacing any earlier bindings. It then
 * puts a resolved logger into the static Helper.Logger.
 */
using Connector.Modules.Belritro.Core;
using Connector.Modules.Belritro.Core.Aperak;
using Connector.Modules.Belritro.Core.Upload;
using Ninject;
using Ninject.Modules;

namespace Connector.Modules.Belritro.Infrastructure
{
    /// <inheritdoc />
    public class BelritroNinjectModule : NinjectModule
    {
        /// <inheritdoc />
        public override void Load()
        {
            Rebind<IUploadDocument>().To<UploadDocument>();
            Rebind<IAperakProcessor>().To<AperakProcessor>();
            Rebind<ILogger>().To<Logger>();
            // Must follow the ILogger binding. If the module has no kernel, Helper.Logger is set
            // to null.
            Helper.Logger = Kernel?.Get<ILogger>();
        }
    }
}
