/*
 * One entry of a status history file: XmlSerializer skips the DateTime properties and writes them
 * through string proxies in a fixed format.
 */
namespace Connector.Modules.PrineTo.Core.DocumentStatusMonitoring
{
    using System;
    using System.Xml.Serialization;

    using Syletro.Eds.Core;

    /// <summary> Статус документа. </summary>
    public class Status
    {
        /// <summary>
        /// Whole seconds only, so a round trip drops fractions: 12:00:05.700 is written as
        /// 12:00:05.
        /// </summary>
        private const string FormatDate = "yyyy-MM-dd HH:mm:ss";

        [XmlIgnore]
        public DateTime ConnectorTime { get; set; }

        [XmlElement(nameof(ConnectorTime))]
        public string ConnectorTimeString
        {
            get => ConnectorTime.ToString(FormatDate);
            // Reads with DateTime.Parse under the current culture and throws on text that is not a
            // date.
            set => ConnectorTime = DateTime.Parse(value);
        }

        [XmlIgnore]
        public DateTime CourierTime { get; set; }

        [XmlElement(nameof(CourierTime))]
        public string CourierTimeString
        {
            get => CourierTime.ToString(FormatDate);
            set => CourierTime = DateTime.Parse(value);
        }

        [XmlElement]
        public string Description { get; set; }

        [XmlElement]
        public DocumentStatus Name { get; set; }
    }
}
