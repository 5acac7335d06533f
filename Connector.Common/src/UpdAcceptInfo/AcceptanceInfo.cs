using System;
using System.Xml.Serialization;

namespace Connector.Common.UpdAcceptInfo
{
    /// <summary>
    ///   Класс реализует информацию о основании, документе и дате составления УПД
    /// </summary>
    [Serializable]
    public class AcceptanceInfo
    {
        [XmlAttribute("СодОпер")] 
        public string AcceptanceDescription { get; set; }

        /// <summary>
        /// The date is kept as DateTime and excluded from XML; derived classes expose it as a
        /// formatted string attribute instead.
        /// </summary>
        [XmlIgnore] 
        public DateTime AcceptanceDate { get; set; }
    }
}
