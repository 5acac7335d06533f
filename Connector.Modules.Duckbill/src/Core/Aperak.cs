using System.Xml.Serialization;

namespace Connector.Modules.Duckbill.Core
{
    /// <summary>
    /// Сущность для ответного документа xml.
    /// </summary>
    [XmlRoot("FeedBackStatus")]
    public class Aperak
    {
        /// <summary>
        /// Вид обработки.
        /// </summary>
        [XmlElement]
        public string Result { get; set; }

        /// <summary>
        /// Наименование ответного документа.
        /// </summary>
        [XmlElement("DocumentParentId")]
        public string FileName { get; set; }

        /// <summary>
        ///  Комментарий к обработке.
        /// </summary>
        [XmlElement]
        public string TextComment { get; set; }

        /// <summary>
        /// Дата подписания.
        /// </summary>
        [XmlElement]
        public string AcceptDate { get; set; }

        /// <summary>
        /// Подписант.
        /// </summary>
        [XmlElement]
        public string Signer { get; set; }
    }
}
