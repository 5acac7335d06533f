using Connector.Common;
using Connector.Common.Settings;

namespace CourierPlatform.Core.Interfaces
{
    /// <summary>
    /// Builds the document and ticket downloader for one account.
    /// </summary>
    public interface IDownloadDocumentFactory
    {
        /// <summary>
        /// Создает экземпляр класса для загрузки документов/квитанций
        /// </summary>
        IDownloadDocument GetDownloadDocument(Account account);
    }
}
