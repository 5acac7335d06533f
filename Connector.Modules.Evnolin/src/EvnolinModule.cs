/*
 * Ninject module that binds IEvnolinModule to EvnolinProcess on load and removes that binding on
 * unload.
 */
using Ninject;
using Ninject.Infrastructure;
using Ninject.Modules;
using Connector.Modules.Evnolin.Core;
using Connector.Common;

namespace Connector.Modules.Evnolin
{
    /// <summary>
    ///     DI контейнер.
    ///     Регистация реализаций для внутренних интерфейсов.
    /// </summary>
    public class EvnolinModule : INinjectModule, IHaveKernel
    {
        /// <summary>
        /// Assigned in OnLoad and read statically by the SettingControl constructor to resolve
        /// ISettingsDecorator, so this module must be loaded before that control is created.
        /// </summary>
        public static IKernel Kernel { get; private set; }
        IKernel IHaveKernel.Kernel => Kernel;

        /// <inheritdoc />
        public string Name => "Модуль обработки УПД для компании Слата";

        public void OnLoad(IKernel kernel)
        {
            Kernel = kernel;
            // Rebind replaces any earlier IEvnolinModule binding.
            Kernel.Rebind<IEvnolinModule>().To<EvnolinProcess>();
        }

        public void OnUnload(IKernel kernel) => kernel.Unbind<IEvnolinModule>();

        public void OnVerifyRequiredModules()
        {
        }
    }
}
