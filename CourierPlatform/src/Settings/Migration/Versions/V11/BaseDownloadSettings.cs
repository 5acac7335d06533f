/*
 * Download section shape made of the UsePathSetting path settings plus a document form and a
 * file-name mask.
 */
using System.Xml.Serialization;
using CourierPlatform.Settings.Migration.Versions.V03;

namespace CourierPlatform.Settings.Migration.Versions.V11
{
	public class BaseDownloadSettings : UsePathSetting
	{
		public DocumentForm Form { get; set; }

		public string Mask { get; set; }
	}
}
