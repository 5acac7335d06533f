using System.IO;
using System.Xml.Serialization;
using Connector.Common.Core;

namespace Connector.Common.Settings.UploadSettings
{
    /// <summary>
    /// Настройки выгрузки документов курьерской линии.
    /// </summary>
    public class CourierUpload : IDeepCloneable<CourierUpload>
    {
        /// <summary>
        /// Parameterless constructor leaves every nested setting null. DeepClone and consumers must
        /// therefore handle null members.
        /// </summary>
        public CourierUpload()
        {
        }

        /// <param name="path">
        /// Путь до папки с документами: [Загрузка\ЛОГИН].
        /// </param>
        public CourierUpload(string path)
        {
            // With path "C:\Load\LOGIN" this gives "C:\Load\LOGIN\OUT\Struct". Correction is
            // created here, so a new structured setting never starts with a null Correction.
            DocumentsStruct = new()
            {
                Correction = new CorrectionStruct(),
                Path = Path.Combine(path, "OUT", "Struct")
            };

            DocumentsNotStructByXmlCard = new()
            {
                Path = Path.Combine(path, "OUT", "NotStructByCard")
            };

            // Unlike the other settings it has no path of its own, because each entry in its
            // Folders list carries its own path.
            DocumentsNotStructByName = new();

            DocumentPackages = new()
            {
                Correction = new CorrectionStruct(),
                Path = Path.Combine(path, "OUT", "Packages")
            };

            Tickets = new()
            {
                Path = Path.Combine(path, "OUT", "Tickets")
            };
        }

        /// <summary>
        /// Автоматическая выгрузка документов
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Включить запросы статуса в сервер Курьера
        /// </summary>
        public bool StatusMonitoring { get; set; }

        /// <summary>
        /// Структурированные документы
        /// </summary>
        public UploadStruct DocumentsStruct { get; set; }

        /// <summary>
        /// Выгрузка качественных неструктурированных документов по шаблону в карточке
        /// </summary>
        public UploadNotStructByXmlCard DocumentsNotStructByXmlCard { get; set; }

        /// <summary>
        /// Выгрузка качественных неструктурированных документов по совпадению в имени
        /// </summary>
        public UploadNotStructByName DocumentsNotStructByName { get; set; }

        /// <summary>
        /// Выгрузка пакета
        /// </summary>
        public UploadPackagesByXmlCard DocumentPackages { get; set; }

        /// <summary>
        /// Выгрузка техкартотек
        /// </summary>
        public UsePathSetting Tickets { get; set; }

        /// <summary>
        /// Defaults to true both here and in the parameterless constructor.
        /// </summary>
        public bool UploadFutureDoc { get; set; } = true;

        /// <summary>
        /// Each nested setting is cloned through its own DeepClone, so the copy shares no setting
        /// objects with the original. Null members stay null.
        /// </summary>
        public CourierUpload DeepClone()
        {
            var clone = (CourierUpload)this.MemberwiseClone();

            clone.DocumentsStruct = DocumentsStruct?.DeepClone();
            clone.DocumentsNotStructByXmlCard = DocumentsNotStructByXmlCard?.DeepClone();
            clone.DocumentsNotStructByName = DocumentsNotStructByName?.DeepClone();
            clone.DocumentPackages = DocumentPackages?.DeepClone();
            clone.Tickets = Tickets?.DeepClone();

            return clone;
        }
    }
}
