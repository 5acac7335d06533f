using Connector.Common.Core;
using System;
using System.Collections.Generic;

using Syletro.Eds.Api;

namespace Connector.Common
{
    /// <summary>
    /// Local SQLite store that tracks downloaded documents, their files and the events received for
    /// them.
    /// </summary>
    public interface ISqliteDatabase : IDisposable
    {
        /// <summary>
        /// Добавить в таблицу downloaded_files информацию по скачанным файлам документа.
        /// </summary>
        /// <param name="documentId">Идентификатор документа</param>
        /// <param name="downloadedFileType">Тип скачанного файла</param>
        /// <param name="originalFileName">Исходное имя скачанного файла (если имя файла формируется из документа, то оставить null)</param>
        /// <param name="localFullFileName">Полный путь локального имени скачанного файла (если null - значит файл не был скачан по каким-то причинам)</param>
        void AddDownloadedFileInfo(long documentId, DownloadedFileType downloadedFileType, string originalFileName, string localFullFileName);

        /// <summary>
        /// Closes the connection to the database file.
        /// </summary>
        void CloseConnection();

        /// <summary>
        /// Checks the database and prepares it for use; call it before reading or writing data.
        /// </summary>
        void CheckAndPrepare();

        /// <summary>
        /// Removes a document with the given id from the table of documents whose status is
        /// tracked.
        /// </summary>
        void DeleteDocumentWithTrackingStatus(long id);

        /// <summary>
        /// Deletes events that are already marked as processed.
        /// </summary>
        void DeleteProcessedEvents();

        /// <summary>
        /// Вернуть DocDetailsId записи из таблицы documentsToProcess, LocalFullFileName которой имеет указанное значение.
        /// </summary>
        List<long> GetDocumentIds(string localFullFileName);

        /// <summary>
        /// Вернуть информацию по скачанным файлам документа.
        /// </summary>
        /// <param name="documentId">Идентификатор документа</param>
        /// <param name="downloadedFileType">Тип скачанного файла</param>
        List<DownloadedFileInfo> GetDownloadedFilesInfo(long documentId, DownloadedFileType downloadedFileType);

        /// <summary>
        /// Вернуть события по документам (eventNew)
        /// </summary>
        List<DocumentEvent> GetNewEvents();

        /// <summary>
        /// Вернуть события по документам (eventProcessed)       
        /// </summary>
        List<DocumentEvent> GetProcessedEvents();

        /// <summary>
        /// Returns the events received for documents.
        /// </summary>
        List<DocumentEvent> GetReceivedEvents();

        /// <summary>
        /// Добавить в в базу данных сведения о скаченном файле. Должна
        /// вызываться при скачивании файлов, добавленных пользователем с
        /// вэб-интерфейса.
        /// </summary>
        /// <param name="id">Id документа</param>
        /// <param name="fullFileName">Имя скачанного файла документа</param>
        /// <param name="form">Форма документа</param>
        void InsertDocument(long id, string fullFileName, TableType tableType, DocumentForm form);

        /// <summary>
        /// Добавить в базу данных сведения о событиях по документам.
        /// </summary>
        /// <returns>True, новые записи добавлены успешно, false - новые записи отсутствуют</returns>
        bool InsertDocumentEvents(DocumentEvent[] documentEvents);

        /// <summary>
        /// Добавить документ в таблицу документов с отслеживаемыми статусами.
        /// </summary>
        void InsertDocumentForTrackingStatus(long id, string fullFileName);

        /// <summary>
        /// Returns the documents whose status is being tracked.
        /// </summary>
        List<IDocumentForTrackingStatusData> SelectDocumentsForTrackingStatusData();

        /// <summary>
        /// Marks the event with the given id as processed; DeleteProcessedEvents later removes it.
        /// </summary>
        void SetEventProcessed(long id);

        /// <summary>
        /// Sets the table name prefix from the connector login, which keeps data for different
        /// logins in separate tables. Call it before any queries that use those tables.
        /// </summary>
        void SetTableNamePrefix(string connectorLogin);

        /// <summary>
        /// Перенос данных, загруженных из Oracle, из временных таблиц в окончательные таблицы
        /// с последующей очисткой временных таблиц.
        /// </summary>
        bool TransferLoadedFiles();

        /// <summary>
        /// Stores the id of the last event handled for a tracked document.
        /// </summary>
        void UpdateLastEventIdForDocumentWithTrackingStatus(long docId, long eventId);
    }
}
