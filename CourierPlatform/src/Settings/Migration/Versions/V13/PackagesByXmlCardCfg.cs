/*
 * Path setting for packages by XML card, with a SendSync flag.
 */
using CourierPlatform.Settings.Migration.Versions.V11;

namespace CourierPlatform.Settings.Migration.Versions.V13
{
	public class PackagesByXmlCardCfg : UsePathSetting
	{
		public bool SendSync { get; set; }
	}
}
