/*
 * Ninject module that binds IWelrariaModule to WelrariaProcess and keeps the kernel in a static
 * property, which WelrariaProcess uses to resolve the subscription event manager.
 */
using System.Windows.Forms;
using Connector.Modules.Welraria.Core;
using Connector.Modules.Welraria.UI;
using Ninject;
using Ninject.Modules;

namespace Connector.Modules.Welraria
{
    public class WelrariaModule : INinjectModule
    {
        public static IKernel Kernel { get; private set; }

        /// <summary>
        /// Implemented explicitly, returning the same static kernel.
        /// </summary>
        IKernel Ninject.Infrastructure.IHaveKernel.Kernel => Kernel;

        public string Name => "Модуль загрузки квитанций для Альфаресурс";

        public void OnLoad(IKernel kernel)
        {
            // Stored statically so WelrariaProcess can resolve services such as
            // ISubscriptionEventManager. Rebind replaces any earlier IWelrariaModule binding.
            Kernel = kernel;
            kernel.Rebind<IWelrariaModule>().To<WelrariaProcess>();
        }

        public void OnUnload(IKernel kernel)
        {
            // Removes the binding that OnLoad added; the static kernel stays set.
            kernel.Unbind<IWelrariaModule>();
        }

        public void OnVerifyRequiredModules()
        {
            
        }
    }
}
