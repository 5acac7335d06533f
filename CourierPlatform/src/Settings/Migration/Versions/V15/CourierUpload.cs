/*
 * Upload section shape whose source entries are this namespace's classes; UploadFutureDoc defaults
 * to true, so an XML file without that element turns it on.
 */
using CourierPlatform.Settings.Migration.Versions.V11;

namespace CourierPlatform.Settings.Migration.Versions.V15
{
	public class CourierUpload
	{
		public bool Enabled { get; set; }
		public bool StatusMonitoring { get; set; }
		public bool UploadFutureDoc { get; set; } = true;
		public UploadStruct DocumentsStruct { get; set; }
		public UploadNotStructByXmlCard DocumentsNotStructByXmlCard { get; set; }
		public UploadNotStructByName DocumentsNotStructByName { get; set; }
		public UploadPackagesByXmlCard DocumentPackages { get; set; }
		public UsePathSetting Tickets { get; set; }
	}
}
