/*
 * Dialog that edits a DocumentTypeFilter as a grid with one row per document type. A check box
 * marks the types to process and, when useDaysBefore is set, a third combo column picks a
 * DaysBefore preset. The constructor builds the rows from DialogHelper.DocumentTypes plus any rule
 * codes not among them, puts types that already have a rule first, and ticks those rows. Save is
 * handed to DialogHelper.AddOkCancel. It writes the check box into Enabled and rebuilds
 * DocumentTypeRules from the ticked rows, which the caller then reads from the DocumentTypeFilter
 * property.
 */
using System.Linq;
using System.Windows.Forms;
using Connector.Common;
using Connector.Common.Settings.FilterSettings;
using Sphere.Shared.Core.Extentions;

namespace CourierPlatform.UI
{
    /// <summary>
    /// Фильтр по типам документов: отмеченные типы (и для обработки - срок обработки каждого).
    /// </summary>
    public class DocumentFilterForm : Form
    {
        private readonly CheckBox _checkBoxEnabled = new CheckBox { Text = "Использовать фильтр по типу документа", Dock = DockStyle.Top };
        private readonly DataGridView _grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false };

        public DocumentFilterForm(bool useDaysBefore, bool readOnly, DocumentTypeFilter documentTypeFilter)
        {
            // The form keeps and edits the object returned by DeepClone, not the argument, and
            // exposes it through DocumentTypeFilter.
            DocumentTypeFilter = documentTypeFilter.DeepClone();
            Text = "Фильтр по типу документа";
            // The window is wider only when the third, days-before column is added.
            ClientSize = new System.Drawing.Size(useDaysBefore ? 820 : 600, 500);
            _grid.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = "Обрабатывать", Width = 90 });
            _grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Тип документа", ReadOnly = true, AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            if (useDaysBefore)
                _grid.Columns.Add(new DataGridViewComboBoxColumn { HeaderText = "Обработка документов выполняется", Width = 220, DataSource = CommonHelper.DaysBeforePresets, ValueMember = "Key", DisplayMember = "Key" });
            // A null rule list is treated as empty, so no row starts ticked.
            var rules = DocumentTypeFilter.DocumentTypeRules ?? new System.Collections.Generic.List<DocumentTypeRule>();
            var codes = DialogHelper.DocumentTypes.Select(x => (Code: x.GetEnumMemberValue(), Title: DialogHelper.Title(x))).ToList();
            // Rule codes unknown to DialogHelper.DocumentTypes still get a row, titled with the
            // bare code, so they survive a save while they stay ticked.
            codes.AddRange(rules.Where(r => codes.All(c => c.Code != r.Code)).Select(r => (r.Code, r.Code)));
            // OrderBy on a bool key puts false first. Types that have a rule therefore come before
            // the rest, and the stable sort keeps the list order inside each group.
            foreach (var (code, title) in codes.OrderBy(c => rules.All(r => r.Code != c.Code)))
            {
                var rule = rules.FirstOrDefault(x => x.Code == code);
                // Rows.Add returns the new row's index; its first value ticks the row only when a
                // rule for the code exists.
                var row = _grid.Rows[_grid.Rows.Add(rule != null, title)];
                // The code is kept in Tag because the visible cell holds the title, and Save reads
                // the code back from here.
                row.Tag = code;
                // Picks the preset whose Value equals the rule's DaysBefore. With no rule or no
                // matching preset, FirstOrDefault gives the default pair and the cell stays empty.
                if (useDaysBefore)
                    row.Cells[2].Value = CommonHelper.DaysBeforePresets.FirstOrDefault(x => x.Value == rule?.DaysBefore).Key;
            }
            _checkBoxEnabled.Checked = DocumentTypeFilter.Enabled;
            // In read-only mode both the switch and the whole grid are locked.
            _checkBoxEnabled.Enabled = !readOnly;
            _grid.ReadOnly = readOnly;
            Controls.Add(_grid);
            // The Fill grid is added before the Top check box, so the check box keeps its strip
            // and the grid takes the rest.
            Controls.Add(_checkBoxEnabled);
            DialogHelper.AddOkCancel(this, Save);
        }

        public DocumentTypeFilter DocumentTypeFilter { get; }

        private bool Save()
        {
            // Commits a cell still being edited, otherwise the last toggled check box or combo
            // choice would not yet be in Value.
            _grid.EndEdit();
            DocumentTypeFilter.Enabled = _checkBoxEnabled.Checked;
            // true.Equals treats null or non-bool cell values as unticked. Cells.Count > 2 only
            // when the form was built with useDaysBefore, and an empty or unknown preset key gives
            // the default Value.
            DocumentTypeFilter.DocumentTypeRules = _grid.Rows.Cast<DataGridViewRow>()
                .Where(x => true.Equals(x.Cells[0].Value))
                .Select(x => new DocumentTypeRule
                {
                    Code = (string)x.Tag,
                    DaysBefore = x.Cells.Count > 2 ? CommonHelper.DaysBeforePresets.FirstOrDefault(p => p.Key == (string)x.Cells[2].Value).Value : null
                }).ToList();
            // No validation here: the result is true in every case.
            return true;
        }
    }
}
