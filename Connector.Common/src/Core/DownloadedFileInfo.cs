/*
 * Record of one downloaded file: its document id, file kind, original and local full names, and
 * download time.
 */
using System;

namespace Connector.Common.Core
{
    public class DownloadedFileInfo
    {
        public long DocumentId { get; set; }
        public DownloadedFileType DownloadedFileType { get; set; }
        public string OriginalFileName { get; set; }
        public string LocalFullFileName { get; set; }
        public DateTime DownloadedDate { get; set; }
    }
}
