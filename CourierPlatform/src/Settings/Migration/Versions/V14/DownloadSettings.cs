/*
 * Download section shape with a pre-built BaseFilters in place of direction flags; Document and
 * Ticket stay null when absent.
 */
using System.Xml.Serialization;
using CourierPlatform.Settings.Migration.Versions.V06;
using CourierPlatform.Settings.Migration.Versions.V13;

namespace CourierPlatform.Settings.Migration.Versions.V14
{
	public class DownloadSettings
	{
		public bool Enabled { get; set; }
		public BaseFilters Filters { get; set; } = new BaseFilters();
		public DocumentDownloadSettings Document { get; set; }
		public TicketDownloadSettings Ticket { get; set; }
	}
}
