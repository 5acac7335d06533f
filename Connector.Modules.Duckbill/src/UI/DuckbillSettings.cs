namespace Connector.Modules.Duckbill.UI
{
    /// <summary>
    /// Настройки.
    /// </summary>
    public class DuckbillSettings
    {
        /// <summary>
        /// Должностные обязанности.
        /// </summary>
        public const string Authority = "Должностные обязанности";

        /// <summary>
        /// Формат даты.
        /// </summary>
        public const string FormatDate = "yyyy-MM-dd";

        /// <summary>
        /// Наименование компании.
        /// </summary>
        public const string CompanyName = "Ромашка";

        /// <summary>
        /// Путь директории с апераками.
        /// </summary>
        public string AperakFolder { get; set; }

        /// <summary>
        /// Включить обработку аперака.
        /// </summary>
        public bool EnableProcess { get; set; }
    }
}
