using System;
using System.Xml.Serialization;

namespace Connector.Common.UpdAcceptInfo
{
    /// <summary>
    ///   Класс реализует информации об обмене электронными документами между абонентами
    /// </summary>
    [Serializable]
    public class Info
    {
        /// <summary>
        ///  Идентификатор
        /// </summary>
        [XmlAttribute("Идентиф")]
        public string Id { get; set; }

        /// <summary>
        ///  Значение
        /// </summary>
        [XmlAttribute("Значен")]
        public string Value { get; set; }
    }
}
