namespace Connector.Modules.SignBuyerTitleModule
{
    #region import

    using Core;
    using Ninject;
    using Ninject.Infrastructure;
    using Ninject.Modules;

    #endregion

    /// <summary>
    /// Модуль подписания титула пользователя
    /// </summary>
    public class SignBuyerTitleModule : INinjectModule, IHaveKernel
    {
        #region Implementation of IHaveKernel

        /// <summary>
        /// Ядро ниндзя
        /// </summary>
        public static IKernel Kernel { get; set; }

        /// <summary>
        /// Возможность получить ядро ниндзя
        /// </summary>
        IKernel IHaveKernel.Kernel => Kernel;

        #endregion

        #region Implementation of INinjectModule

        /// <summary>
        /// Имя модуля
        /// </summary>
        public string Name => "Модуль подписание титула";
        
        /// <summary>
        /// The load.
        /// </summary>
        public void OnLoad(IKernel kernel)
        {
            // Kept in a static property so code outside the kernel can reach it. A later load
            // replaces it for every instance.
            Kernel = kernel;

            // Ninject binds transient by default, so each resolve of ISignBuyerTitleModule builds
            // a new SignBuyerTitleProcess.
            kernel.Bind<ISignBuyerTitleModule>().To<SignBuyerTitleProcess>();
        }

        /// <summary>
        /// The unload.
        /// </summary>
        public void OnUnload(IKernel kernel)
        {
            // Removes the binding added in OnLoad.
            kernel.Unbind<ISignBuyerTitleModule>();
        }

        /// <summary>
        /// The verify required modules.
        /// </summary>
        public void OnVerifyRequiredModules()
        {
        }

        #endregion
    }
}
