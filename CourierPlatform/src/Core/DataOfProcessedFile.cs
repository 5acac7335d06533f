/*
 * Plain record of one processed file: its path, relation and submission handle, a ServerResponse
 * code that defaults to 1, and Time, stamped with the local clock when the record is created.
 */
namespace CourierPlatform.Core
{
    using Connector.Common;
    using System;

    public class DataOfProcessedFile
    {
        public DataOfProcessedFile(
          string fileFullName,
          IRelation rel,
          string submissionHandle,
          int serverResponse = 1)
        {
            FileFullName = fileFullName;
            Relation = rel;
            SubmissionHandle = submissionHandle;
            Time = DateTime.Now;
            this.ServerResponse = serverResponse;
        }

        public string FileFullName { get; set; }

        public IRelation Relation { get; set; }

        public string SubmissionHandle { get; set; }

        public DateTime Time { get; set; }

        public int ServerResponse { get; set; }
    }
}
