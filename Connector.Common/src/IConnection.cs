/*
 * Local database contract. It stores downloaded documents and their file names, documents whose
 * status is tracked along with the last event id seen, document events kept in new, received and
 * processed lists, and records of downloaded files per document.
 */
using System;
using System.Collections.Generic;
using Syletro.Eds.Api;
using Connector.Common.Core;

namespace Connector.Common
{
    public interface IConnection : IDisposable
    {
        void CloseConnection();

        void DeleteDocumentWithTrackingStatus(long id);

        void DeleteProcessedEvents();

        /// <summary>
        /// Returns a list, so one file name can map to several document ids.
        /// </summary>
        List<long> GetDocumentIds(string localFullFileName);

        List<DocumentEvent> GetNewEvents();

        List<DocumentEvent> GetProcessedEvents();

        List<DocumentEvent> GetReceivedEvents();

        void InsertDocument(long id, string fullFileName, TableType tableType, DocumentForm form);

        bool InsertDocumentEvents(DocumentEvent[] documentEvents);

        void InsertDocumentForTrackingStatus(long id, string fullFileName);

        List<IDocumentForTrackingStatusData> SelectDocumentsForTrackingStatusData();

        void SetEventProcessed(long id);

        /// <summary>
        /// Stores the newest event id handled for a tracked document, the value read back as
        /// LastEventId in IDocumentForTrackingStatusData.
        /// </summary>
        void UpdateLastEventIdForDocumentWithTrackingStatus(long docId, long eventId);

        void AddDownloadedFileInfo(long documentId, DownloadedFileType downloadedFileType, string originalFileName, string localFullFileName);
        
        List<DownloadedFileInfo> GetDownloadedFilesInfo(long documentId, DownloadedFileType downloadedFileType);
    }
}
