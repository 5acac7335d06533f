/*
 * Structured upload shape with the DocExchangeCfg path and signature flag, plus signer, attribute,
 * binding, Inn-check and correction options.
 */
using CourierPlatform.Settings.Migration.Versions.V11;

namespace CourierPlatform.Settings.Migration.Versions.V13
{
	public class UploadStructDocument : DocExchangeCfg
	{
		public bool AutoInputDataOfSigner { get; set; }
		public bool ExtAttributeEnable { get; set; }
		public bool BindDocuments { get; set; }
		public CorrectionStructDocument Correction { get; set; }
		public bool InnDisableCheck { get; set; }
	}
}
