using System.Collections.Generic;
using System.Threading;
using Ninject;

namespace Connector.Common
{
    /// <summary>
    ///   Интерфейс модуля системы
    /// </summary>
    public interface IConnectorModule
    {
        /// <summary>
        ///   Имя модуля
        /// </summary>
        string Name { get; }

        /// <summary>
        ///   Получить список роутеров реализованных модулем
        /// </summary>
        IEnumerable<IRouter> GetRouterList();

        /// <summary>
        ///   Загрузка модуля
        /// </summary>
        void OnLoad(IKernel kernel);

        /// <summary>
        ///   Проверка зависимостей модуля
        /// </summary>
        void OnVerifyRequiredModules();

        /// <summary>
        ///   Выгрузка модуля
        /// </summary>
        void OnUnload(IKernel kernel);

        /// <summary>
        /// Запустить циклы.
        /// </summary>
        void StartLoops(CancellationToken cancellationToken);
    }
}
