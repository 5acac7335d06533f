/*
 * Binds an XML root element named Statuses to its repeated Status child elements.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;


namespace Connector.Modules.PrineTo.Core.DocumentStatusMonitoring
{
    [XmlRoot]
    public class Statuses
    {
        /// <summary>
        /// Status elements sit directly under the root with no wrapper; if none appear, the list
        /// stays empty.
        /// </summary>
        [XmlElement("Status")]
        public List<Status> Items { get; set; } = new List<Status>();
    }
}
