/*
 * Path setting for unstructured upload by XML card, with a signature flag.
 */
using CourierPlatform.Settings.Migration.Versions.V11;

namespace CourierPlatform.Settings.Migration.Versions.V15
{
	public class UploadNotStructByXmlCard : UsePathSetting
	{
		public bool WithSignature { get; set; }
	}
}
