/*
 * Decides for PrineToProcess whether a document status ends its workflow. IsFinalStatus returns
 * true for the eight statuses listed and false for every other value.
 */
using Syletro.Eds.Core;

namespace Connector.Modules.PrineTo.Core
{
    public sealed partial class PrineToProcess
    {
        /// <summary>
        /// Статусы, после которых документооборот по документу не продолжается.
        /// </summary>
        private static bool IsFinalStatus(DocumentStatus status)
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
                // Any status not listed, Draft for example, counts as still in progress.
                default:
                    return false;
            }
        }
    }
}
