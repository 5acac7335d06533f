/*
 * Ninject module that, when loaded, keeps the kernel in a static property and binds IMirerelUpload
 * to MirerelUpload. Unloading and module verification do nothing.
 */
using Ninject;
using Ninject.Infrastructure;
using Ninject.Modules;

namespace Connector.Modules.MirerelUpload
{
    public class MirerelUploadModule : INinjectModule, IHaveKernel
    {
        public const string CompanyName = "Telverel";

        public static IKernel Kernel { get; set; }

        public void OnLoad(IKernel kernel)
        {
            Kernel = kernel;
            // Rebind replaces any existing IMirerelUpload binding instead of adding a second one.
            kernel.Rebind<IMirerelUpload>().To<MirerelUpload>();
        }

        public void OnUnload(IKernel kernel)
        {
        }

        public void OnVerifyRequiredModules()
        {
        }

        public string Name
        {
            get { return "Модуль загрузки документов для Telverel"; }
        }
        /// <summary>
        /// Explicit interface member that returns the same static kernel set in OnLoad.
        /// </summary>
        IKernel IHaveKernel.Kernel
        {
            get { return Kernel; }
        }

    }
}
