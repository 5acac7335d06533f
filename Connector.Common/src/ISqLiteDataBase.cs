namespace Connector.Common
{
    using Connector.Common.Settings;

    /// <summary>
    /// Базовый интерфейс инетерфейтов БД sqlite
    /// </summary>
    public interface ISqLiteDataBase
    {
        /// <summary>
        /// Возвращает подключение
        /// </summary>
        /// <param name="platform">Площадка, создает БД или загружает если есть</param>
        IConnection GetConnection(ExchangePlatform platform, string connectorLogin);
    }

    /// <summary>
    /// Names the tables of the local SQLite store; each value stands for one kind of stored record.
    /// </summary>
    public enum TableType
    {
        /// <summary>
        /// Documents whose status the connector keeps tracking.
        /// </summary>
        DocumentWithTrackingStatus,
        LoadedDocuments,
        FactoringDocument,
        Events,
        DownloadedFiles,
        Document = LoadedDocuments,
        Factoring = FactoringDocument,
        Event = Events,
        DownloadedFile = DownloadedFiles,
        /// <summary>
        /// Factoring documents recorded on sending.
        /// </summary>
        sender = FactoringDocument
    }
}
