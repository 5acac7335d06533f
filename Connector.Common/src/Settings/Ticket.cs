namespace Connector.Common.Settings
{
    /// <summary>
    /// Фильтр загрузки протоколов.
    /// </summary>
    public sealed class Ticket : BaseSettings
    {
        /// <summary>
        /// Путь для сохранения\чтения файлов.
        /// </summary>
        public string Path { get; set; }
    }
}
