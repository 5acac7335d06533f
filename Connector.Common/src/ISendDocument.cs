namespace Connector.Common
{
    using System.Xml;
    using Syletro.Eds.Api;

    /// <summary>
    /// Макет коллекции документов для отправки
    /// </summary>
    public interface ISendDocument
    {
        /// <summary>
        /// Название файла
        /// </summary>
        string FileName { get; set; }

        /// <summary>
        /// Название карточки
        /// </summary>
        string CardFileName { get; set; }

        /// <summary>
        /// Xml содержимое файла
        /// </summary>
        XmlDocument XmlContent { get; set; }

        /// <summary>
        /// Бинарное содержимое файла
        /// </summary>
        byte[] ByteContent { get; set; }

        /// <summary>
        /// Название файла подписи
        /// </summary>
        string SignatureFileName { get; set; }

        /// <summary>
        /// Бинарное содержимое подписи
        /// </summary>
        byte[] SignatureByteContent { get; set; }

        /// <summary>
        /// Текст ошибки при загрузке файла
        /// </summary>
        string DocumentError { get; set; }

        /// <summary>
        /// Тип отправляемого файла
        /// </summary>
        SendDocumentType SendDocumentType { get; set; }

        /// <summary>
        /// Номер Eds-документооборота отправляемого документа
        /// </summary>
        DocumentCard DocumentCard { get; set; }
    }

    /// <summary>
    /// Тип отправляемого файла
    /// </summary>
    public enum SendDocumentType
    {
        /// <summary>
        /// Структурированный документ
        /// </summary>
        Struct = 0,

        /// <summary>
        /// Неструктурированный документ
        /// </summary>
        NonStruct = 1
    }
}
