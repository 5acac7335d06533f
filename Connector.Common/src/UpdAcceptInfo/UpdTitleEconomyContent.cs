using System;
using System.Xml.Serialization;
using Syletro.Eds.Core;
using Newtonsoft.Json;

namespace Connector.Common.UpdAcceptInfo
{
    /// <summary>
    ///   Класс реализует реализует сведения об экономическом содержании факта хозяйственной жизни
    /// </summary>
    [Serializable]
    public class UpdTitleEconomyContent : TitleEconomyContent
    {
        /// <summary>
        ///   Дата составления счета-фактуры
        /// </summary>
        [JsonIgnore]
        [XmlAttribute("ДатаСчФИнфПр")]
        public string InvoiceDateXml
        {
            // InvoiceDate is not serialized itself; this string attribute converts it to and from
            // the XML date format. It is also hidden from JSON, so JSON carries only InvoiceDate.
            get { return InvoiceDate.ToFnsDate(); }
            set { InvoiceDate = value.ParseFnsDate(); }
        }

        /// <summary>
        ///   Номер счета-фактуры
        /// </summary>
        [XmlAttribute("НомСчФИнфПр")]
        public string InvoiceNumber { get; set; }

        /// <summary>
        ///   Функция свидетельство
        /// </summary>
        [XmlAttribute("Функция")]
        public string Function { get; set; }

        /// <summary>
        ///   Сведения о принятии товаров, выполнении работ, оказании услуг, передаче имущественных прав (об отгрузке товаров, о выполнении работ, оказании услуг, о передаче имущественных прав)
        /// </summary>
        [XmlElement("СвПрин")]
        public UpdAcceptanceInfo Acceptance { get; set; }

        /// <summary>
        ///  Информационное поле
        /// </summary>
        [XmlElement("ИнфПолФХЖ4")]
        public InfoField Info { get; set; }
    }
}
