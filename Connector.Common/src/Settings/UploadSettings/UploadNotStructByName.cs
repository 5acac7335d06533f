/*
 * Settings for uploading unstructured documents matched by file name: a folder list, plus enable
 * and signature flags.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Connector.Common.Settings.UploadSettings
{
    public class UploadNotStructByName : IDeepCloneable<UploadNotStructByName>
    {
        public List<NotStructByNameFolder> Folders { get; set; } = new();
        /// <summary>
        /// Static, so all instances share it and XML serialization leaves it out;
        /// NotStructByNameFolder.DefaultMask is built from it.
        /// </summary>
        public static readonly string Delimiter = "__";
        public bool Enabled { get; set; }

        /// <summary>
        /// Подписать документы
        /// </summary>
        public bool WithSignature { get; set; }

        public UploadNotStructByName DeepClone()
        {
            var clone = (UploadNotStructByName)this.MemberwiseClone();
            clone.Folders = Folders?.DeepClone();

            return clone;
        }
    }
}
