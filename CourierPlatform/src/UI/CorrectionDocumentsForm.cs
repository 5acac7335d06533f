/*
 * Dialog that edits a DeepClone of the passed filter of documents with corrections: a check box
 * enables it, and two checked lists over the filter's AvailableTypes hold the types of corrected
 * and correcting documents. OK copies the check box and both checked code lists into the clone
 * exposed as CorrectionDocumentTypeFilter.
 */
using System.Windows.Forms;
using Connector.Common.Settings.FilterSettings;

namespace CourierPlatform.UI
{
    /// <summary>
    /// Фильтр по документам, имеющим исправления: типы исправляемых и исправляющих документов.
    /// </summary>
    public class CorrectionDocumentsForm : Form
    {
        public CorrectionDocumentsForm(CorrectionDocumentTypeFilter correctionDocumentTypeFilter)
        {
            CorrectionDocumentTypeFilter = correctionDocumentTypeFilter.DeepClone();
            Text = "Фильтр по документам, имеющим исправления";
            ClientSize = new System.Drawing.Size(700, 360);
            var enabled = new CheckBox { Text = "Использовать фильтр", Dock = DockStyle.Top, Checked = CorrectionDocumentTypeFilter.Enabled };
            var original = DialogHelper.CodeList(CorrectionDocumentTypeFilter.AvailableTypes, CorrectionDocumentTypeFilter.OriginalTypeCodes);
            var corrected = DialogHelper.CodeList(CorrectionDocumentTypeFilter.AvailableTypes, CorrectionDocumentTypeFilter.CorrectedTypeCodes);
            // The table fills row by row: both labels in the auto-sized first row, both lists in
            // the second row, which takes the rest.
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 2 };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            table.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            table.Controls.Add(new Label { Text = "Исправляемые документы", AutoSize = true });
            table.Controls.Add(new Label { Text = "Исправляющие документы", AutoSize = true });
            table.Controls.Add(original);
            table.Controls.Add(corrected);
            Controls.Add(table);
            // Added after the table, the check box docks at the top and the table fills the space
            // below it.
            Controls.Add(enabled);
            DialogHelper.AddOkCancel(this, () =>
            {
                CorrectionDocumentTypeFilter.Enabled = enabled.Checked;
                CorrectionDocumentTypeFilter.OriginalTypeCodes = DialogHelper.CheckedCodes(original);
                CorrectionDocumentTypeFilter.CorrectedTypeCodes = DialogHelper.CheckedCodes(corrected);
                return true;
            });
        }

        public CorrectionDocumentTypeFilter CorrectionDocumentTypeFilter { get; }
    }
}
