/*
 * Module giving a database connection and recording a document id with its file name.
 */
namespace Connector.Common
{
    public interface IFactoringWrapper : IUserModule
    {
        string LoginName { get; set; }

        IConnection DataBaseConnection();

        void InsertData(long documentId, string fileName);

        void Dispose();
    }
}
