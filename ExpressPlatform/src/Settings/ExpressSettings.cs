/*
 * Exchange settings persisted as XML in ExpressSettings.xml next to the executing assembly.
 * UpdateSettings writes the current values there through Helper.Serialize, so write errors are
 * only logged. Version is left out of the file, and TypeCodesPriority entries are stored as
 * TypeCode elements.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using ExpressPlatform.Core;
using ExpressPlatform.Settings.Prizma;

namespace ExpressPlatform.Settings
{
    [XmlRoot]
    [System.Serializable]
    public class ExpressSettings : IExpressSettings
    {
        public int ExchangePeriod { get; set; } = 10;
        public string ServerAddress { get; set; } = string.Empty;
        public bool ReceiveOnlyNewDocuments { get; set; } = true;
        public bool ChangeReceiveDocStatus { get; set; } = true;

        /// <summary>
        /// Default name mask for received files, expanded by Helper.NameReceivedFile; type ORDERS,
        /// file id 5 and number 12 give ORDERS512.xml.
        /// </summary>
        public string NameReceivedFileMask { get; set; } = "%DocType%%FileID%%DocNumber%.xml";

        public List<DocumentTypeMaskFileName> NameReceivedFileMasksByDocumentType { get; set; } = new List<DocumentTypeMaskFileName>();

        public static string ExpressSettingsFileName => "ExpressSettings.xml";

        [XmlArrayItem("TypeCode")]
        public List<string> TypeCodesPriority { get; set; } = new List<string>();

        [XmlIgnore]
        public string Version => "1.1";

        public int ServerTimeout { get; set; }
        public bool ByTypeCodesPriority { get; set; }
        public PrizmaSettings PrizmaSettings { get; set; }

        public void UpdateSettings()
        {
            var exePath = Assembly.GetExecutingAssembly().Location;
            var exeDirectory = Path.GetDirectoryName(exePath);
            Helper.Serialize(Path.Combine(exeDirectory, ExpressSettingsFileName), this);
        }
    }
}
