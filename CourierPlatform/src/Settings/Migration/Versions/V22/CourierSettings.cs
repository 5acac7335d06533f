using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using CourierPlatform.Settings.Migration.Versions.V11;
using CourierPlatform.Settings.Migration.Versions.V15;
using CourierPlatform.Settings.Migration.Versions.V19;
using CourierPlatform.Settings.Migration.Versions.V21;
using CourierSign = CourierPlatform.Settings.Migration.Versions.V21.CourierSign;
using DownloadSettings = CourierPlatform.Settings.Migration.Versions.V21.DownloadSettings;

namespace CourierPlatform.Settings.Migration.Versions.V22
{
    /// <summary>
    /// V22 account layout matches V21; the version differs by the upload types declared in this
    /// file.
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

    /// <summary>
    /// Базовые общие настройки для отправки документов
    /// </summary>
    public class BaseUploadStruct: UsePathSetting
    {
        /// <summary>
        /// Задавать данные Подписанта автоматически
        /// </summary>
        public bool AutoInputDataOfSigner { get; set; }
        /// <summary>
        /// Формировать файл расширенных атрибутов (шаблон для расширенных атрибутов)
        /// </summary>
        public bool ExtAttributeEnable { get; set; }
        /// <summary>
        /// Отправлять Исправления в виде Пары обычный и Корректировочный документ
        /// </summary>
        public bool BindDocuments { get; set; }
        /// <summary>
        /// Блок с Настройками для требуемых полей при Корректировке
        /// </summary>
        public CorrectionStruct Correction { get; set; }
    }

    /// <summary>
    /// Блок с Настройками для требуемых полей при Корректировки
    /// </summary>
    public class CorrectionStruct
    {
        /// <summary>
        /// Информация о стороне-отправителе документа
        /// </summary>
        public bool OperatorEdoInfo { get; set; }
        /// <summary>
        /// Коды Сторон (участников обмена)
        /// </summary>
        public bool SenderAndReceiverEdiCodes { get; set; }
        /// <summary>
        /// Id исправляемого документа
        /// </summary>
        public bool FileId { get; set; }
        /// <summary>
        /// Итоговая сумма
        /// </summary>
        public bool TotalSums { get; set; }
        /// <summary>
        /// Таможенный номер Товаросопроводительного документа
        /// </summary>
        public bool CustomsDeclarationNumber { get; set; }
    }

    /// <summary>
    /// Класс Схема БД
    /// </summary>
    [Serializable]
    [XmlRoot]
    public class CourierSettings: IBaseCourierSettings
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
    
    /// <summary>
    /// Настройки отправки документов
    /// </summary>
    public class CourierUpload
    {
        /// <summary>
        /// Активировать отправку документов
        /// </summary>
        public bool Enabled { get; set; }
        /// <summary>
        /// Отслеживать статусы отправленных документов
        /// </summary>
        public bool StatusMonitoring { get; set; }
        /// <summary>
        ///  Блок с Настройками Структурированного документа
        /// </summary>
        public UploadStruct DocumentsStruct { get; set; }
        /// <summary>
        /// Блок с Настройками Неструктурированного документа Со встроенной XML карточкой
        /// </summary>
        public UploadNotStructByXmlCard DocumentsNotStructByXmlCard { get; set; }
        /// <summary>
        /// Блок с Настройками Неструктурированного документа Документы без встроенной XML карточки
        /// </summary>
        public UploadNotStructByName DocumentsNotStructByName { get; set; }
        /// <summary>
        /// Блок с Настройками Пакета документов
        /// </summary>
        public UploadPackagesByXmlCard DocumentPackages { get; set; }
        /// <summary>
        /// Блок с Настройками отправки Извещений о получении
        /// </summary>
        public UsePathSetting Tickets { get; set; }
        /// <summary>
        /// Блок с Настройками отправки Будущих (черновиков) документов
        /// </summary>
        public bool UploadFutureDoc { get; set; } = true;
    }
    
    /// <summary>
    /// Настройки отправки пакета документов
    /// </summary>
    public class UploadPackagesByXmlCard : BaseUploadStruct
    {
        /// <summary>
        /// Отправлять с подписанием автоматически (синхронно) Вложений без подписи
        /// </summary>
        public bool SendSync { get; set; }
    }

    /// <summary>
    /// Настройки отправки структурированного документа
    /// </summary>
    public class UploadStruct : BaseUploadStruct
    {
        /// <summary>
        /// Документ отправляется с подписью
        /// </summary>
        public bool WithSignature { get; set; }
    }
}
