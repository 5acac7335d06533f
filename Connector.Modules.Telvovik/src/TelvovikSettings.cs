using System.Collections.Generic;

#pragma warning disable S4487
#pragma warning disable SA1202

namespace Connector.Modules.Telvovik
{
    /// <summary>
    /// Класс настроек для процесса обработки документов для Данон.
    /// </summary>
    public class TelvovikSettings
    {
        /// <summary>
        /// Полномочия по умолчанию.
        /// </summary>
        public const string AuthorityDefault = "Должностные обязанности";

        /// <summary>
        /// Компания.
        /// </summary>
        public const string CompanyName = "Данон";

        /// <summary>
        /// Возвращает коллекцию доступных примечаний для УКД.
        /// </summary>
        public static IReadOnlyCollection<string> DealSummaryUcdList =>
            new List<string>()
            {
                "С изменением стоимости согласен",
                "Уведомление об изменении стоимости принято к учету",
                "С изменением количества согласен"
            };

        /// <summary>
        /// Возвращает коллекцию доступных примечаний для УПД.
        /// </summary>
        public static IReadOnlyCollection<string> DealSummaryUpdList =>
            new List<string>()
            {
                "Перечисленные в документе ценности приняты без претензий",
                "Услуги оказаны в полном объеме",
                "Товары переданы"
            };

        /// <summary>
        /// Возвращает или устанавливает полномочия.
        /// </summary>
        public string Authority { get; set; }

        /// <summary>
        /// Возвращает или устанавливает полномочия организации.
        /// </summary>
        public string AuthorityOrg { get; set; }

        /// <summary>
        /// Возвращает или устанавливает область полномочий.
        /// </summary>
        public string AuthorityScope { get; set; }

        /// <summary>
        /// Возвращает или устанавливает условие для документа определения подписанта.
        /// </summary>
        public string Condition { get; set; }

        /// <summary>
        /// Возвращает или устанавливает примечание для УКД.
        /// </summary>
        public int DealSummaryUcd { get; set; }

        /// <summary>
        /// Возвращает или устанавливает примечание для УПД.
        /// </summary>
        public int DealSummaryUpd { get; set; }

        /// <summary>
        /// Возвращает или устанавливает флаг включения процесса обработки.
        /// </summary>
        public bool EnableProcess { get; set; }

        /// <summary>
        /// Возвращает или устанавливает этап маршрута.
        /// </summary>
        public string RouteStage { get; set; }

        /// <summary>
        /// Возвращает или устанавливает область полномочий для ответной УКД для кода видоспр = 736.
        /// </summary>
        public string Ucd736AuthorityScope { get; set; }

        /// <summary>
        /// Возвращает или устанавливает условие для ответной УКД для кода видоспр = 736.
        /// </summary>
        public string Ucd736Condition { get; set; }

        /// <summary>
        /// Возвращает или устанавливает условие для ответного УПД для кода видоспр = 820.
        /// </summary>
        public string Upd820Condition { get; set; }
    }
}
