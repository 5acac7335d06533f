using Connector.Modules.Talnerex.Core;
using Ninject;
using Ninject.Infrastructure;
using Ninject.Modules;

namespace Connector.Modules.Talnerex
{
    /// <summary>
    /// Модуль Ninject для загрузки квитанций.
    /// </summary>
    public class TalnerexModule : INinjectModule, IHaveKernel
    {
        public const string CompanyName = "Хейнекен";

        /// <summary>
        /// Ядро Ninject.
        /// </summary>
        public static IKernel Kernel { get; set; }

        /// <summary>
        /// Explicit implementation that returns the static kernel, so every instance of this module
        /// reports the kernel OnLoad last stored.
        /// </summary>
        IKernel IHaveKernel.Kernel => TalnerexModule.Kernel;

        /// <summary>Название модуля</summary>
        public string Name => $"Модуль загрузки квитанций для {CompanyName}";

        /// <summary>Загрузка модуля в контейнер</summary>
        /// <param name="kernel">Контейнер</param>
        public void OnLoad(IKernel kernel)
        {
            // Stored statically because TalnerexDownloadTicket resolves ISubscriptionEventManager
            // through TalnerexModule.Kernel. It stays null until OnLoad runs.
            TalnerexModule.Kernel = kernel;

            // Rebind replaces any earlier binding of ITalnerexModule instead of adding a second
            // one.
            kernel.Rebind<ITalnerexModule>().To<TalnerexDownloadTicket>();
        }

        /// <summary>Выгрузка модуля из контейнера</summary>
        /// <param name="kernel">Контейнер</param>
        public void OnUnload(IKernel kernel)
        {
            kernel.Unbind<ITalnerexModule>();
        }

        /// <summary>Проверка зависимостей</summary>
        public void OnVerifyRequiredModules()
        {
        }
    }
}
