namespace Connector.Common
{
    /// <summary>
    /// Auto-signing of incoming documents.
    /// </summary>
    public interface IAutoSigner : IUserModule
    {
    }

    /// <summary>
    /// Auto-signing of incoming tickets.
    /// </summary>
    public interface IAutosignerTickets : IUserModule
    {
    }

    /// <summary>
    /// Upload of documents from the account folders.
    /// </summary>
    public interface IUpload : IUserModule
    {
    }

    /// <summary>
    /// Upload of signed tickets and replies.
    /// </summary>
    public interface IUploadTicket : IUserModule
    {
    }

    /// <summary>
    /// Download of tickets.
    /// </summary>
    public interface IDownloadTicket : IUserModule
    {
    }

    /// <summary>
    /// Monitoring of the statuses of sent documents.
    /// </summary>
    public interface IStatusMonitoring : IUserModule
    {
    }
}
