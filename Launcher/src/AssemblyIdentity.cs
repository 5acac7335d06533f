/*
 * Holds the name and culture attributes of an assemblyIdentity element for XML serialization.
 */
using System;
using System.Xml.Serialization;

namespace Launcher
{
    [Serializable]
    public class AssemblyIdentity
    {
        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("culture")]
        public string Culture { get; set; }
    }
}
