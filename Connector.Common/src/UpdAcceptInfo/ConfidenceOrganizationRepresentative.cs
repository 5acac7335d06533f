using System;
using System.Xml.Serialization;
using Sphere.Common.Xml;

namespace Connector.Common.UpdAcceptInfo
{
    /// <summary>
    ///   Класс реализует информацию о представителе организации принявшей товар(работу, услуги, имущественные права)
    /// </summary>
    [Serializable]
    public class ConfidenceOrganizationRepresentative
    {
        /// <summary>
        ///   фио представителя организации
        /// </summary>
        [XmlElement("ФИО")] 
        public PersonName Name { get; set; }

        /// <summary>
        ///   Наименование организации принявшей товар(работу, услуги, имущественные права)
        /// </summary>
        [XmlAttribute("НаимОргПрин")] 
        public string OrganizationName { get; set; }

        /// <summary>
        ///   реквизиты документа, подтверждающего полномочия представителя организации принявшей товар(работу, услуги, имущественные права)
        /// </summary>
        [XmlAttribute("ОснПолнПредПрин")] 
        public string OrganizationPowerBase { get; set; }

        /// <summary>
        ///   реквизиты документа, подтверждающего полномочия представителя организации
        /// </summary>
        [XmlAttribute("ОснДоверОргПрин")] 
        public string OrganizationConfidenceBase { get; set; }

        /// <summary>
        ///    Должность
        /// </summary>
        [XmlAttribute("Должность")]
        public string Title { get; set; }

        /// <summary>
        ///   Иные сведения
        /// </summary>
        [XmlAttribute("ИныеСвед")]
        public string OtherInfo { get; set; }
    }
}
