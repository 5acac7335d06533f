using System;
using System.Xml.Serialization;

namespace Connector.Common.UpdAcceptInfo
{
    /// <summary>
    ///   Класс реализует информацию о лице принявшем товары
    /// </summary>
    [Serializable]
    public class AcceptancePersonInfo
    {
        /// <summary>
        ///   информация о представители организации покупателя
        /// </summary>
        [XmlElement("РабОргПок")]  
        public BuyerOrganizationRepresentative BuyerRepresentative { get; set; }

        /// <summary>
        ///   информация о иных лицах принявших товары
        /// </summary>
        [XmlElement("ИнЛицо")]  
        public NonBuyerOrganizationPerson AnotherPerson { get; set; }
    }
}
