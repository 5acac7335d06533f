/*
 * Sign filters made of this namespace's base filters plus a correction-type filter created empty.
 */
using CourierPlatform.Settings.Migration.Versions.V14;

namespace CourierPlatform.Settings.Migration.Versions.V16
{
	public class SignFilters : BaseFilters
	{
		public CorrectionDocumentTypeFilter CorrectionDocumentTypeFilter { get; set; } = new CorrectionDocumentTypeFilter();
	}
}
