/*
 * Ninject module that, on load, binds IFennorexModule to FennorexProcessModule, and on unload
 * removes that binding; it keeps the loading kernel in a static property for other code to reach.
 */
using Connector.Modules.Fennorex.Core;

using Ninject;
using Ninject.Modules;

namespace Connector.Modules.Fennorex
{
    public class FennorexModule : INinjectModule
    {
        /// <summary>
        /// Each OnLoad overwrites this value, and OnUnload does not clear it.
        /// </summary>
        public static IKernel Kernel { get; private set; }

        IKernel Ninject.Infrastructure.IHaveKernel.Kernel
        {
            get
            {
                return Kernel;
            }
        }

        public string Name
        {
            get
            {
                return "Модуль обработки документов для компании Примертех";
            }
        }

        public void OnLoad(IKernel kernel)
        {
            Kernel = kernel;
            // Rebind replaces any earlier binding of IFennorexModule, so loading again leaves one
            // binding rather than adding another.
            kernel.Rebind<IFennorexModule>().To<FennorexProcessModule>();
        }

        public void OnUnload(IKernel kernel)
        {
            kernel.Unbind<IFennorexModule>();
        }

        public void OnVerifyRequiredModules()
        {
        }
    }
}
