/*
 * Ninject module that binds IPelroRoModule to PelroRoDocumentProcess and keeps the loading kernel
 * in a static property.
 */
namespace Connector.Modules.PelroRo
{
    using Connector.Modules.PelroRo.Core;
    using Ninject;
    using Ninject.Modules;
    public class PelroRoModule : INinjectModule, Ninject.Infrastructure.IHaveKernel
    {
        /// <summary>
        /// Shared by all instances. It stays null until OnLoad runs and is not cleared by OnUnload.
        /// </summary>
        public static IKernel Kernel { get; private set; }

        /// <summary>
        /// The explicit interface member returns the same static kernel, so it also gives null
        /// before loading.
        /// </summary>
        IKernel Ninject.Infrastructure.IHaveKernel.Kernel
        {
            get
            {
                return Kernel;
            }
        }

        #region INinjectModule Members
        public string Name => "Модуль обработки УПД и УКД для компании Северная Звезда";

        public void OnLoad(IKernel kernel)
        {
            Kernel = kernel;

            // Rebind drops any earlier binding for IPelroRoModule, so loading again leaves a
            // single binding.
            Kernel.Rebind<IPelroRoModule>().To<Core.PelroRoDocumentProcess>();
           
        }
        public void OnUnload(IKernel kernel)
        {
            kernel.Unbind<IPelroRoModule>();
        }
        public void OnVerifyRequiredModules()
        {

        }
        #endregion INinjectModule Members

    }
}
