/*
 * Shared base for structured and package uploads: a path setting plus signer, attribute, binding
 * and correction options.
 */
using CourierPlatform.Settings.Migration.Versions.V11;

namespace CourierPlatform.Settings.Migration.Versions.V15
{
	public class BaseUploadStruct : UsePathSetting
	{
		public bool AutoInputDataOfSigner { get; set; }
		public bool ExtAttributeEnable { get; set; }
		public bool BindDocuments { get; set; }
		public CorrectionStruct Correction { get; set; }
	}
}
