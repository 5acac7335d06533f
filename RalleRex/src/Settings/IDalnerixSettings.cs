/*
 * Defines the module's exchange settings: the period and server timeout, filters for receiving
 * documents, received-file name masks (a default plus one per document type), and an optional
 * priority list of type codes. UpdateSettings is the single action member.
 */
using System.Collections.Generic;

namespace RalleRex.Settings
{
    public interface IDalnerixSettings
    {
        string Version { get; }
        int ExchangePeriod { get; set; }
        int ServerTimeout { get; set; }
        bool ReceiveOnlyNewDocuments { get; set; }
        bool ChangeReceiveDocStatus { get; set; }
        List<DocumentTypeMaskFileName> NameReceivedFileMasksByDocumentType { get; set; }
        string NameReceivedFileMask { get; set; }
        bool ByTypeCodesPriority { get; set; }
        List<string> TypeCodesPriority { get; set; }
        void UpdateSettings();
    }
}
