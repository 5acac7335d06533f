/*
 * Type filter holding per-code rules, each with its own optional DaysBefore; the rule list starts
 * empty.
 */
using System.Collections.Generic;

namespace CourierPlatform.Settings.Migration.Versions.V18
{
	public class DocumentTypeFilter
	{
		public bool Enabled { get; set; }
		public List<DocumentTypeRule> DocumentTypeRules { get; set; } = new List<DocumentTypeRule>();
	}
}
