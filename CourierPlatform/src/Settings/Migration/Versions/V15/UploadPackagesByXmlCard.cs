/*
 * Package upload shape: the shared structured options plus a SendSync flag.
 */
namespace CourierPlatform.Settings.Migration.Versions.V15
{
	public class UploadPackagesByXmlCard : BaseUploadStruct
	{
		public bool SendSync { get; set; }
	}
}
