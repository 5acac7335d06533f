/*
 * Download section shape with an Enabled switch, In and Out direction flags, and separate document
 * and ticket settings.
 */
using System.Xml.Serialization;
using CourierPlatform.Settings.Migration.Versions.V11;

namespace CourierPlatform.Settings.Migration.Versions.V12
{
	public class DownloadSettings
	{
		public bool Enabled { get; set; }
		public bool DirectionIn { get; set; }
		public bool DirectionOut { get; set; }
		public Document Document { get; set; }
		public BaseDownloadSettings Ticket { get; set; }
	}
}
