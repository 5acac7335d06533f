using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using CourierPlatform.Settings.Migration.Versions.V11;
using CourierPlatform.Settings.Migration.Versions.V15;
using CourierPlatform.Settings.Migration.Versions.V17;
using CourierUpload = CourierPlatform.Settings.Migration.Versions.V15.CourierUpload;

namespace CourierPlatform.Settings.Migration.Versions.V18
{
    #region Раздел: Учетные записи

    /// <summary>
    /// V18 account; Mchd is typed from V17 and filters from this file.
    /// </summary>
    [Serializable]
    public class Account
    {
        /// <summary>
        /// Api ключ
        /// </summary>
        public string ApiKey { get; set; }

        /// <summary>
        /// Логин подключения
        /// </summary>
        public string ConnectorLogin { get; set; }

        /// <summary>
        /// Папка для вывода (Cабфолдер где лежат все обработанные файлы)
        /// </summary>
        public string Folder { get; set; }

        /// <summary>
        /// Номер ссылки
        /// </summary>
        public string IdEdo { get; set; }

        /// <summary>
        /// Инн Ур.лица
        /// </summary>
        public string Inn { get; set; }

        /// <summary>
        /// КПП Ур.лица
        /// </summary>
        public string Kpp { get; set; }

        /// <summary>
        /// Логин для входа в Диадок (ФНС)
        /// </summary>
        public string Login { get; set; }

        /// <summary>
        /// Пароль для входа в Диадок (ФНС)
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Настройки подписания
        /// </summary>
        public CourierSign Sign { get; set; }

        /// <summary>
        /// Настройки загрузки
        /// </summary>
        public DownloadSettings Download { get; set; }

        /// <summary>
        /// Настройки отправки документов
        /// </summary>
        public CourierUpload Upload { get; set; }

        /// <summary>
        /// Настройки отклонения
        /// </summary>
        public UsePathSetting Reject { get; set; }

        /// <summary>
        /// Настройки Фактор.
        /// </summary>
        public CourierFactoring Factoring { get; set; }

        /// <summary>
        /// Настройки мчд
        /// </summary>
        public MchdSettings Mchd { get; set; }
    }

    #endregion

    /// <summary>
    /// Класс Схема БД
    /// </summary>
    [Serializable]
    [XmlRoot]
    public class CourierSettings : IBaseCourierSettings
    {
        /// <summary>
        /// Учётные записи
        /// </summary>
        public List<Account> Accounts { get; set; }

        /// <summary>
        /// Период синхронизации Учетной записи
        /// </summary>
        public int ExchangePeriod { get; set; }

        /// <summary>
        /// Ссылка на Api Диадок
        /// </summary>
        public string ApiUrl { get; set; }

        /// <summary>
        /// Номер версии настроек, можно не проверять при получении настроек
        /// </summary>
        public int SchemeVersion { get; set; }
    }

    #region Раздел: Фильтры

    /// <summary>
    /// Класс П.Раздела: Фильтры
    /// </summary>
    public class BaseFilters
    {
        /// <summary>
        /// Входящие документы
        /// </summary>
        public bool DirectionIn { get; set; } = true;

        /// <summary>
        /// Исходящие документы
        /// </summary>
        public bool DirectionOut { get; set; } = true;

        /// <summary>
        /// Класс Ф.Контрагенты
        /// </summary>
        public ContragentFilter ContragentFilter { get; set; } = new ContragentFilter();

        /// <summary>
        /// Класс Ф.Документы по типам
        /// </summary>
        public DocumentTypeFilter DocumentTypeFilter { get; set; } = new DocumentTypeFilter();
    }

    /// <summary>
    /// Класс Табела правил: фильтров
    /// </summary>
    public class ContragentRule
    {
        /// <summary>
        /// Ид контрагента
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// ИНН контрагента
        /// </summary>
        public string Inn { get; set; }

        /// <summary>
        /// КПП контрагента
        /// </summary>
        public string Kpp { get; set; }
        /// <summary>
        /// ОГРН контрагента
        /// </summary>
        public string Ogrn { get; set; }

        /// <summary>
        /// ИУЭДО контрагента
        /// </summary>
        public string EdiCode { get; set; }

        /// <summary>
        /// Наименование ЮЛ/ФЛ
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Коды типов документов
        /// </summary>
        public List<string> DocumentTypeCodes { get; set; }

        /// <summary>
        /// Режим обработки типов документов
        /// </summary>
        public Versions.V06.DocumentTypesProcessingMode DocumentTypesMode { get; set; }

        /// <summary>
        ///  Requires to check the installation of the identifier by the service operator
        /// </summary>
        public bool NeedCheckEdiCode { get; set; }

        /// <summary>
        /// Количество дней
        /// </summary>
        public int? DaysBefore { get; set; }

        /// <summary>
        /// Входящие документы
        /// </summary>
        public bool DirectionIn { get; set; } = true;

        /// <summary>
        /// Исходящие документы
        /// </summary>
        public bool DirectionOut { get; set; } = true;
    }

    /// <summary>
    /// Класс Ф.Контрагенты
    /// </summary>
    public class ContragentFilter
    {
        /// <summary>
        /// Из таблицы
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Правила по контрагентам
        /// </summary>
        public List<ContragentRule> ContragentRules { get; set; } = new List<ContragentRule>();
    }
    #endregion
}
