/*
 * Pairs one assemblyIdentity with one bindingRedirect child element, as in a dependentAssembly
 * entry of assemblyBinding.
 */
using System;
using System.Xml.Serialization;

namespace Launcher
{
    [Serializable]
    public class DependentAssembly
    {
        [XmlElement("assemblyIdentity")]
        public AssemblyIdentity AssemblyIdentity { get; set; }

        [XmlElement("bindingRedirect")]
        public BindingRedirect BindingRedirect { get; set; }
    }
}
