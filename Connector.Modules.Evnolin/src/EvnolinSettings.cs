using Connector.Modules.Evnolin.UI.Settings;

namespace Connector.Modules.Evnolin
{
    /// <summary>
    ///     Настройки модуля.
    /// </summary>
    public class EvnolinSettings
    {
        /// <summary>
        /// Название компании.
        /// </summary>
        public const string CompanyName = "Слата";
        /// <summary>
        /// Формат даты документеа APERAK.
        /// </summary>
        public const string FormatDate = "dd.MM.yyyy";

        /// <summary>
        ///     Путь к папке с апераками.
        /// </summary>
        public string AperakFolder { get; set; }

        /// <summary>
        ///     Включение обработки аперака.
        /// </summary>
        public bool EnableProcess { get; set; }

        /// <summary>
        ///     Настройки обработки УПД.
        /// </summary>
        public DocumentTypeCode Upd { get; set; } = new DocumentTypeCode();
    }
}
