/*
 * Signing section shape with the same members as the V14 one, except that Filters is this
 * namespace's SignFilters, which uses the ContragentFilter and DocumentTypeFilter element names.
 */
using CourierPlatform.Settings.Migration.Versions.V02;
using CourierPlatform.Settings.Migration.Versions.V11;

namespace CourierPlatform.Settings.Migration.Versions.V16
{
	public class CourierSign
	{
		public bool Enabled { get; set; }
		public Cert Cert { get; set; }
		public FolderCfg Folder { get; set; }
		public SignFilters Filters { get; set; }
		public bool SendDraft { get; set; }
		public UsePathSetting UseExternalSignatureFile { get; set; }
		public bool SignFutureDoc { get; set; }
		public bool ParentFirst { get; set; }
		public bool AutoInputDataOfSigner { get; set; }
	}
}
