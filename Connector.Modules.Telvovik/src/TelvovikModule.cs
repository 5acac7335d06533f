using Ninject;
using Ninject.Infrastructure;
using Ninject.Modules;

#pragma warning disable S1118

namespace Connector.Modules.Telvovik
{
    /// <summary>
    /// Модуль обработки УПД и УКД для компании Данон.
    /// </summary>
    public class TelvovikModule : INinjectModule, IHaveKernel
    {
        /// <summary>
        /// Backing-field for Kernel.
        /// </summary>
        private static IKernel _kernel;

        /// <summary>
        /// Ядро.
        /// </summary>
        public static IKernel Kernel => _kernel;

        /// <inheritdoc />
        IKernel IHaveKernel.Kernel => Kernel;

        /// <inheritdoc />
        public string Name => "Модуль обработки УПД и УКД для компании Данон";

        /// <inheritdoc />
        public void OnLoad(IKernel kernel)
        {
            // The kernel is kept in a static field so code that is not resolved through Ninject
            // can still reach it through Kernel.
            _kernel = kernel;
            // Rebind replaces any earlier binding of ITelvovikModule, so loading this module again
            // never leaves two competing bindings.
            kernel.Rebind<ITelvovikModule>().To<Core.TelvovikProcess>();
        }

        /// <inheritdoc />
        public void OnUnload(IKernel kernel)
        {
            kernel.Unbind<ITelvovikModule>();
        }

        /// <inheritdoc />
        public void OnVerifyRequiredModules()
        {
        }
    }
}
