/*
 * Module settings serialized to HSettings.xml: enable flag, download folder, ticket-name mask.
 */
namespace Connector.Modules.Talnerex.UI
{
    public class TalnerexSettings
    {
        public bool EnableProcess { get; set; }

        public string DownLoadFilePath { get; set; }

        public string TicketNameMask { get; set; }
    }
}
