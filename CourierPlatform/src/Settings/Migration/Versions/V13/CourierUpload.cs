/*
 * Upload section shape that adds a packages-by-XML-card entry to the same sources as the V11
 * upload.
 */
using CourierPlatform.Settings.Migration.Versions.V01;
using CourierPlatform.Settings.Migration.Versions.V11;
using DocExchangeCfg = CourierPlatform.Settings.Migration.Versions.V11.DocExchangeCfg;
using NotStructByNameCfg = CourierPlatform.Settings.Migration.Versions.V11.NotStructByNameCfg;

namespace CourierPlatform.Settings.Migration.Versions.V13
{
	public class CourierUpload
	{
		public bool Enabled { get; set; }
		public bool StatusMonitoring { get; set; }
		public bool UploadFutureDoc { get; set; }
		public UploadStructDocument Struct { get; set; }
		public DocExchangeCfg NotStructByXmlCard { get; set; }
		public NotStructByNameCfg NotStructByName { get; set; }
		public PackagesByXmlCardCfg PackagesByXmlCard { get; set; }
		public UsePathSetting ByZipArchive { get; set; }
		public UploadByDbf ByDbf { get; set; }
		public UploadTicket UploadTicket { get; set; }
	}
}
