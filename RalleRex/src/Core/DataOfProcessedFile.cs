using System;
using Connector.Common;

namespace RalleRex.Core
{
    /// <summary>
    /// Record of one file handed to the server: its path, relation, submission handle and server response code.
    /// </summary>
    public class DataOfProcessedFile
    {
        public DataOfProcessedFile(string fileFullName, IRelation rel, string submissionHandle, int serverResponse = 1)
        {
            FileFullName = fileFullName;
            Relation = rel;
            SubmissionHandle = submissionHandle;
            Time = DateTime.Now;
            ServerResponse = serverResponse;
        }

        public string FileFullName { get; set; }
        public IRelation Relation { get; set; }
        public string SubmissionHandle { get; set; }
        public DateTime Time { get; set; }
        public int ServerResponse { get; set; }
    }
}
