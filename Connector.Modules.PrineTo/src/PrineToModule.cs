/*
 * Registers the module with Ninject. OnLoad saves the kernel in a static property, which is also
 * exposed through IHaveKernel, and binds IPrineToModule to PrineToProcess. OnUnload removes that
 * binding.
 */
using Connector.Common;
using Connector.Modules.PrineTo.Core;
using Ninject;
using Ninject.Infrastructure;
using Ninject.Modules;

namespace Connector.Modules.PrineTo
{
    public class PrineToModule : INinjectModule, IHaveKernel
    {
        Ninject.IKernel IHaveKernel.Kernel => Kernel;

        public string Name => "Модуль обработки УПД и УКД для компании Компания-Пример";

        /// <summary>
        /// This is null until OnLoad runs, and OnUnload does not clear it, so it keeps the last
        /// kernel it was given.
        /// </summary>
        public static IKernel Kernel { get; private set; }

        public void OnLoad(IKernel kernel)
        {
            Kernel = kernel;
            // Rebind replaces any existing IPrineToModule binding instead of adding a second one.
            kernel.Rebind<IPrineToModule>().To<PrineToProcess>();
        }

        public void OnUnload(IKernel kernel)
        {
            kernel.Unbind<IPrineToModule>();
        }

        public void OnVerifyRequiredModules()
        {
        }
    }
}
