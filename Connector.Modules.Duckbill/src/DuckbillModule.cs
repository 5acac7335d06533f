using Syletro.Eds.Api;
using Ninject;
using Ninject.Infrastructure;
using Ninject.Modules;

namespace Connector.Modules.Duckbill
{
    /// <summary>
    /// Модуль обработки УПД и УКД.
    /// </summary>
    public class DuckbillModule : INinjectModule, IHaveKernel
    {
        /// <summary>
        /// Интерфейс передачи контекста внедрения зависимостей.
        /// </summary>
        public static IKernel Kernel { get; set; }

        /// <summary>
        /// Интерфейс передачи контекста внедрения зависимостей.
        /// </summary>
        IKernel IHaveKernel.Kernel => Kernel;

        /// <summary>
        /// Имя модуля.
        /// </summary>
        public string Name => "Модуль обработки УПД и УКД для компании Ромашка";

        /// <summary>
        /// Загрузка модуля.
        /// </summary>
        /// <param name="kernel">Интерфейс реализующий внедрение зависимостей.</param>
        public void OnLoad(IKernel kernel)
        {
            // The kernel is kept in a static property so every instance and the IHaveKernel view
            // share the one passed to the latest load.
            Kernel = kernel;
            // Rebind replaces any earlier binding of IDuckbillModule, so loading the module again
            // does not add a second implementation.
            kernel
                .Rebind<IDuckbillModule>()
                .To<Core.DuckbillProcess>();
        }

        /// <summary>
        /// Выгрузка модуля.
        /// </summary>
        /// <param name="kernel">Интерфейс реализующий внедрение зависимостей.</param>
        public void OnUnload(IKernel kernel)
        {
            // Removes the binding added in OnLoad; the kernel itself removes the module by Name.
            kernel.Unbind<IDuckbillModule>();
        }

        /// <summary>
        /// Проверка необходимых модулей.
        /// </summary>
        public void OnVerifyRequiredModules()
        {
        }
    }
}
