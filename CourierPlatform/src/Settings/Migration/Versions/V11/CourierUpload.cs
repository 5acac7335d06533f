/*
 * Upload section shape that groups on/off switches with per-source settings: structured documents,
 * unstructured documents by XML card or by name, ZIP archives, DBF and tickets.
 */
using CourierPlatform.Settings.Migration.Versions.V01;

namespace CourierPlatform.Settings.Migration.Versions.V11
{
	public class CourierUpload
	{
		public bool Enabled { get; set; }
		public bool StatusMonitoring { get; set; }
		public bool UploadFutureDoc { get; set; }
		public UploadStructDocument Struct { get; set; }
		public DocExchangeCfg NotStructByXmlCard { get; set; }
		public NotStructByNameCfg NotStructByName { get; set; }
		public UsePathSetting ByZipArchive { get; set; }
		public UploadByDbf ByDbf { get; set; }
		public UploadTicket UploadTicket { get; set; }
	}
}
