using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using CourierPlatform.Settings.Migration.Versions.V11;
using CourierPlatform.Settings.Migration.Versions.V13;
using CourierPlatform.Settings.Migration.Versions.V14;
using CourierPlatform.Settings.Migration.Versions.V15;
using CourierPlatform.Settings.Migration.Versions.V18;
using CourierPlatform.Settings.Migration.Versions.V19;
using CourierUpload = CourierPlatform.Settings.Migration.Versions.V15.CourierUpload;
using DocumentTypeFilter = CourierPlatform.Settings.Migration.Versions.V18.DocumentTypeFilter;

namespace CourierPlatform.Settings.Migration.Versions.V20
{
    #region Поле: Учетные записи

    /// <summary>
    /// Unlike V19, this account has no Factoring member, so that element is dropped when a V19 file
    /// is read as V20.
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
    /// Adds a correction-type filter; it is initialised so an absent element still gives a usable
    /// object.
    /// </summary>
    public class SignFilters : BaseFilters
    {
        public CorrectionDocumentTypeFilter CorrectionDocumentTypeFilter { get; set; }
            = new CorrectionDocumentTypeFilter();
    }

    #endregion

    #region Раздел: Фильтры

    /// <summary>
    /// Defaults turn both directions on and create empty subfilters, so a partial file reads
    /// without null members.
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
        /// Defaults to true; a file without it excludes counterparties not listed in the rules.
        /// </summary>
        public bool ExcludeOther { get; set; } = true;

        public List<ContragentRule> ContragentRules { get; set; } 
            = new List<ContragentRule>();
    }

    #endregion

    #region Раздел: Загрузка

    /// <summary>
    /// Filters replaces the separate direction and counterparty fields of older download settings
    /// and starts non-null.
    /// </summary>
    public class DownloadSettings
    {
        public bool Enabled { get; set; }
        public DocumentDownloadSettings Document { get; set; }
        public TicketDownloadSettings Ticket { get; set; }
        public BaseFilters Filters { get; set; } = new BaseFilters();
    }

    /// <summary>
    /// Загрузка Документов
    /// </summary>
    public sealed class DocumentDownloadSettings : BaseDownloadSettings
    {
        /// <summary>
        /// The CanReload flags are split per artefact here, where V06 had a single CanReload.
        /// </summary>
        public bool CanReloadPdf { get; set; }

        public bool CanReloadProtocol { get; set; }

        /// <summary>
        /// Missing in a file reads as false, so reloading metadata is off unless stored.
        /// </summary>
        public bool CanReloadMetadata { get; set; } 
        
        public bool CanReloadZip { get; set; } 

        /// <summary>
        /// Non-nullable; a file without it reads as DateTime.MinValue, not as no bound.
        /// </summary>
        public DateTime DateFrom { get; set; }

        public DateTime DateTo { get; set; }

        /// <summary>
        /// Формат файла подписи XML|External
        /// </summary>
        public string ExternMask { get; set; }

        /// <summary>
        /// Загружать только завершенный документооборот
        /// </summary>
        public bool IsDocflowCompleted { get; set; }

        /// <summary>
        /// Загружать pdf-представление документа, Загружать печатную форму (PDF)
        /// </summary>
        public bool NeedDownloadPdf { get; set; }

        /// <summary>
        /// Загружать протокол
        /// </summary>
        public bool NeedDownloadProtocol { get; set; }

        /// <summary>
        /// Загружать XML с подписью
        /// </summary>
        public bool NeedDownloadSign { get; set; }

        /// <summary>
        /// Загружать извещения о получении
        /// </summary>
        public bool NeedDownloadTicket { get; set; }

        /// <summary>
        /// Загружать мета данные
        /// </summary>
        public bool NeedDownloadMetadata { get; set; }

        /// <summary>
        /// Маска печатной формы
        /// </summary>
        public string PdfMask { get; set; } = "{OriginalName}";

        /// <summary>
        /// Маска протокола
        /// </summary>
        public string ProtocolMask { get; set; } = "{OriginalName}";

        /// <summary>
        /// Д1. Загрузка: список DocTypeCodes
        /// </summary>
        public DocumentTypeCodesPriority Priority { get; set; } = new DocumentTypeCodesPriority();
    }

    #endregion
}
