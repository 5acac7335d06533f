/*
 * XML shape of an update list: a VersionTree root with repeated Update elements, each carrying
 * three version strings as attributes.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Connector.Common.Core
{
    [Serializable]
    [XmlRoot("VersionTree")]
    public class VersionTree
    {
        /// <summary>
        /// XmlElement on a list writes each item directly under the root, with no wrapping element.
        /// </summary>
        [XmlElement("Update")]
        public List<Update> Update { get; set; }
    }

    /// <summary>
    /// Класс хранения настроек для одного обновления
    /// </summary>
    [Serializable]
    public class Update
    {
        [XmlAttribute]
        public string CurrentVersion { get; set; }
        [XmlAttribute]
        public string ActualVersion { get; set; }
        [XmlAttribute]
        public string PreviousVersion { get; set; }
    }
}
