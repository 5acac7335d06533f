/*
 * Path setting for card-based unstructured upload with a sign flag; every member is a plain value,
 * so a memberwise copy is enough.
 */
using System.Xml.Serialization;

namespace Connector.Common.Settings.UploadSettings
{
    public class UploadNotStructByXmlCard : UsePathSetting, IDeepCloneable<UploadNotStructByXmlCard>
    {
        public bool WithSignature { get; set; } // Подписать документы

        public new UploadNotStructByXmlCard DeepClone()
        {
            return (UploadNotStructByXmlCard)this.MemberwiseClone();
        }
    }
}
