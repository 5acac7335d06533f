using System;
using System.Xml.Serialization;
using Sphere.Common.Xml;

namespace Connector.Common.UpdAcceptInfo
{
    /// <summary>
    ///   Класс реализует информацию о представителе организации покупателя
    /// </summary>
    [Serializable]
    public class BuyerOrganizationRepresentative
    {
        /// <summary>
        ///   реквизиты документа, подтверждающего полномочия представителя организации
        /// </summary>
        [XmlAttribute("ОснПолн")] 
        public string RepresentativeConfinenceBase { get; set; }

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

        /// <summary>
        ///   фио представителя организации
        /// </summary>
        [XmlElement("ФИО")] 
        public PersonName Name { get; set; }
    }
}
