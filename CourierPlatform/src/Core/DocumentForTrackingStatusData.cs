/*
 * Mutable data holder for a document whose status is tracked: its id, file path and last event id.
 */
namespace CourierPlatform.Core
{
    using Connector.Common;
    public class DocumentForTrackingStatusData : IDocumentForTrackingStatusData
    {
        public long Id { get; set; }

        public string FullFileName { get; set; }

        public long LastEventId { get; set; }
    }
}
