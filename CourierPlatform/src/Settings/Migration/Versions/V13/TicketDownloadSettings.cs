/*
 * Sealed ticket download shape; its two masks and the .json format, leading dot included, are
 * defaults that remain when the XML omits those elements.
 */
using CourierPlatform.Settings.Migration.Versions.V11;

namespace CourierPlatform.Settings.Migration.Versions.V13
{
	public sealed class TicketDownloadSettings : BaseDownloadSettings
	{
		public string TechnologicalTicketMask { get; set; } = "{TechnologicalTicketId}";
		public string TransportTicketFormat { get; set; } = ".json";
		public string TransportTicketMask { get; set; } = "{TransportPackageIdInternal}";
	}
}
