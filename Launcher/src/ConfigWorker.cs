/*
 * Adds or updates a binding redirect in an executable's configuration file. The constructor opens
 * the given exe's configuration, or the running program's when the path is empty or missing.
 * ModifyRuntimeAppConfig reads the runtime section's XML, deserializes its assemblyBinding into
 * objects, edits them through ReplaceAssembly or AddAssembly, and passes them to SaveConfig.
 * SaveConfig serializes them back into the runtime element and writes them through the same source
 * they were read from.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace Launcher
{
    public class ConfigWorker
    {
        readonly Configuration _config;
        readonly ConfigurationSection _assemblyBindingSection;
        // Mono's System.Configuration neither reads nor saves the raw XML of the runtime section;
        // there the config file itself is edited.
        readonly XmlDocument _configFile;

        public ConfigWorker(string exePath = null)
        {
            if (!String.IsNullOrEmpty(exePath) && File.Exists(exePath))
            {
                _config = ConfigurationManager.OpenExeConfiguration(exePath);
            }
            else
            {
                _config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            }

            _assemblyBindingSection = _config.Sections["runtime"];
            // The file is also loaded when the runtime section is absent, since the
            // null-conditional then yields null; RawRuntimeXml and SaveConfig both use _configFile
            // whenever it was set.
            if (_assemblyBindingSection?.SectionInformation.GetRawXml() == null && File.Exists(_config.FilePath))
            {
                _configFile = new XmlDocument();
                _configFile.Load(_config.FilePath);
            }
        }

        /// <summary>
        /// Returns the outer XML, so the runtime tag itself is included; it is null when the loaded
        /// file has no configuration/runtime node.
        /// </summary>
        string RawRuntimeXml => _configFile != null
            ? _configFile.SelectSingleNode("configuration/runtime")?.OuterXml
            : _assemblyBindingSection.SectionInformation.GetRawXml();

        /// <summary>
        /// Item1 is the library name (its file name without extension) and Item2 the target
        /// version; all of the section's raw XML is reloaded on each call.
        /// </summary>
        public void ModifyRuntimeAppConfig(Tuple<string, string> dllInfo)
        {
            string assemblyBindingContent = RawRuntimeXml;

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(assemblyBindingContent);

            // The runtime element is the fragment's root, and its inner XML is taken to be the
            // single assemblyBinding element in the asm.v1 namespace that AssemblyBinding maps.
            string replaceText = doc.ChildNodes[0].InnerXml;
            AssemblyBinding assemblyBinding = Deserialize<AssemblyBinding>(replaceText);
            List<DependentAssembly> dependentAssemblies = assemblyBinding.DependentAssembly;

            // This is a substring test over the whole section text: a name found anywhere goes to
            // ReplaceAssembly, which changes nothing unless an entry's name equals Item1 exactly.
            if (assemblyBindingContent.Contains(dllInfo.Item1))
            {
                ReplaceAssembly(dependentAssemblies, dllInfo);
            }
            else
            {
                AddAssembly(dependentAssemblies, dllInfo);
            }
            SaveConfig(assemblyBinding);
        }

        internal void SaveConfig(AssemblyBinding assemblyBinding)
        {
            string newContent = CreateNewRuntimeBody(assemblyBinding);
            if (_configFile != null)
            {
                XmlDocumentFragment runtime = _configFile.CreateDocumentFragment();
                runtime.InnerXml = newContent;
                XmlNode oldRuntime = _configFile.SelectSingleNode("configuration/runtime");
                // The runtime node is swapped for the new fragment, and the whole file is written
                // back to the configuration's own path.
                oldRuntime.ParentNode.ReplaceChild(runtime, oldRuntime);
                _configFile.Save(_config.FilePath);
                return;
            }
            _assemblyBindingSection.SectionInformation.SetRawXml(newContent);

            // Only modified sections are written; RefreshSection lets later ConfigurationManager
            // reads in this process see the new content.
            _config.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("runtime");
        }

        internal string CreateNewRuntimeBody(AssemblyBinding assemblyBinding)
        {
            string assemblyBindingContent = RawRuntimeXml;

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(assemblyBindingContent);
            string toText = SerializeToString(assemblyBinding);
            // Setting InnerXml replaces every child of runtime, so anything besides
            // assemblyBinding is not kept, while runtime's own attributes are.
            doc.ChildNodes[0].InnerXml = toText;
            return doc.InnerXml;
        }

        internal void ReplaceAssembly(List<DependentAssembly> dependentAssemblies, Tuple<string, string> dllInfo)
        {
            // Matches by exact, case-sensitive name and edits only the first hit.
            DependentAssembly dependentAssembly = dependentAssemblies.FirstOrDefault(x => x.AssemblyIdentity.Name.Equals(dllInfo.Item1));

            if (dependentAssembly != null)
            {
                dependentAssembly.BindingRedirect.OldVersion = "0.0.0.0-" + dllInfo.Item2;
                dependentAssembly.BindingRedirect.NewVersion = dllInfo.Item2;
            }
        }

        internal void AddAssembly(List<DependentAssembly> dependentAssemblies, Tuple<string, string> dllInfo)
        {
            DependentAssembly assembly = new DependentAssembly();
            assembly.AssemblyIdentity = new AssemblyIdentity()
            {
                Name = dllInfo.Item1,
                Culture = "neutral"
            };
            assembly.BindingRedirect = new BindingRedirect()
            {
                OldVersion = "0.0.0.0-" + dllInfo.Item2,
                NewVersion = dllInfo.Item2
            };
            dependentAssemblies.Add(assembly);
        }

        internal T Deserialize<T>(string text) where T : class
        {
            T result;

            using (TextReader reader = new StringReader(text))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                result = (T)xmlSerializer.Deserialize(reader);
            }
            return result;
        }

        internal string SerializeToString<T>(T obj)
        {
            XmlSerializerNamespaces xmlSerializerNamespaces = new XmlSerializerNamespaces();
            // Mapping the empty prefix to asm.v1 writes it as the default xmlns and stops the
            // serializer from adding its usual xsi and xsd declarations.
            xmlSerializerNamespaces.Add(string.Empty, "urn:schemas-microsoft-com:asm.v1");
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T), "urn:schemas-microsoft-com:asm.v1");
            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings()
            {
                Indent = true,
                OmitXmlDeclaration = true
            };

            using (StringWriter stringWriter = new StringWriter())
            using (XmlWriter writter = XmlWriter.Create(stringWriter, xmlWriterSettings))
            {
                xmlSerializer.Serialize(writter, obj, xmlSerializerNamespaces);
                return stringWriter.ToString();
            }
        }
    }
}
