/*
 * XML-serialized settings: EnableProcess gates Process, and AgreementFilePath is the folder that
 * holds Out\Agreement.
 */
using System.Security.AccessControl;

namespace Connector.Modules.MirerelUpload
{
    public class MirerelUploadSettings
    {
        public bool EnableProcess { get; set; }
        public string AgreementFilePath { get; set; }
    }
}
