/*
 * Path setting extended with a flag for uploading with a signature.
 */
namespace CourierPlatform.Settings.Migration.Versions.V11
{
	public class DocExchangeCfg : UsePathSetting
	{
		public bool WithSignature { get; set; }
	}
}
