using Connector.Modules.Valrolia;
using Connector.Modules.Valrolia.Core;
using Connector.Modules.Valrolia.UI;
using Ninject;
using Ninject.Modules;

namespace Connector.Modules.Valrolia
{
    /// <summary>
    /// Модуль обработки документов Valrolia
    /// </summary>
    public class ValroliaModule : INinjectModule
    {
        /// <summary>
        /// Название компании
        /// </summary>
        public const string CompanyName = "Valrolia";

        /// <summary>
        /// Ядро Ninject
        /// </summary>
        public static IKernel Kernel { get; set; }

        /// <summary>
        /// Explicit IHaveKernel member that returns the static Kernel, so it stays null until
        /// OnLoad has run.
        /// </summary>
        IKernel Ninject.Infrastructure.IHaveKernel.Kernel
        {
            get { return Kernel; }
        }

        /// <summary>
        /// Имя модуля.
        /// </summary>
        public string Name
        {
            // Ninject keys the module by this text, so changing the wording changes the
            // registered name.
            get { return $"Модуль обработки документов для {CompanyName}"; }
        }

        /// <summary>
        /// Инициализация контекста
        /// </summary>
        /// <param name="kernel">Ядро ninject</param>
        public void OnLoad(IKernel kernel)
        {
            // Stored statically because SettingControl resolves through it in its constructor. The
            // module must be loaded before that control is created. Rebind replaces any earlier
            // IValroliaModule binding.
            Kernel = kernel;

            //Перезагрузим модуль обработки
            Kernel.Rebind<IValroliaModule>().To<ValroliaDocumentProcessModule>();
        }

        /// <summary>
        /// Выполняется при выгрузке модуля.
        /// </summary>
        /// <param name="kernel"></param>
        public void OnUnload(IKernel kernel)
        {
            kernel.Unbind<IValroliaModule>();
        }

        public void OnVerifyRequiredModules()
        {
        }
    }
}
