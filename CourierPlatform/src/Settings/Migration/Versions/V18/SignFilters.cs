/*
 * Sign filters made of the base filters plus a correction-type filter that starts as an empty
 * object.
 */
using CourierPlatform.Settings.Migration.Versions.V14;

namespace CourierPlatform.Settings.Migration.Versions.V18
{
	public class SignFilters : BaseFilters
	{
		public CorrectionDocumentTypeFilter CorrectionDocumentTypeFilter { get; set; } = new CorrectionDocumentTypeFilter();
	}
}
