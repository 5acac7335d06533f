/*
 * Maps a VersionTree XML root to its Update elements, each carrying current, actual and previous
 * version strings as attributes named like the fields.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Launcher
{
    [Serializable]
    [XmlRoot("VersionTree")]
    public class VersionTree
    {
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
