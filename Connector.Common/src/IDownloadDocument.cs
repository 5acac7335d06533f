/*
 * Module contract for manual download: it lists documents created in a date range, downloads a
 * chosen list, and raises progress events while it works.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Syletro.Eds.Api;

namespace Connector.Common
{
    public interface IDownloadDocument: IUserModule
    {
        event Action<string, int?, int?, bool> ProgressbarActivityManualDownload;
        event Action ProgressbarStepManualDownload;

        void ManualDownloadDocuments(List<Document> documents, CancellationToken cancellationToken);
        List<Document> GetDocumentsForManualDownload(DateTime createdFrom, DateTime createdTo, CancellationToken cancellationToken);
    }
}
