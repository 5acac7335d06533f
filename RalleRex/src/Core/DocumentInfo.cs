/*
 * Holds one item of the server's XML list of documents to receive. Each property is read from the
 * child element with the matching hyphenated name and trimmed, and receive-date fills ReceiveData.
 * An element that is missing leaves its property null, so callers must allow for nulls.
 */
using System.Xml;

namespace RalleRex.Core
{
    /// <summary>
    /// One document of the server's list of documents to receive.
    /// </summary>
    public class DocumentInfo
    {
        public string DocumentControlNumber { get; set; }
        public string DocumentDate { get; set; }
        public string DocumentNumber { get; set; }
        public string DocumentStandart { get; set; }
        public string DocumentStatus { get; set; }
        public string DocumentTest { get; set; }
        public string DocumentType { get; set; }
        public string DocumentVersion { get; set; }
        public string PartnerIln { get; set; }
        public string ReceiveData { get; set; }
        public string TrackingID { get; set; }

        /// <summary>
        /// Relative XPath names, so the node must be the item element itself, not the list that
        /// contains it.
        /// </summary>
        public DocumentInfo(XmlNode n)
        {
            PartnerIln = n.SelectSingleNode("partner-iln")?.InnerText.Trim();
            TrackingID = n.SelectSingleNode("tracking-id")?.InnerText.Trim();
            DocumentType = n.SelectSingleNode("document-type")?.InnerText.Trim();
            DocumentVersion = n.SelectSingleNode("document-version")?.InnerText.Trim();
            DocumentStandart = n.SelectSingleNode("document-standard")?.InnerText.Trim();
            DocumentTest = n.SelectSingleNode("document-test")?.InnerText.Trim();
            DocumentStatus = n.SelectSingleNode("document-status")?.InnerText.Trim();
            DocumentNumber = n.SelectSingleNode("document-number")?.InnerText.Trim();
            DocumentDate = n.SelectSingleNode("document-date")?.InnerText.Trim();
            DocumentControlNumber = n.SelectSingleNode("document-control-number")?.InnerText.Trim();
            ReceiveData = n.SelectSingleNode("receive-date")?.InnerText.Trim();
        }

        /// <summary>
        /// Leaves every property null, for callers that fill the properties themselves.
        /// </summary>
        public DocumentInfo()
        {
        }
    }
}
