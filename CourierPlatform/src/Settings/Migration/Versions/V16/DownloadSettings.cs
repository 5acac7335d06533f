/*
 * Download section shape with pre-built filters from this namespace's BaseFilters; Document and
 * Ticket have no default and stay null when absent.
 */
using CourierPlatform.Settings.Migration.Versions.V13;
using CourierPlatform.Settings.Migration.Versions.V14;

namespace CourierPlatform.Settings.Migration.Versions.V16
{
	public class DownloadSettings
	{
		public bool Enabled { get; set; }
		public BaseFilters Filters { get; set; } = new BaseFilters();
		public DocumentDownloadSettings Document { get; set; }
		public TicketDownloadSettings Ticket { get; set; }
	}
}
