/*
 * Filter base with the V14 defaults, but its properties are named ContragentFilter and
 * DocumentTypeFilter, so those names become the XML element names.
 */
using CourierPlatform.Settings.Migration.Versions.V14;

namespace CourierPlatform.Settings.Migration.Versions.V16
{
	public class BaseFilters
	{
		public bool DirectionIn { get; set; } = true;
		public bool DirectionOut { get; set; } = true;
		public ContragentFilter ContragentFilter { get; set; } = new ContragentFilter();
		public DocumentTypeFilter DocumentTypeFilter { get; set; } = new DocumentTypeFilter();
	}
}
