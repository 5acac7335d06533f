namespace Connector.Common.Settings
{
    /// <summary>
    /// Отклоенние документов из папки In.
    /// </summary>
    public class CourierReject
    {
        /// <summary>
        /// Включено ли отклонение документов в папке In.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// папка в которой сохраняются отклоненные документы.
        /// </summary>
        public string Path { get; set; }
    }
}
