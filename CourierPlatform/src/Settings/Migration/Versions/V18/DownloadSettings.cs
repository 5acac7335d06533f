/*
 * Download section shape with a pre-built BaseFilters, plus Document and Ticket entries that stay
 * null when the XML omits them.
 */
using CourierPlatform.Settings.Migration.Versions.V13;
using CourierPlatform.Settings.Migration.Versions.V14;

namespace CourierPlatform.Settings.Migration.Versions.V18
{
	public class DownloadSettings
	{
		public bool Enabled { get; set; }
		public BaseFilters Filters { get; set; } = new BaseFilters();
		public DocumentDownloadSettings Document { get; set; }
		public TicketDownloadSettings Ticket { get; set; }
	}
}
