/*
 * Settings stored as XML: the upload switch and the folder that is scanned for source files.
 */
using System.Windows.Forms;

namespace Connector.Modules.Nordavo.UI
{
    public class NordavoSettings
    {
        public bool EnableUploadAgreement { get; set; }
        public string SourceFilePath { get; set; }
    }
}
