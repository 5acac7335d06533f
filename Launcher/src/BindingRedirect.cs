/*
 * Holds the oldVersion and newVersion attributes of a bindingRedirect element, both kept as plain
 * strings.
 */
using System;
using System.Xml.Serialization;

namespace Launcher
{
    [Serializable]
    public class BindingRedirect
    {
        [XmlAttribute("oldVersion")]
        public string OldVersion { get; set; }

        [XmlAttribute("newVersion")]
        public string NewVersion { get; set; }
    }
}
