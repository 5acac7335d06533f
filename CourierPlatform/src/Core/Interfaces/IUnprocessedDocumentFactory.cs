using Connector.Common;

namespace CourierPlatform.Core.Interfaces
{
    /// <summary>
    /// Builds the reader of unprocessed documents and tickets for one connection.
    /// </summary>
    public interface IUnprocessedDocumentFactory
    {
        /// <summary>
        /// Создает экземпляр класса для получения неотработанных документов/квитанций
        /// </summary>
        IUnprocessedDocument GetUnprocessedDocument(IClientWrapper clientWrapper);
    }
}
