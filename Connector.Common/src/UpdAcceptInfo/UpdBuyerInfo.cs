using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Connector.Common.UpdAcceptInfo
{
    /// <summary>
    ///   Класс реализует информацию о покупателе(УПД) в передающем файле
    /// </summary>
    [Serializable]
    [XmlRoot("ДокументТип")]
    public class UpdBuyerInfo
    {
        /// <summary>
        ///   Сведения об экономическом содержании факта хозяйственной жизни
        /// </summary>
        [XmlElement("СодФХЖ4")]
        public UpdTitleEconomyContent EconomyContent { get; set; }

        /// <summary>
        ///   Информация об организации и её представителе занимающих должность согласно штатному расписанию, совершившее соответствующую операцию, оформившее факт хозяйственной жизни
        /// </summary>
        [XmlElement("Подписант")]
        public List<UpdSignerInfo> Signers { get; set; }
    }
}
