using System;
using System.Xml.Serialization;
using Syletro.Eds.Workflow.Xml.Common;

namespace Connector.Common.UpdAcceptInfo
{
    /// <summary>
    ///   Класс реализует информацию о лицени, подписавшем документ
    /// </summary>
    [Serializable]
    public class SignerInfo
    {
        /// <summary>
        ///   Реквизиты (свойства) подписавшего документ
        /// </summary>
        [XmlAttribute("ОблПолн")]
        public SignerRole PowersArea { get; set; }

        /// <summary>
        ///   Статус лица, подписавшего документ
        /// </summary>
        [XmlAttribute("Статус")]
        public SignerStatus SigerStatus { get; set; }

        /// <summary>
        ///   Основание полномочий лица на подписание документа от имени организации
        /// </summary>
        [XmlAttribute("ОснПолн")]
        public string PowersBasement { get; set; }

        /// <summary>
        ///   Основание полномочий лица на подписание документа от имени организации
        /// </summary>
        [XmlAttribute("ОснПолнОрг")]
        public string OrganizationPowersBasement { get; set; }

        /// <summary>
        ///   Индивидуальный предприниматель.
        /// </summary>
        [XmlElement("ИП")]
        public IndividualSignerInfo Individual { get; set; }
    }
}
