// Stand-in for the Ninject container, written from this project's callers; not the real library.
using Ninject.Syntax;

namespace Ninject.Infrastructure
{
    public interface IHaveKernel
    {
        IKernel Kernel { get; }
    }
}

namespace Ninject.Modules
{
    using Ninject.Infrastructure;

    public interface INinjectModule : IHaveKernel
    {
        string Name { get; }
        void OnLoad(IKernel kernel);
        void OnUnload(IKernel kernel);
        void OnVerifyRequiredModules();
    }

    public abstract class NinjectModule : INinjectModule
    {
        public IKernel Kernel { get; private set; }

        public virtual string Name => GetType().FullName;

        public abstract void Load();

        public void OnLoad(IKernel kernel)
        {
            Kernel = kernel;
            Load();
        }

        /// <summary>
        /// Unlike Ninject, no Unload hook runs and the module's bindings stay in the kernel.
        /// </summary>
        public void OnUnload(IKernel kernel) => Kernel = null;

        public void OnVerifyRequiredModules() { }

        public IBindingToSyntax<T> Rebind<T>() => Kernel.Rebind<T>();
    }
}
