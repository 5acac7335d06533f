/*
 * Decides which document statuses end status monitoring; any status not listed in the switch
 * counts as not final.
 */
using Syletro.Eds.Core;

namespace CourierPlatform.Core.Courier
{
    public partial class StatusMonitoring
    {
        /// <summary>
        /// Статусы, после которых документооборот по документу не продолжается и слежение прекращается.
        /// </summary>
        internal static bool IsFinalStatus(DocumentStatus status)
        {
            switch (status)
            {
                case DocumentStatus.Signed:
                case DocumentStatus.Accepted:
                case DocumentStatus.Rejected:
                case DocumentStatus.Revoked:
                case DocumentStatus.AcceptedAvoidance:
                case DocumentStatus.Archive:
                case DocumentStatus.Finished:
                case DocumentStatus.Canceled:
                    return true;
                // Any unlisted status, Draft included, returns false and keeps the document
                // tracked.
                default:
                    return false;
            }
        }
    }
}
