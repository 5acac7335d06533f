namespace Connector.Common
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Windows.Forms;

    using Syletro.Eds.Core;

    /// <summary>
    /// Интерфейс пользовательского модуля
    /// </summary>
    public interface IUserModule : IDisposable
    {
        /// <summary>
        /// Имя модуля
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Окно с настройками
        /// </summary>
        UserControl UserControl { get; }

        /// <summary>
        /// Есть ли собственные настройки у модуля, если да, 
        /// то вызывается метод InitSettings декоратора настроек
        /// </summary>
        bool HasOwnSettings { get; }

        /// <summary>
        /// Использует ли модуль подписку на события документа
        /// </summary>
        bool UseSubscription { get; }

        /// <summary>
        /// Список типов событий документа
        /// </summary>
        List<DocumentEventType> EventTypes { get; }

        /// <summary>
        /// Обработчик
        /// </summary>
        void Process(CancellationToken cancellationToken);

        /// <summary>
        /// Обработка события документа
        /// </summary>
        void EventProcessed();

        /// <summary>
        /// Далее инициализация делается через внуреннюю переменную
        /// </summary>
        void Init(IClientWrapper clientWrapper);
    }
}
