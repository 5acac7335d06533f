using Ninject;
using Ninject.Modules;
using Connector.Modules.MirerelSubscription.Core;

namespace Connector.Modules.MirerelSubscription
{
    /// <summary>
    /// Класс-модуль расширяющий Коннектор.
    /// </summary>
    public class MirerelSubscriptionModule : INinjectModule, Ninject.Infrastructure.IHaveKernel
    {
        #region Properties
        /// <summary>
        /// Контейнер Ninject.        
        /// </summary>
        public static IKernel Kernel { get; set; }

        /// <summary>
        /// Контейнер Ninject.        
        /// </summary>
        IKernel Ninject.Infrastructure.IHaveKernel.Kernel
        {
            // The explicit interface member hands Ninject the same static kernel that OnLoad
            // stores, so both views always agree.
            get { return Kernel; }
        }

        /// <summary>
        /// Имя модуля.
        /// </summary>        
        public string Name => "Модуль подписки документов для Telverel";

        public const string CompanyName = "Telverel";

        #endregion Properties

        #region INinjectModule Members

        /// <summary>
        /// Обработчик загрузки модуля.
        /// </summary>
        /// <param name="kernel">Ninject.Ядро.</param>
        public void OnLoad(IKernel kernel)
        {
            // The kernel is kept in a static property so that code without injection can reach it
            // after load.
            Kernel = kernel;
            // Rebind rather than Bind replaces any earlier binding of IMirerelSubscriptionModule
            // instead of adding a second one.
            kernel.Rebind<IMirerelSubscriptionModule>().To<MirerelSubscriptionWorker>();
        }

        /// <summary>
        /// Обработчик выгрузки модуля.
        /// </summary>
        public void OnUnload(IKernel kernel)
        {
            // Removes the binding that OnLoad registered.
            kernel.Unbind<IMirerelSubscriptionModule>();
        }

        /// <summary>
        /// Обработчик проверки обязательных сервисов.
        /// </summary>
        public void OnVerifyRequiredModules()
        {
        }

        #endregion INinjectModule Members
    }
}
