/*
 * Structured upload settings: the shared base plus a sign flag.
 */
using Connector.Common.Core;
using Connector.Common.Settings.FilterSettings;

namespace Connector.Common.Settings.UploadSettings
{
    public class UploadStruct : BaseUploadStruct, IDeepCloneable<UploadStruct>
    {
        /// <summary>
        /// Подписать документы
        /// </summary>
        public bool WithSignature { get; set; }

        /// <summary>
        /// Correction is copied here as in BaseUploadStruct; WithSignature comes across with the
        /// memberwise copy.
        /// </summary>
        public new UploadStruct DeepClone()
        {
            var clone = (UploadStruct)this.MemberwiseClone();
            clone.Correction = Correction?.DeepClone();

            return clone;
        }
    }
}
