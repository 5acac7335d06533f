/*
 * Sign filters made of the base filters plus a correction-type filter that starts as an empty
 * object.
 */
using System.Xml.Serialization;
using Connector.Common.Core;

namespace CourierPlatform.Settings.Migration.Versions.V14
{
	public class SignFilters : BaseFilters
	{
		public CorrectionDocumentTypeFilter CorrectionDocumentType { get; set; } = new CorrectionDocumentTypeFilter();
	}
}
