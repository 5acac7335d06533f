/*
 * Download section shape whose Ticket entry is this namespace's TicketDownloadSettings, with mask
 * and format defaults, rather than a bare BaseDownloadSettings.
 */
using System.Xml.Serialization;
using CourierPlatform.Settings.Migration.Versions.V12;
using CourierPlatform.Settings.Migration.Versions.V13;

namespace CourierPlatform.Settings.Migration.Versions.V13
{
	public class DownloadSettings
	{
		public bool Enabled { get; set; }
		public bool DirectionIn { get; set; }
		public bool DirectionOut { get; set; }
		public Document Document { get; set; }
		public TicketDownloadSettings Ticket { get; set; }
	}
}
