using System;
using System.Xml.Serialization;
using Syletro.Eds.Workflow.Xml.Common;

namespace Connector.Common.UpdAcceptInfo
{
    /// <summary>
    ///   Класс реализует информацию об организации(УПД)
    /// </summary>
    [Serializable]
    public class UniversalDocumentOrganizationSignerInfo : OrganizationSignerInfo
    {
        /// <summary>
        ///   Полное наименование организации
        /// </summary>
        [XmlAttribute("НаимОрг")]
        public string OrganizationName { get; set; }

        /// <summary>
        ///   иные свед
        /// </summary>
        [XmlAttribute("ИныеСвед")]
        public string OtherInfo { get; set; }
    }
}
