using System;
using System.Xml.Serialization;
using Syletro.Eds.Core;

namespace Connector.Common.UpdAcceptInfo
{
    /// <summary>
    ///   Класс реализует инфомацию о принявшем лице УПД
    /// </summary>
    [Serializable]
    public class UpdAcceptanceInfo : AcceptanceInfo
    {
        /// <summary>
        ///   Реализует аттрибут Дата принятия товара (результатов выполненных работ), имущественных прав
        /// </summary>
        [XmlAttribute("ДатаПрин")] 
        public string AcceptanceDateXml
        {
            // The XML attribute is a string view over AcceptanceDate: reading formats it with
            // ToFnsDate, and writing parses it back with ParseFnsDate.
            get { return AcceptanceDate.ToFnsDate(); }
            set { AcceptanceDate = value.ParseFnsDate(); }
        }

        /// <summary>
        ///   информация о лице принявшем товары
        /// </summary>
        [XmlElement("СвЛицПрин")]  
        public AcceptancePersonInfo AcceptancePerson { get; set; }
    }
}
