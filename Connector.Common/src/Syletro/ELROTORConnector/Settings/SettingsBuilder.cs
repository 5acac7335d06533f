/*
 * Loads connector settings from an XML file and keeps the last loaded result. BuildFromXmlFile
 * deserializes the file and, on any failure, hands off to UpdateSettings. UpdateSettings renames
 * the root element, saves the file and calls BuildFromXmlFile again. GetResult then yields the
 * loaded settings, or the defaults if none are held.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Syletro.ELROTORConnector.Settings
{
    using Connector.Common.Settings;

    internal class SettingsBuilder
    {
        /// <summary>
        /// The lock is static, so deserialization is serialized across all builder instances, while
        /// the loaded settings stay per instance.
        /// </summary>
        private static readonly object lockObj = new object();

        private ConnectorSettings settings;

        /// <summary>
        ///     Построение из XML.
        /// </summary>
        /// <param name="fileName">Путь к файлу настроек.</param>
        /// <returns></returns>
        internal bool BuildFromXmlFile(string fileName)
        {
            // Once the held settings report IsNeedUpdate, the file is not read again and true is
            // returned at once.
            if (settings != null && settings.IsNeedUpdate)
                return true;

            try
            {
                lock (lockObj)
                {
                    var xmls = new XmlSerializer(typeof(ConnectorSettings));
                    using (var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                    {
                        // A null result clears settings before the throw, so GetResult falls back
                        // to defaults. A throwing Deserialize leaves the previous value in place.
                        settings = xmls.Deserialize(fs) as ConnectorSettings;
                        if (settings == null)
                            throw new Exception();
                    }
                }
            }
            catch (Exception)
            {
                return UpdateSettings(fileName);
            }

            return true;
        }

        internal ConnectorSettings GetResult()
        {
            return settings ?? Default();
        }

        /// <summary>
        /// Migrates a file whose root element has another name by renaming the root to
        /// ElrotorConnectorSettings and saving it. Returns false if the root already has that name,
        /// because the failure lies elsewhere.
        /// </summary>
        private bool UpdateSettings(string fileName)
        {
            try
            {
                var xmlSettings = new XmlDocument();

                xmlSettings.Load(fileName);

                XmlElement root = xmlSettings.DocumentElement;

                // This check ends the recursion: after one rename, the retried load either
                // succeeds or finds this name and gives up.
                if (root?.Name == "ElrotorConnectorSettings")
                    return false;

                XmlElement newRoot = xmlSettings.CreateElement("ElrotorConnectorSettings");

                if (root != null)
                {
                    // Only child nodes are deep-copied; attributes on the old root are not carried
                    // over.
                    foreach (XmlNode childNode in root.ChildNodes)
                        newRoot.AppendChild(childNode.CloneNode(true));

                    xmlSettings.ReplaceChild(newRoot, root);
                }

                xmlSettings.Save(fileName);

                return BuildFromXmlFile(fileName);
            }
            catch
            {
                return false;
            }
        }

        private ConnectorSettings Default()
        {
            return ConnectorSettings.Default();
        }
    }
}
