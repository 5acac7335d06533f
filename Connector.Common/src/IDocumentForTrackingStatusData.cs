/*
 * Row for a tracked document: id, full file name and last event id.
 */
namespace Connector.Common
{
    public interface IDocumentForTrackingStatusData
    {
        long Id { get; set; }
        string FullFileName { get; set; }
        long LastEventId { get; set; }
    }
}
