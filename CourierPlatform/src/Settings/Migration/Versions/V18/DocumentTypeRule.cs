/*
 * One document type code paired with an optional DaysBefore value.
 */
using Connector.Common.Core;

namespace CourierPlatform.Settings.Migration.Versions.V18
{
	public class DocumentTypeRule
	{
		public int? DaysBefore { get; set; }
		public string Code { get; set; }
	}
}
