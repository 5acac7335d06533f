/*
 * Maps a VersionTree XML root holding repeated Update elements, each carrying current, actual and
 * previous version strings as attributes.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Service
{
    [Serializable]
    [XmlRoot("VersionTree")]
    public class VersionTree
    {
        /// <summary>
        /// Update elements sit directly under the root, with no wrapping list element.
        /// </summary>
        [XmlElement("Update")]
        public List<Update> Update;
    }
    [Serializable]
    public class Update
    {
        [XmlAttribute]
        public string CurrentVersion;
        [XmlAttribute]
        public string ActualVersion;
        [XmlAttribute]
        public string PreviousVersion;
    }
}
