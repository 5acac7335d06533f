/*
 * Dialog that edits a contragent filter on a DeepClone of the passed filter; the clone, exposed as
 * ContragentFilter, is changed only when OK is pressed. The rules live in a grid managed by
 * ContragentsDataGrid: cell edits and button clicks are routed to it by column index, and the
 * company finder adds one rule for each company found on the server. A nested dialog edits one
 * rule's document type codes and processing mode, and on OK the check boxes and the grid's rules
 * are copied into the clone.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Connector.Common;
using Connector.Common.Core;
using Connector.Common.Settings.FilterSettings;
using Syletro.Eds.Core;

namespace CourierPlatform.UI
{
    /// <summary>
    /// Фильтр по контрагентам: правила для найденных на сервере компаний (ContragentsDataGrid).
    /// </summary>
    public class ContragentsFilterForm : Form
    {
        private readonly ContragentsDataGrid _contragents;

        public ContragentsFilterForm(ContragentFilter contragentFilter, bool useSettingsForProcessing, IClientWrapper clientWrapper)
        {
            ContragentFilter = contragentFilter.DeepClone();
            Text = "Фильтр по контрагенту";
            var grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false };
            _contragents = new ContragentsDataGrid(grid, useSettingsForProcessing);
            ClientSize = new System.Drawing.Size(_contragents.Width + 20, 450);
            // A null rule list is treated as empty.
            foreach (var rule in ContragentFilter.ContragentRules ?? new List<ContragentRule>())
                _contragents.AddContragent(rule);
            // Check box cells raise CellValueChanged only after the edit is committed; committing
            // on every dirty state applies a click at once.
            grid.CurrentCellDirtyStateChanged += (s, e) => grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            grid.CellValueChanged += GridCellValueChanged;
            grid.CellContentClick += GridCellContentClick;
            var enabled = new CheckBox { Text = "Использовать фильтр по контрагентам", AutoSize = true, Checked = ContragentFilter.Enabled };
            var excludeOther = new CheckBox { Text = "Не обрабатывать документы контрагентов, которых нет в списке", AutoSize = true, Checked = ContragentFilter.ExcludeOther };
            var options = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            options.Controls.AddRange(new Control[] { enabled, excludeOther });
            Controls.Add(grid);
            // byEdiCode is true when the ИдУчЭДО field was filled, so such rules require an EDI
            // code check; a new rule starts with no document type codes.
            Controls.Add(DialogHelper.CompanyFinder(clientWrapper, (company, byEdiCode) => _contragents.AddContragent(new ContragentRule
            {
                Id = company.Id,
                Name = company.Name,
                Inn = company.Inn,
                Kpp = company.Kpp,
                EdiCode = company.Code,
                NeedCheckEdiCode = byEdiCode,
                DocumentTypeCodes = new List<string>()
            })));
            // Added after the finder, the options dock above it at the top; the grid fills what
            // remains.
            Controls.Add(options);
            // accept always returns true, so OK always closes and copies the values.
            DialogHelper.AddOkCancel(this, () =>
            {
                ContragentFilter.Enabled = enabled.Checked;
                ContragentFilter.ExcludeOther = excludeOther.Checked;
                ContragentFilter.ContragentRules = _contragents.GetContragents();
                return true;
            });
        }

        public ContragentFilter ContragentFilter { get; }

        private void GridCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Header row clicks arrive with row index -1 and are ignored.
            if (e.RowIndex < 0)
                return;
            // Check box columns hold bool and the days column holds a string; the incoming
            // direction column maps to Direction.ToMe.
            var value = _contragents.DataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
            if (e.ColumnIndex == _contragents.DirectionInCheckBoxColumnIndex)
                _contragents.SetContragentDirection(e.RowIndex, Direction.ToMe, (bool)value);
            else if (e.ColumnIndex == _contragents.DirectionOutCheckBoxColumnIndex)
                _contragents.SetContragentDirection(e.RowIndex, Direction.Out, (bool)value);
            else if (e.ColumnIndex == _contragents.DaysBeforeColumnIndex)
                _contragents.SetContragentDaysBefore(e.RowIndex, (string)value);
            else if (e.ColumnIndex == _contragents.UseGeneralFiltersColumnIndex)
                _contragents.SetContragentUseGeneralFilters(e.RowIndex, (bool)value);
        }

        private void GridCellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
                return;
            // Deletion happens at once, without confirmation.
            if (e.ColumnIndex == _contragents.DeleteButtonColumnIndex)
                _contragents.DeleteContragent(e.RowIndex);
            else if (e.ColumnIndex == _contragents.EditDocumentsButtonColumnIndex)
                EditDocumentTypes(e.RowIndex);
        }

        /// <summary>
        /// Типы документов правила и режим: обрабатывать только их или все, кроме них.
        /// </summary>
        private void EditDocumentTypes(int rowIndex)
        {
            // The nested form is disposed by using after the dialog closes.
            using (var form = new Form { Text = "Типы документов контрагента", ClientSize = new System.Drawing.Size(600, 450) })
            {
                var modes = new Dictionary<DocumentTypesProcessingMode, string>
                {
                    { DocumentTypesProcessingMode.Allowed, "Обрабатывать только отмеченные типы" },
                    { DocumentTypesProcessingMode.NotAllowed, "Обрабатывать все типы, кроме отмеченных" }
                };
                // The source is a list of key/value pairs, so SelectedValue is the
                // DocumentTypesProcessingMode key.
                var mode = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList, DataSource = modes.ToList(), DisplayMember = "Value", ValueMember = "Key" };
                var codes = DialogHelper.CodeList(DialogHelper.DocumentTypes, _contragents.GetDocumentTypeCodes(rowIndex));
                form.Controls.Add(codes);
                form.Controls.Add(mode);
                DialogHelper.AddOkCancel(form, () => true);
                // The mode is selected on Load, once the bound combo has its items.
                form.Load += (s, e) => mode.SelectedValue = _contragents.GetDocumentTypesMode(rowIndex);
                // Only OK changes the rule; the row keeps its codes and mode on Cancel.
                if (form.ShowDialog(this) == DialogResult.OK)
                    _contragents.EditDocumentTypeCodes(rowIndex, DialogHelper.CheckedCodes(codes), (DocumentTypesProcessingMode)mode.SelectedValue);
            }
        }
    }
}
