/*
 * Ninject module that registers this connector module. On load it keeps the kernel in a static
 * property, which the process uses to resolve services, rebinds the module interface and logger,
 * and hands a resolved logger to Helper. Unload removes only the module binding.
 */
using Connector.Modules.Valrolia.Deferred.Core;
using Ninject;
using Ninject.Modules;

namespace Connector.Modules.Valrolia.Deferred
{
    public class ValroliaDeferredModule : INinjectModule
    {
        public static IKernel Kernel { get; private set; }

        #region Методы

        public string Name => "Модуль Метро|Отложенное подписание";

        IKernel Ninject.Infrastructure.IHaveKernel.Kernel => Kernel;

        public void OnLoad(IKernel kernel)
        {
            Kernel = kernel;
            Kernel.Rebind<IValroliaDeferredModule>().To<ValroliaDeferredProcess>();
            Kernel.Rebind<ILogger>().To<Logger>();
            Helper.Logger = Kernel?.Get<ILogger>();
        }

        public void OnUnload(IKernel kernel)
        {
            kernel.Unbind<IValroliaDeferredModule>();
        }

        public void OnVerifyRequiredModules()
        {
        }

        #endregion
    }
}
