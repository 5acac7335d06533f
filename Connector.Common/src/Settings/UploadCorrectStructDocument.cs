namespace Connector.Common.Settings
{
    /// <summary>
    /// Настройки коррекции структурированных документов.
    /// </summary>
    public class UploadCorrectStructDocument
    {
        /// <summary>
        /// Заполнять оператора ЭДО адресата.
        /// </summary>
        public bool OperatorEDO { get; set; }

        /// <summary>
        /// Переносить ИНН/КПП >>> ИУЭДО получателя/отправителя.
        /// </summary>
        public bool IuedoSenderReceiver { get; set; }

        /// <summary>
        /// Генерировать @ИдФайл.
        /// </summary>
        public bool IdFile { get; set; }

        /// <summary>
        /// Генерировать имя файла.
        /// </summary>
        public bool FileName { get; set; }

        /// <summary>
        /// Считывать все техническое поле или только необходимое.
        /// </summary>
        public bool TotalSumm { get; set; }

        /// <summary>
        /// Регистрционный номер сопровождаемого документа принявшей стороной.
        /// </summary>
        public bool TdNumber { get; set; }
    }
}
