/*
 * Value struct of a document's date, path, local id, status and tracker id, all strings.
 */
using Syletro.Eds.Api;

namespace Connector.Common
{
    public struct DocumentMetaData
    {
        public string Date;
        public string FilePath;
        public string LocalID;
        public string Status;
        public string TrackerID;
    }
}
