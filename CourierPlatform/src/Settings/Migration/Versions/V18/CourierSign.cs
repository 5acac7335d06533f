/*
 * Signing section shape whose nullable DaysBefore takes the place of the V16 SignFutureDoc flag;
 * Filters resolves to this namespace's SignFilters.
 */
using CourierPlatform.Settings.Migration.Versions.V02;
using CourierPlatform.Settings.Migration.Versions.V11;

namespace CourierPlatform.Settings.Migration.Versions.V18
{
	public class CourierSign
	{
		public bool Enabled { get; set; }
		public Cert Cert { get; set; }
		public FolderCfg Folder { get; set; }
		public SignFilters Filters { get; set; }
		public bool SendDraft { get; set; }
		public UsePathSetting UseExternalSignatureFile { get; set; }
		/// <summary>
		/// When DaysBefore is null, the element is left out of the XML.
		/// </summary>
		public int? DaysBefore { get; set; }
		public bool ParentFirst { get; set; }
		public bool AutoInputDataOfSigner { get; set; }
	}
}
