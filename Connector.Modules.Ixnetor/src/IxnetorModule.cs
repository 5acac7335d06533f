/*
 * Registers IxnetorProcess as the IIxnetorModule implementation in the Ninject kernel on load and
 * removes that binding on unload. The kernel is kept in a static property that is also exposed
 * through IHaveKernel.
 */
using Connector.Common;
using Connector.Modules.Ixnetor.Core;
using Syletro.Eds.Core;
using Ninject;
using Ninject.Infrastructure;
using Ninject.Modules;
using Ninject.Syntax;

namespace Connector.Modules.Ixnetor
{
    public class IxnetorModule : INinjectModule, IHaveKernel
    {
        /// <summary>
        /// Static, so the most recently loaded kernel is shared by every instance.
        /// </summary>
        public static IKernel Kernel { get; set; }
        IKernel IHaveKernel.Kernel => Kernel;

        public string Name => "Модуль обработки УПД и УКД для компании Мираторг";
        public void OnLoad(IKernel kernel)
        {
            Kernel = kernel;
            // Rebind replaces any earlier IIxnetorModule binding, so loading twice leaves a
            // single binding to IxnetorProcess.
            kernel.Rebind<IIxnetorModule>().To<IxnetorProcess>();
        }

        public void OnUnload(IKernel kernel)
        {
            // Unbind removes every IIxnetorModule binding, not only the one added here.
            kernel.Unbind<IIxnetorModule>();
        }

        public void OnVerifyRequiredModules()
        {
        }
    }
}
