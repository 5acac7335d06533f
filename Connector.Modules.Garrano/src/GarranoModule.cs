/*
 * Ninject module that binds IGarranoModule to GarranoProccess and keeps the kernel in a static
 * property that SettingControl uses to resolve services.
 */
using Ninject;
using Ninject.Modules;
using Connector.Modules.Garrano.Core;
using Ninject.Infrastructure;

namespace Connector.Modules.Garrano
{
    public class GarranoModule : INinjectModule, IHaveKernel
    {
        /// <summary>
        /// Set by each OnLoad and null until the first one.
        /// </summary>
        public static IKernel Kernel { get; private set; }

        IKernel IHaveKernel.Kernel => Kernel;

        public string Name => "Модуль Melvania";

        public void OnLoad(IKernel kernel)
        {
            Kernel = kernel;

            // Rebind replaces any earlier IGarranoModule binding rather than adding a second one.
            kernel.Rebind<IGarranoModule>().To<GarranoProccess>();
        }

        public void OnUnload(IKernel kernel)
        {
            // Removes the binding made in OnLoad.
            kernel.Unbind<IGarranoModule>();
        }

        public void OnVerifyRequiredModules()
        {
        }
    }
}
