/*
 * Shared structured-upload settings: the path and enable flag from UsePathSetting, three option
 * flags, and correction options.
 */
using Connector.Common.Core;
using Connector.Common.Settings.FilterSettings;

namespace Connector.Common.Settings.UploadSettings
{
    public class BaseUploadStruct : UsePathSetting, IDeepCloneable<BaseUploadStruct>
    {
        public bool AutoInputDataOfSigner { get; set; }
        public bool ExtAttributeEnable { get; set; }
        public bool BindDocuments { get; set; }
        public CorrectionStruct Correction { get; set; }

        /// <summary>
        /// Only Correction needs its own copy; the other members are bools and an immutable string.
        /// </summary>
        public new BaseUploadStruct DeepClone()
        {
            var clone = (BaseUploadStruct)this.MemberwiseClone();
            clone.Correction = Correction?.DeepClone();

            return clone;
        }
    }
}
