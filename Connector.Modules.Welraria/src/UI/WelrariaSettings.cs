using System.Diagnostics.CodeAnalysis;

namespace Connector.Modules.Welraria.UI
{
    /// <summary>
    /// Настройки модуля.
    /// </summary>
    public class WelrariaSettings
    {
        /// <summary>
        /// Наименование организации
        /// </summary>
        public const string CompanyName = "Альфаресурс";

        /// <summary>
        /// Маска названия выгружаемых архивов с описью документов.
        /// </summary>
        [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
        public string CatalogMask { get; set; }
        /// <summary>
        /// Маска названия выгружаемых архивов с документами.
        /// </summary>
        [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
        public string DocumentMask { get; set; }

        /// <summary>
        /// Путь выгрузки документов.
        /// </summary>
        public string DocumentPath { get; set; }
        /// <summary>
        /// Путь выгрузки квитанций.
        /// </summary>
        public string TicketPath { get; set; }

        /// <summary>
        /// When false, Process still marks every matching document and receipt event as processed
        /// but saves no files. The value is reread from the settings file on each run.
        /// </summary>
        public bool EnableProcess { get; set; }

        /// <summary>
        /// Маска названия выгружаемых архивов с квитанциями.
        /// </summary>
        [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
        public string TicketMask { get; set; }
    }
}
