/*
 * Filter base whose directions default to true and whose sub-filters start as empty objects, so
 * omitted elements do not leave them null.
 */
namespace CourierPlatform.Settings.Migration.Versions.V14
{
	public class BaseFilters
	{
		public bool DirectionIn { get; set; } = true;
		public bool DirectionOut { get; set; } = true;
		public ContragentFilter Contragent { get; set; } = new ContragentFilter();
		public DocumentTypeFilter DocumentType { get; set; } = new DocumentTypeFilter();
	}
}
