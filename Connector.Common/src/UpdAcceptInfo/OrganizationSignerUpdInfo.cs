using System;
using System.Xml.Serialization;

namespace Connector.Common.UpdAcceptInfo
{
    /// <summary>
    ///   Класс реализует информацию об организации(УПД)
    /// </summary>
    [Serializable]
    public class OrganizationSignerUpdInfo : UniversalDocumentOrganizationSignerInfo
    {
        /// <summary>
        ///   государственная регистрация индивидуального предпринимателя, выдавшего доверенность
        /// </summary>
        [XmlAttribute("ГосРегИПВыдДов")]  
        public string RegRequisites { get; set; }
    }
}
