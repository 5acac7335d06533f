/*
 * Maps the assemblyBinding element in the asm.v1 namespace, with one list entry per
 * dependentAssembly child element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Launcher
{
    [XmlRoot("assemblyBinding", Namespace = "urn:schemas-microsoft-com:asm.v1")]
    [System.Serializable]
    public class AssemblyBinding
    {
        [XmlElement("dependentAssembly")]
        public List<DependentAssembly> DependentAssembly { get; set; }
    }
}
