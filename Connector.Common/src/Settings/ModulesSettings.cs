/*
 * Holds GUID strings that XmlSerializer writes as Guid elements; the list starts empty.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Eds.Utils;
 

namespace Connector.Common.Settings
{
    public class ModulesSettings
    {
        [XmlArrayItem("Guid")]
        public List<string> Guids { get; set; } = new List<string>();   
    }
}
