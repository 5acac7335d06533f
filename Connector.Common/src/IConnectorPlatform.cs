using System.Threading;
using System.Drawing;
using System.Windows.Forms;

using NLog;
using Ninject;
using Ninject.Syntax;

namespace Connector.Common
{
    public interface IConnectorPlatform
    {
        /// <summary>
        /// Наименование модуля
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Получает UI явл-ся пользовательским контролом для модуля
        /// </summary>
        Control GetUserControl();

        /// <summary>
        /// Извлекает логотип модуля.
        /// </summary>
        Image GetLogo();

        /// <summary>
        /// Выполняется при загрузке модуля.
        /// </summary>
        void OnLoad(IKernel kernel);

        /// <summary>
        /// Выполняется при выгрузке модуля.
        /// </summary>
        void OnUnload(IKernel kernel);

        /// <summary>
        /// Выполняется при проверке требуемых для данного модуля задействованных(связанных) модулей.
        /// </summary>
        void OnVerifyRequiredModules();

        /// <summary>
        /// Запускает задачи во всех своих рабочих потоках выгрузки и загрузки.
        /// </summary>
        void StartToRunLoops(CancellationToken cancellationToken);

        /// <summary>
        /// Выполняет принудительный останов всех своих рабочих потоков выгрузки и загрузки.
        /// </summary>
        void StopToRunLoops();

        /// <summary>
        /// Meant to follow StopToRunLoops, so that shutdown waits for the workers to finish.
        /// </summary>
        void WaitForLoopsToComplete();
    }
}
