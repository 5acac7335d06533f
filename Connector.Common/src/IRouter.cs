namespace Connector.Common
{
    using System.Threading;

    using Connector.Common.Settings;

    /// <summary>
    /// Интерфейс роутера
    /// </summary>
    public interface IRouter : System.IDisposable
    {
        /// <summary>
        /// Raised with true when a long operation starts and false when it ends, so a form can show
        /// or hide its progress bar.
        /// </summary>
        event System.Action<bool> ProgressbarActivity;

        /// <summary>
        /// Carries the text shown beside the progress bar while the router works.
        /// </summary>
        event System.Action<string> ProgressbarTextLabel;

        /// <summary>
        /// Информация по обмену и отправка документов
        /// </summary>
        void Exchange(System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Информация по используемой бирже
        /// </summary>
        ExchangePlatform GetExchangePlatform();

        /// <summary>
        /// Синхронизация контрагентов
        /// </summary>
        void SynchRelationship();
    }
}
