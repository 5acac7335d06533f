/*
 * Pairs a document with one of its events. Both are set by the constructor and both stay settable
 * afterwards.
 */
namespace CourierPlatform.Core.Courier
{
    using Syletro.Eds.Api;

    public class DocumentEventInfo
    {
        public DocumentEventInfo(Document document, DocumentEvent documentEvent)
        {
            Document = document;
            DocumentEvent = documentEvent;
        }

        public Document Document { get; set; }
        public DocumentEvent DocumentEvent { get; set; }
    }
}
