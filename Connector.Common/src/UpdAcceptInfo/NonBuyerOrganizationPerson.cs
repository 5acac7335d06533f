using System;
using System.Xml.Serialization;

namespace Connector.Common.UpdAcceptInfo
{
    /// <summary>
    ///   Класс реализует информацио о лице инной организации принявшей товар
    /// </summary>
    [Serializable]
    public class NonBuyerOrganizationPerson
    {
        /// <summary>
        ///   информация о представители организации
        /// </summary>
        [XmlElement("ПредОргПрин")]  
        public ConfidenceOrganizationRepresentative OrganizationRepresentative { get; set; }

        /// <summary>
        ///   информация о лице ИП или ФЛ
        /// </summary>
        [XmlElement("ФЛПрин")]  
        public HandoverIndividualPerson AcceptancePerson { get; set; }
    }
}
