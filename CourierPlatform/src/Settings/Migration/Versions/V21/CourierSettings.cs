using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using CourierPlatform.Settings.Migration.Versions.V11;
using CourierPlatform.Settings.Migration.Versions.V13;
using CourierPlatform.Settings.Migration.Versions.V14;
using CourierPlatform.Settings.Migration.Versions.V15;
using CourierPlatform.Settings.Migration.Versions.V18;
using CourierPlatform.Settings.Migration.Versions.V19;
using CourierPlatform.Settings.Migration.Versions.V20;
using CourierUpload = CourierPlatform.Settings.Migration.Versions.V15.CourierUpload;
using DocumentTypeFilter = CourierPlatform.Settings.Migration.Versions.V18.DocumentTypeFilter;
using DocumentDownloadSettings = CourierPlatform.Settings.Migration.Versions.V20.DocumentDownloadSettings;

namespace CourierPlatform.Settings.Migration.Versions.V21
{
    #region Полё: Учетные записи

    /// <summary>
    /// Same layout as the V20 account, but Sign, Download and the filter types are the V21 ones
    /// declared here.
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

    #region Раздел: Настрйоки работы: Подписание

    /// <summary>
    /// Настройки подписания документов
    /// </summary>
    public class CourierSign
    {
        /// <summary>
        /// Активировать отправку подписаний
        /// </summary>
        public bool Enabled { get; set; }
        /// <summary>
        /// Отправлять подписания черновиков (для черновиков отдельный Output папка)
        /// </summary>
        public bool SendDraft { get; set; }
        /// <summary>
        /// Врем промежуток
        /// </summary>
        public int? DaysBefore { get; set; }
        /// <summary>
        /// Подписывать вложения Вложения перед документом
        /// </summary>
        public bool ParentFirst { get; set; }
        /// <summary>
        /// Задавать данные Подписанта автоматически
        /// </summary>
        public bool AutoInputDataOfSigner { get; set; }
        /// <summary>
        /// П1. Раздел: Папки
        /// </summary>
        public FolderCfg Folder { get; set; } = new FolderCfg();
        /// <summary>
        /// П1. Раздел: Фильтры
        /// </summary>
        public SignFilters Filters { get; set; } = new SignFilters();
        /// <summary>
        /// Использовать внешний файл подписи
        /// </summary>
        public UsePathSetting UseExternalSignatureFile { get; set; } = new UsePathSetting();
    }

    /// <summary>
    /// Adds a correction-type filter on top of the shared direction, counterparty and type filters.
    /// </summary>
    public class SignFilters : BaseFilters
    {
        /// <summary>
        /// Initialised on construction so a file without this element still yields a non-null
        /// filter.
        /// </summary>
        public CorrectionDocumentTypeFilter CorrectionDocumentTypeFilter { get; set; } = new CorrectionDocumentTypeFilter();
    }

    #endregion

    #region Раздел: Фильтры

    /// <summary>
    /// All members start populated: both directions on and empty counterparty and type filters, so
    /// absent elements never leave nulls.
    /// </summary>
    public class BaseFilters
    {
        public bool DirectionIn { get; set; } = true;
        public bool DirectionOut { get; set; } = true;
        public ContragentFilter ContragentFilter { get; set; }
            = new ContragentFilter();
        public DocumentTypeFilter DocumentTypeFilter { get; set; }
            = new DocumentTypeFilter();
    }

    public class ContragentFilter
    {
        public bool Enabled { get; set; }

        /// <summary>
        /// Defaults to true; a file that omits it treats counterparties outside the rules as
        /// excluded.
        /// </summary>
        public bool ExcludeOther { get; set; } = true;

        /// <summary>
        /// Starts as an empty list; XmlSerializer appends read items to an existing list, so this
        /// default does not duplicate entries.
        /// </summary>
        public List<ContragentRule> ContragentRules { get; set; }
            = new List<ContragentRule>();
    }
    
    /// <summary>
    /// Compared with V18, adds UseGeneralFilters, which defaults to true when missing from a file.
    /// </summary>
    public class ContragentRule
    {
        public long Id { get; set; }
        public string Inn { get; set; }
        public string Kpp { get; set; }
        public string Ogrn { get; set; }
        public string EdiCode { get; set; }
        public string Name { get; set; }
        public List<string> DocumentTypeCodes { get; set; }
        public V06.DocumentTypesProcessingMode DocumentTypesMode { get; set; }
        public bool NeedCheckEdiCode { get; set; }
        /// <summary>
        /// Null means no day limit was stored; an int would turn a missing value into zero days.
        /// </summary>
        public int? DaysBefore { get; set; }

        public bool DirectionIn { get; set; } = true;
        public bool DirectionOut { get; set; } = true;
        /// <summary>
        /// Defaults to true, so rules migrated from V20 files, which lack this element, follow the
        /// general filters.
        /// </summary>
        public bool UseGeneralFilters { get; set; } = true;
    }

    #endregion

    #region Раздел: Загрузка

    /// <summary>
    /// Filters is created on construction, so download filtering is never null even when the file
    /// omits it.
    /// </summary>
    public class DownloadSettings
    {
        public bool Enabled { get; set; }
        public DocumentDownloadSettings Document { get; set; }
        public TicketDownloadSettings Ticket { get; set; }
        public BaseFilters Filters { get; set; } = new BaseFilters();
    }

    #endregion
}
