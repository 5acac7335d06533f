using System;
using System.Xml.Serialization;

namespace Connector.Common.UpdAcceptInfo
{
    /// <summary>
    ///   Класс реализует реализует сведения об экономическом содержании факта хозяйственной жизни
    /// </summary>
    [Serializable]
    public class TitleEconomyContent
    {
        /// <summary>
        ///   Наименование первичного документа, подтверждающего совершение хозяйственной операции
        /// </summary>
        [XmlAttribute("НаимДокОпрПр")]
        public string PrimaryDocumentName { get; set; }

        /// <summary>
        ///   Дата составления счета-фактуры
        /// </summary>
        [XmlIgnore]
        public DateTime InvoiceDate { get; set; }

        /// <summary>
        ///   Содержание факта хозяйственной жизни, определяемое сторонами сделки, по выполнению которого составлен документ
        /// </summary>
        [XmlAttribute("ВидОперации")]
        public string OperationType { get; set; }
    }
}
