using System.IO;
using Connector.Common.Settings.FilterSettings;

namespace Connector.Common.Settings
{
    /// <summary>
    /// Настройки подписания документов
    /// </summary>
    public class CourierSign : IDeepCloneable<CourierSign>
    {
        public CourierSign()
        {
        }

        /// <param name="accountFolder">Папка учётной записи; файлы внешних подписей в OUT\WithSignature.</param>
        public CourierSign(string accountFolder)
        {
            UseExternalSignatureFile.Path = Path.Combine(accountFolder, "OUT", "WithSignature");
        }

        /// <summary>
        /// Активировать отправку подписаний
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Отправлять подписания черновиков
        /// </summary>
        public bool SendDraft { get; set; }

        /// <summary>
        /// За сколько дней до даты документа подписывать (null - независимо от даты)
        /// </summary>
        public int? DaysBefore { get; set; }

        /// <summary>
        /// Подписывать вложения перед документом
        /// </summary>
        public bool ParentFirst { get; set; }

        /// <summary>
        /// Задавать данные подписанта автоматически
        /// </summary>
        public bool AutoInputDataOfSigner { get; set; }

        public FolderCfg Folder { get; set; } = new FolderCfg();

        public SignFilters Filters { get; set; } = new SignFilters();

        /// <summary>
        /// Использовать внешний файл подписи
        /// </summary>
        public UsePathSetting UseExternalSignatureFile { get; set; } = new UsePathSetting();

        public CourierSign DeepClone()
        {
            var clone = (CourierSign)MemberwiseClone();
            clone.Folder = Folder?.DeepClone();
            clone.Filters = Filters?.DeepClone();
            clone.UseExternalSignatureFile = UseExternalSignatureFile?.DeepClone();
            return clone;
        }
    }

    /// <summary>
    /// Папки и подписки сервера, которые обрабатывает автоподписание.
    /// </summary>
    public class FolderCfg : IDeepCloneable<FolderCfg>
    {
        public bool Draft { get; set; }

        public bool OnProcess { get; set; }

        public bool Tickets { get; set; }

        public string SubscriptionToken { get; set; }

        public bool DocumentsSubscription { get; set; }

        public bool TicketsSubscription { get; set; }

        public FolderCfg DeepClone()
        {
            return (FolderCfg)MemberwiseClone();
        }
    }

    /// <summary>
    /// Настройки факторинга
    /// </summary>
    public class CourierFactoring : IDeepCloneable<CourierFactoring>
    {
        /// <summary>
        /// Разрешить сохранение факторингов в папку
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Сохранять факторинги в текстовом формате
        /// </summary>
        public bool EnableUseTextFormat { get; set; }

        /// <summary>
        /// Папка, куда сохранять факторинги
        /// </summary>
        public string Folder { get; set; }

        public CourierFactoring DeepClone()
        {
            return (CourierFactoring)MemberwiseClone();
        }
    }
}
