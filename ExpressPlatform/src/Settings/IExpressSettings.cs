/*
 * Contract for the module's exchange settings: timing, server, receive options, file name masks,
 * document type priority and Prizma settings, with Version read-only.
 */
using System.Collections.Generic;
using ExpressPlatform.Settings.Prizma;

namespace ExpressPlatform.Settings
{
    public interface IExpressSettings
    {
        public string Version { get; }
        public int ExchangePeriod { get; set; }
        public string ServerAddress { get; set; }
        public bool ReceiveOnlyNewDocuments { get; set; }
        public bool ChangeReceiveDocStatus { get; set; }
        public string NameReceivedFileMask { get; set; }
        /// <summary>
        /// Per-document-type masks held alongside the single NameReceivedFileMask.
        /// </summary>
        public List<DocumentTypeMaskFileName> NameReceivedFileMasksByDocumentType { get; set; }
        public int ServerTimeout { get; set; }
        public bool ByTypeCodesPriority { get; set; }
        public List<string> TypeCodesPriority { get; set; }
        public PrizmaSettings PrizmaSettings { get; set; }
        void UpdateSettings();
    }
}
