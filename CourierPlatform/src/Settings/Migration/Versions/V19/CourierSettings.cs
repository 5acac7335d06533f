using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Syletro.Eds.Core;
using CourierPlatform.Settings.Migration.Versions.V11;
using CourierPlatform.Settings.Migration.Versions.V15;
using CourierPlatform.Settings.Migration.Versions.V18;
using CourierUpload = CourierPlatform.Settings.Migration.Versions.V15.CourierUpload;
using CourierSign = CourierPlatform.Settings.Migration.Versions.V18.CourierSign;
using DownloadSettings = CourierPlatform.Settings.Migration.Versions.V18.DownloadSettings;

namespace CourierPlatform.Settings.Migration.Versions.V19
{
    #region Раздел: Учетные записи

    /// <summary>
    /// Учетная запись
    /// </summary>
    [Serializable]
    public class Account
    {
        /// <summary>
        /// Api-ключ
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
        /// Factoring exists in V19 but not in the V20 account, so this data is lost on the next
        /// migration step.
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

    #region Раздел: Мчд

    /// <summary>
    /// Класс таблица: Доверенности
    /// </summary>
    public class Mchd
    {
        /// <summary>
        /// Отображаемое имя доверенности
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// MchD’s UUID
        /// </summary>
        public string Uuid { get; set; }
        /// <summary>
        /// MchD access mode
        /// </summary>
        public string AccessMode { get; set; }
        /// <summary>
        /// Имя файла доверенности
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// Путь к файлу доверенности
        /// </summary>
        public string FilePath { get; set; }
        /// <summary>
        /// Путь к файлу подписи доверенности
        /// </summary>
        public string SignaturePath { get; set; }
        /// <summary>
        /// Дата доверенности
        /// </summary>
        [XmlElement(IsNullable = true)]
        public DateTime? StartDate { get; set; }
        /// <summary>
        /// Registration number in the registration journal in the accountant’s own format (as indicated in the power of attorney)
        /// </summary>
        public string InternalRegistrationNumber { get; set; }
        /// <summary>
        /// Internal journal registration date
        /// </summary>
        [XmlElement(IsNullable = true)]
        public DateTime? InternalRegistrationDate { get; set; }
        /// <summary>
        /// The type of mark in the status bar displayed in the table with the MchD cards (defaults to StatusMark)
        /// </summary>
        public MchdViewType MchdViewType { get; set; } = MchdViewType.StatusMark;
    }

    /// <summary>
    /// Класс Доверенность по умолчанию
    /// </summary>
    public class DefaultMchd : Mchd
    {
        /// <summary>
        /// Использовать доверенность по умолчанию
        /// </summary>
        public bool Enabled { get; set; }
    }

    /// <summary>
    /// Класс Доверенности для Контрагента
    /// </summary>
    public class ContragentMchdRule
    {
        /// <summary>
        /// ЭДО идентификатор контрагента
        /// </summary>
        public string EdiCode { get; set; }
        /// <summary>
        /// Ид контрагента
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// ИНН юридического лица контрагента
        /// </summary>
        public string Inn { get; set; }
        /// <summary>
        /// КПП юридического лица
        /// </summary>
        public string Kpp { get; set; }
        /// <summary>
        /// Наименование доверенности из таблицы
        /// </summary>
        public string MchdName { get; set; }
        /// <summary>
        /// Наименование юридического лица контрагента
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Требуется проверка идентификатора ЭДО
        /// </summary>
        public bool NeedCheckEdiCode { get; set; }
        /// <summary>
        /// ОГРН юридического лица контрагента
        /// </summary>
        public string Ogrn { get; set; }
    }

    /// <summary>
    /// Класс таблица настроек доверенностей для контрагентов
    /// </summary>
    public class ContragentMchdSettings
    {
        /// <summary>
        /// Значение не использовать доверенность
        /// </summary>
        public const string NotUseMchdText = "Не использовать";
        /// <summary>
        /// Флаг - отправлять с Доверенностью или нет
        /// </summary>
        public bool Enabled { get; set; }
        /// <summary>
        /// Класс таблица строк доверенностей для контрагентов
        /// </summary>
        public List<ContragentMchdRule> ContragentMchdRules { get; set; } = new List<ContragentMchdRule>();
        /// <summary>
        /// Таблица доверенностей
        /// </summary>
        public List<Mchd> MchdItems { get; set; } = new List<Mchd>();
    }

    /// <summary>
    /// Класс Мчд
    /// </summary>
    public class MchdSettings
    {
        /// <summary>
        /// Активировать отправку корреспонденции с доверенностью
        /// </summary>
        public bool Enabled { get; set; }
        /// <summary>
        /// Доверенность по умолчанию
        /// </summary>
        public DefaultMchd DefaultMchd { get; set; } = new DefaultMchd();
        /// <summary>
        /// Таблица доверенностей нужных на контрагентов
        /// </summary>
        public ContragentMchdSettings ContragentSettings { get; set; } = new ContragentMchdSettings();
    }

    #endregion
}
