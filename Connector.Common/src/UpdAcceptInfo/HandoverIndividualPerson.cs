using System;
using System.Xml.Serialization;
using Sphere.Common.Xml;

namespace Connector.Common.UpdAcceptInfo
{
    /// <summary>
    ///   Класс реализует информацию о лице являющимся ИП или ФЛ принявшим товар(работы, авторские права, услуги)
    /// </summary>
    [Serializable]
    public class HandoverIndividualPerson
    {
        /// <summary>
        ///   реквизиты документа, подтверждающего полномочия лица
        /// </summary>
        [XmlAttribute("ОснДоверФЛ")] 
        public string PowersBase { get; set; }

        /// <summary>
        ///   фио лица
        /// </summary>
        [XmlElement("ФИО")] 
        public PersonName Name { get; set; }

        /// <summary>
        ///    Иные сведения
        /// </summary>
        [XmlAttribute("ИныеСвед")]
        public string OtherInfo { get; set; }
    }
}
