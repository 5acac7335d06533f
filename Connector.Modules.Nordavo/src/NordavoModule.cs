/*
 * Ninject module that binds INordavoModule to NordavoUpload on load and removes that binding on
 * unload, keeping the kernel in a static property exposed through IHaveKernel.
 */
using Connector.Common;
using Connector.Modules.Nordavo.Core;
using Ninject;
using Ninject.Infrastructure;
using Ninject.Modules;

namespace Connector.Modules.Nordavo
{
    public class NordavoModule : INinjectModule, IHaveKernel
    {
        public const string CompanyName = "НордКом";

        /// <summary>
        /// Static, so every instance and the explicit IHaveKernel.Kernel return the kernel from the
        /// last OnLoad.
        /// </summary>
        public static IKernel Kernel { get; set; }

        IKernel IHaveKernel.Kernel => Kernel;

        public string Name => "Модуль загрузки документов для НордКом";

        public void OnLoad(IKernel kernel)
        {
            Kernel = kernel;
            // Rebind replaces any earlier INordavoModule binding, so a repeated load still
            // resolves to NordavoUpload.
            kernel.Rebind<INordavoModule>().To<NordavoUpload>();
        }

        public void OnUnload(IKernel kernel)
        {
            kernel.Unbind<INordavoModule>();
        }

        public void OnVerifyRequiredModules()
        {}
    }
}
