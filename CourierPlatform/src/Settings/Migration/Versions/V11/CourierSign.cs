/*
 * Signing section shape with an on/off switch, a certificate, a folder, CertFilters filters, draft
 * and future-document flags, and an optional external signature file path.
 */
using CourierPlatform.Settings.Migration.Versions.V02;

namespace CourierPlatform.Settings.Migration.Versions.V11
{
	public class CourierSign
	{
		public bool Enabled { get; set; }
		public Cert Cert { get; set; }
		public FolderCfg Folder { get; set; }
		public CertFilters Filters { get; set; }
		public bool SendDraft { get; set; }
		public UsePathSetting UseExternalSignatureFile { get; set; }
		public bool SignFutureDoc { get; set; }
		public bool ParentFirst { get; set; }
		public bool AutoInputDataOfSigner { get; set; }
	}
}
