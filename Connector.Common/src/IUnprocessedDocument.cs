namespace Connector.Common
{
    using System;
    using System.Threading;

    using Syletro.Eds.Api;

    using System.Collections.Generic;

    /// <summary>
    /// Интерфейс класса с неудачной обработкой <see cref="ISendDocument"/>
    /// </summary>
    public interface IUnprocessedDocument : IDisposable
    {
        /// <summary>
        /// Получает организацию
        /// </summary>
        /// <param name="inn">Инн</param>
        /// <param name="kpp">Кпп</param>
        /// <returns>Компания</returns>
        Company GetCompany(string inn, string kpp);

        /// <summary>
        /// Fetches documents matching the filter; the cancellation token lets a long load stop
        /// early. The result feeds GetNewDocumentsEvents, so the two calls run in that order.
        /// </summary>
        List<Document> GetDocuments(ApiDocumentFilter filter, CancellationToken cancellationToken);

        /// <summary>
        /// Получает новые события документа
        /// </summary> 
        /// <param name="documents">Список документов</param>
        /// <param name="cancellationToken">Токен отмены</param>
        List<DocumentEvent> GetNewDocumentsEvents(List<Document> documents, CancellationToken cancellationToken);

        /// <summary>
        /// Вставляет события для текущего коннектора
        /// </summary>
        /// <param name="documentEvents">События документов</param>
        bool InsertDocumentEvents(List<DocumentEvent> documentEvents);
    }
}
