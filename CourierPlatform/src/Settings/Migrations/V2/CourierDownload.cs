/*
 * Version 2 download settings, read from the old file and copied field by field into the current
 * Download.Ticket and Download.Document. The form strings are parsed into the DocumentForm enum.
 * The Use* flags become ByContragents, ByTypeCode and ByTypeCodesPriority. The list properties can
 * be null when their XML elements are absent, and the migration then skips them.
 */
namespace CourierPlatform.Settings.Migrations.V2
{
    using System;
    using System.Collections.Generic;
    using Connector.Common.Settings;

    [System.Serializable]
    public class CourierDownload
    {
        public List<Contragent> Contragents { get; set; }

        /// <summary>
        /// Enum name as text. If it does not parse, the migrated form falls back to the enum's
        /// default value.
        /// </summary>
        public string DocumentForm { get; set; }

        public List<string> DownloadDocumentFilter { get; set; }

        public List<string> DownloadDocumentPriority { get; set; }

        public string DownLoadPath { get; set; }

        public bool Enabled { get; set; }

        public string ExternPathMask { get; set; }

        public string FileNameMask { get; set; }

        public bool IsDocflowCompleted { get; set; }

        public bool IsLoadTickets { get; set; }

        public bool IsPdf { get; set; }

        public bool IsProtocol { get; set; }

        public bool IsSign { get; set; }

        public DateTime StartDateFrom { get; set; }

        public DateTime StartDateTo { get; set; }

        /// <summary>
        /// Text form of the ticket format, parsed the same way as DocumentForm.
        /// </summary>
        public string TicketForm { get; set; }

        public string TicketNameMask { get; set; }

        public string TicketsPath { get; set; }

        /// <summary>
        /// Copied straight to ByContragents in the version 2 to 3 step. The version 0 step also
        /// sets it to true when contragents exist.
        /// </summary>
        public bool UseDownloadContragentsFilter { get; set; }

        public bool UseDownloadDocumentFilter { get; set; }

        public bool UseDownloadDocumentPriority { get; set; }
    }
}
