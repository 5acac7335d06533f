/*
 * A dialog that edits the document-type filter held in CalmelorSettings. Its list shows each code
 * from the CustomDocumentType enum with the enum's description. Codes saved in the settings are
 * ticked. The ticked items are mapped back to codes only when OK is pressed.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Connector.Common;
using Connector.Common.Core;
using Sphere.Shared.Core.Extentions;

namespace Connector.Modules.Calmelor.UI
{
	/// <summary>
	/// Фильтр типов документов: при включённом фильтре загружаются только документы отмеченных типов.
	/// По OK значения записываются в переданные настройки.
	/// </summary>
	public class DownloadDocumentFilterForm : Form
	{
		public DownloadDocumentFilterForm(CalmelorSettings settings)
		{
			Text = "Фильтр типов документов";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;

			var useFilter = new CheckBox { Text = "Использовать фильтр типов документов", AutoSize = true, Location = new Point(12, 12), Checked = settings.UseDownloadDocumentFilter };
			var types = new CheckedListBox { Location = new Point(12, 40), Size = new Size(560, 300), CheckOnClick = true, HorizontalScrollbar = true };
			// Leaves out All and groups the members by their enum member value. When several
			// members share one code, the code appears once with the first member's description,
			// and ToDictionary gets no duplicate keys.
			var descriptions = Enum.GetValues(typeof(CustomDocumentType)).Cast<CustomDocumentType>()
				.Where(x => x != CustomDocumentType.All)
				.GroupBy(x => x.GetEnumMemberValue())
				.ToDictionary(x => x.Key, x => x.First().GetDescription());
			// Коды из настроек, которых нет в справочнике, остаются в списке.
			var codes = descriptions.Keys.Concat(settings.DownloadDocumentFilter).Distinct().ToList();
			foreach (var code in codes)
			{
				// Items are added in the same order as codes, so the position of an item in the
				// list matches its position in codes.
				types.Items.Add(descriptions.TryGetValue(code, out var description) ? $"{code} - {description}" : code,
					settings.DownloadDocumentFilter.Contains(code));
			}

			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(402, 350) };
			ok.Click += (s, e) =>
			{
				settings.UseDownloadDocumentFilter = useFilter.Checked;
				// Each ticked index is mapped back through codes. So ticking the second item saves
				// codes[1], with no description text, and the order follows the list, not the
				// order of clicks.
				settings.DownloadDocumentFilter = types.CheckedIndices.Cast<int>().Select(i => codes[i]).ToList();
			};
			var cancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel, Location = new Point(492, 350) };
			AcceptButton = ok;
			CancelButton = cancel;
			Controls.AddRange(new Control[] { useFilter, types, ok, cancel });
			ClientSize = new Size(584, 385);
		}
	}
}
