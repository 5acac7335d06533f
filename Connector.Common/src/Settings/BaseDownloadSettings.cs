/*
 * Download options that add a document form and a file name mask, "{OriginalName}" by default, to
 * a path setting; DeepClone makes a member-wise copy.
 */
using Connector.Common.Core;

namespace Connector.Common.Settings
{
    public class BaseDownloadSettings : UsePathSetting, IDeepCloneable<BaseDownloadSettings>
    {
        #region Public Properties

        public DocumentForm Form { get; set; }
        public string Mask { get; set; } = "{OriginalName}";

        #endregion

        public BaseDownloadSettings DeepClone()
        {
            return (BaseDownloadSettings)MemberwiseClone();
        }
    }
}
