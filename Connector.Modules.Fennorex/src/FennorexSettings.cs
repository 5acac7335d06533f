namespace Connector.Modules.Fennorex
{
    public class FennorexSettings
    {
        /// <summary>
        /// Given without a dot: SearchFiles prefixes only "*", so this yields the pattern "*xml".
        /// </summary>
        public const string AperakExtension = "xml";

        public const string Authority = "Должностные обязанности";

        public const string CompanyName = "Примертех";

        /// <summary>
        /// ValidationAperak requires StatusDate to match this exactly under invariant culture, so a
        /// day or month without its leading zero fails.
        /// </summary>
        public const string FormatDate = "dd.MM.yyyy";

        /// <summary>
        /// Путь к папке для выгрузки аперака.
        /// </summary>
        public string AperakPath { get; set; }

        /// <summary>
        /// Признак включения генерации и выгрузки аперака.
        /// </summary>
        public bool EnableAperak { get; set; }

        /// <summary>
        /// Признак включения загрузки документов по подписке.
        /// </summary>
        public bool EnableDownloadBySubscription { get; set; }

        /// <summary>
        /// Путь к файлу, в котором хранится соответствия ГЛН.
        /// </summary>
        public string GlnFilePath { get; set; }
    }
}
