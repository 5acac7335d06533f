/*
 * Ninject module that keeps the kernel it is loaded into in a static property and binds IPririVia
 * to PririViaProcessModule. Unloading removes every IPririVia binding.
 */
using Connector.Modules.PririVia.Core;
using Ninject;
using Ninject.Infrastructure;
using Ninject.Modules;

namespace Connector.Modules.PririVia
{
    public class PririViaModule : INinjectModule, IHaveKernel
    {
        public string Name => "Модуль обработки документов для компании ПринтПроф";

        /// <summary>
        /// Null until OnLoad runs, and each later load overwrites it.
        /// </summary>
        public static IKernel Kernel { get; private set; }

        IKernel IHaveKernel.Kernel => Kernel;

        public void OnLoad(IKernel kernel)
        {
            Kernel = kernel;
            // Rebind replaces any earlier IPririVia binding, so this module's processor takes
            // over.
            kernel.Rebind<IPririVia>().To<PririViaProcessModule>();
        }

        public void OnUnload(IKernel kernel) => kernel.Unbind<IPririVia>();

        public void OnVerifyRequiredModules() { }
    }
}
