using Connector.Modules.Belritro.Core;
using Ninject;
using Ninject.Infrastructure;
using Ninject.Modules;

namespace Connector.Modules.Belritro
{
    /// <summary>
    /// Модуль обработки УПД и УКД
    /// </summary>
    public class BelritroModule : INinjectModule, IHaveKernel
    {
        /// <summary>
        /// Ядро
        /// </summary>
        public static IKernel Kernel { get; private set; }

        IKernel IHaveKernel.Kernel => Kernel;

        /// <summary>
        /// Имя модуля
        /// </summary>
        public string Name => "Модуль обработки УПД и УКД для компании Колорлон";

        /// <summary>
        /// Загрузка модуля
        /// </summary>
        public void OnLoad(IKernel kernel)
        {
            // Stored statically so BelritroProcess can resolve SettingControl through this kernel.
            // It stays null until OnLoad has run.
            Kernel = kernel;

            // Rebind replaces any existing IBelritroModule binding, so only one module
            // implementation stays registered.
            kernel.Rebind<IBelritroModule>().To<BelritroProcess>();
        }

        /// <summary>
        /// Выгрузка модуля
        /// </summary>
        public void OnUnload(IKernel kernel)
        {
            kernel.Unbind<IBelritroModule>();
        }

        /// <summary>
        /// Проверка граничных условий
        /// </summary>
        public void OnVerifyRequiredModules()
        {
        }
    }
}
