using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Connector.Common.UpdAcceptInfo
{
    /// <summary>
    ///   Класс реализует блок информации о документе, образованнном при разделении исходного ФХЖ1
    /// </summary>
    [Serializable]
    public class InfoField
    {
        public InfoField()
        {
            // Created empty so callers can add entries without a null check; the XML serializer
            // fills this same list when reading.
            TextInfo = new List<Info>();
        }

        /// <summary>
        ///   Идентификатор файла информационного поля счета-фактуры
        /// </summary>
        [XmlAttribute("ИдФайлИнфПол")]
        public string Id { get; set; }

        /// <summary>
        ///   Информация об обмене электронными документами между абонентами, структурированная по областям
        /// </summary>
        [XmlElement("ТекстИнф")]
        public List<Info> TextInfo { get; set; }
    }
}
