/*
 * Dialog editing a DeepClone of ContragentMchdSettings in two grids. The upper grid lists MCHD
 * items with add and delete buttons. The lower one lists contragent rules whose combo column picks
 * an item by name or NotUseMchdText. Rules come from the existing settings and from
 * DialogHelper.CompanyFinder, and each grid row keeps its object in Tag. RefreshMchd rebuilds the
 * upper grid and the combo's item list from MchdItems, so it runs after every change to that list
 * and before any rule is added. Save writes the chosen names into the Tag rules.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Connector.Common;
using Connector.Common.Settings;

namespace CourierPlatform.UI
{
    /// <summary>
    /// Машиночитаемые доверенности для контрагентов: список доверенностей и доверенность каждого контрагента
    /// ("Не использовать" - подписывать без доверенности).
    /// </summary>
    public class MchdSettingsForContragentsForm : Form
    {
        /// <summary>
        /// Combo entry for signing without an MCHD; Save turns it into an empty MchdName.
        /// </summary>
        private const string NotUseMchdText = "Не использовать";
        private readonly DataGridView _gridMchd = Grid();
        private readonly DataGridView _gridRules = Grid();
        /// <summary>
        /// Its items are refilled by RefreshMchd; every rule cell must hold one of them, which is
        /// why AddRule maps unknown names to NotUseMchdText.
        /// </summary>
        private readonly DataGridViewComboBoxColumn _columnMchdName = new DataGridViewComboBoxColumn { HeaderText = "Доверенность" };

        public MchdSettingsForContragentsForm(ContragentMchdSettings contragentMchdSettings, IClientWrapper clientWrapper)
        {
            ContragentMchdSettings = contragentMchdSettings.DeepClone();
            // A null list becomes empty, so Any, Add, Remove and Select below work without null
            // checks.
            ContragentMchdSettings.MchdItems = ContragentMchdSettings.MchdItems ?? new List<Mchd>();
            Text = "Настройки машиночитаемых доверенностей для контрагентов";
            ClientSize = new System.Drawing.Size(860, 560);
            _gridMchd.Columns.Add("Name", "Наименование");
            _gridMchd.Columns.Add("ViewType", "Способ представления");
            _gridMchd.Columns.Add("Uuid", "Идентификатор доверенности");
            foreach (var name in new[] { "Наименование", "ИНН", "КПП", "ИдУчЭДО" })
                _gridRules.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = name, ReadOnly = true });
            _gridRules.Columns.Add(_columnMchdName);
            _gridRules.Columns.Add(new DataGridViewButtonColumn { HeaderText = string.Empty, Text = "Удалить", UseColumnTextForButtonValue = true });
            _gridRules.CellContentClick += (s, e) =>
            {
                // Column 5 is the button column: four text columns, then the combo, then the
                // button. A negative RowIndex is the header row and is ignored.
                if (e.RowIndex >= 0 && e.ColumnIndex == 5)
                    _gridRules.Rows.RemoveAt(e.RowIndex);
            };
            // Items are loaded before the rules so the combo already holds every name a rule can
            // show.
            RefreshMchd();
            foreach (var rule in ContragentMchdSettings.ContragentMchdRules ?? new List<ContragentMchdRule>())
                AddRule(rule);

            var buttonAdd = new Button { Text = "Добавить доверенность", AutoSize = true };
            buttonAdd.Click += (s, e) => AddMchd();
            var buttonDelete = new Button { Text = "Удалить доверенность", AutoSize = true };
            buttonDelete.Click += (s, e) => DeleteMchd();
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            buttons.Controls.AddRange(new Control[] { buttonAdd, buttonDelete });
            var groupMchd = new GroupBox { Text = "Доверенности", Dock = DockStyle.Top, Height = 220 };
            groupMchd.Controls.Add(_gridMchd);
            groupMchd.Controls.Add(buttons);
            var groupRules = new GroupBox { Text = "Контрагенты", Dock = DockStyle.Fill };
            groupRules.Controls.Add(_gridRules);
            // Each company picked in the finder becomes a new rule; the finder's byEdiCode flag
            // goes into NeedCheckEdiCode.
            groupRules.Controls.Add(DialogHelper.CompanyFinder(clientWrapper, (company, byEdiCode) => AddRule(new ContragentMchdRule
            {
                Id = company.Id,
                Name = company.Name,
                Inn = company.Inn,
                Kpp = company.Kpp,
                EdiCode = company.Code,
                NeedCheckEdiCode = byEdiCode
            })));
            // The Fill group is added before the Top group so the MCHD group keeps its fixed
            // 220-pixel strip at the top.
            Controls.Add(groupRules);
            Controls.Add(groupMchd);
            DialogHelper.AddOkCancel(this, Save);
        }

        public ContragentMchdSettings ContragentMchdSettings { get; }

        private static DataGridView Grid() => new DataGridView
        {
            Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
        };

        private void AddRule(ContragentMchdRule rule)
        {
            // If the rule names an MCHD absent from MchdItems, or has no name, the row shows
            // NotUseMchdText. A save then stores an empty name for it.
            var mchdName = ContragentMchdSettings.MchdItems.Any(x => x.Name == rule.MchdName) ? rule.MchdName : NotUseMchdText;
            // The fourth column shows the EdiCode only when the rule checks it, otherwise a fixed
            // text for all codes. The rule object is kept in Tag for Save.
            _gridRules.Rows[_gridRules.Rows.Add(rule.Name, rule.Inn, rule.Kpp, rule.NeedCheckEdiCode ? rule.EdiCode : "Все ИдУчЭДО", mchdName)].Tag = rule;
        }

        private void AddMchd()
        {
            // The dialog receives the existing names; a confirmed item is appended and both grids'
            // choices are rebuilt.
            using (var form = new AddMchdForm(ContragentMchdSettings.MchdItems.Select(x => x.Name)))
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    ContragentMchdSettings.MchdItems.Add(form.GetSettings());
                    RefreshMchd();
                }
            }
        }

        /// <summary>
        /// Контрагенты удалённой доверенности переходят на "Не использовать".
        /// </summary>
        private void DeleteMchd()
        {
            if (_gridMchd.CurrentRow == null)
                return;
            // Tag was set by RefreshMchd, so it is the same object stored in MchdItems and Remove
            // finds it.
            var mchd = (Mchd)_gridMchd.CurrentRow.Tag;
            ContragentMchdSettings.MchdItems.Remove(mchd);
            // Matching is by name: every rule pointing at the deleted item is reset.
            foreach (DataGridViewRow row in _gridRules.Rows)
                if ((string)row.Cells[4].Value == mchd.Name)
                    row.Cells[4].Value = NotUseMchdText;
            RefreshMchd();
        }

        private void RefreshMchd()
        {
            // Full rebuild: all rows and all combo items are recreated from MchdItems, with
            // NotUseMchdText always first.
            _gridMchd.Rows.Clear();
            foreach (var mchd in ContragentMchdSettings.MchdItems)
                _gridMchd.Rows[_gridMchd.Rows.Add(mchd.Name, mchd.MchdViewType == Syletro.Eds.Core.MchdViewType.Metadata ? "в виде метаданных" : "в виде файлов", mchd.Uuid)].Tag = mchd;
            _columnMchdName.Items.Clear();
            _columnMchdName.Items.Add(NotUseMchdText);
            _columnMchdName.Items.AddRange(ContragentMchdSettings.MchdItems.Select(x => (object)x.Name).ToArray());
        }

        private bool Save()
        {
            // Commits a combo choice still being edited before the cells are read.
            _gridRules.EndEdit();
            ContragentMchdSettings.ContragentMchdRules = _gridRules.Rows.Cast<DataGridViewRow>().Select(row =>
            {
                // The rule object kept in Tag is updated in place. Rows removed with the delete
                // button are absent, so their rules are dropped from the saved list.
                var rule = (ContragentMchdRule)row.Tag;
                var name = (string)row.Cells[4].Value;
                rule.MchdName = name == NotUseMchdText ? string.Empty : name;
                return rule;
            }).ToList();
            return true;
        }
    }
}
