/*
 * Holds the module's exchange settings with their defaults. UpdateSettings writes the whole object
 * through Helper.Serialize to DalnerixSettingsFileName in the folder of the executing assembly.
 * SettingsForm copies these values into its controls and back.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using RalleRex.Core;

namespace RalleRex.Settings
{
    /// <summary>
    /// Settings kept as DalnerixSettings.xml next to RalleRex.dll.
    /// </summary>
    [XmlRoot]
    [System.Serializable]
    public class DalnerixSettings : IDalnerixSettings
    {
        public static string DalnerixSettingsFileName => "DalnerixSettings.xml";

        /// <summary>
        /// XmlIgnore keeps the fixed version string out of the file.
        /// </summary>
        [XmlIgnore]
        public string Version => "1.0";

        /// <summary>
        /// In minutes; SettingsForm clamps it to 5 through 120.
        /// </summary>
        public int ExchangePeriod { get; set; } = 10;
        /// <summary>
        /// In seconds; 0 leaves the web service client timeout unchanged.
        /// </summary>
        public int ServerTimeout { get; set; }
        public bool ReceiveOnlyNewDocuments { get; set; } = true;
        public bool ChangeReceiveDocStatus { get; set; } = true;
        public string NameReceivedFileMask { get; set; } = "%DocType%%FileID%%DocNumber%.xml";
        public List<DocumentTypeMaskFileName> NameReceivedFileMasksByDocumentType { get; set; } = new List<DocumentTypeMaskFileName>();
        public bool ByTypeCodesPriority { get; set; }

        /// <summary>
        /// Each code is written as its own TypeCode element.
        /// </summary>
        [XmlArrayItem("TypeCode")]
        public List<string> TypeCodesPriority { get; set; } = new List<string>();

        public void UpdateSettings()
        {
            Helper.Serialize(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), DalnerixSettingsFileName), this);
        }
    }
}
