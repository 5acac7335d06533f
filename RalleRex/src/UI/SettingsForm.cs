/*
 * Builds a settings dialog in code with two tabs. The general tab edits IDalnerixSettings, and the
 * relations tab lists the relations of the selected account from a local EcodDatabase. Values are
 * copied into the controls in the constructor and written back only by Save or, for relations,
 * before a server sync. Choosing an account disposes the previous database and opens a new one,
 * and disposing the form releases the last one. The column index constants tie SaveRelations and
 * ChooseFolder to the order in which the relation columns are added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Connector.Common;
using RalleRex.Core;
using RalleRex.Settings;

namespace RalleRex.UI
{
    /// <summary>
    /// Settings dialog: exchange period and timeout, receive options, file-name masks (general and by document
    /// type), download priority; and per account its relations: activity, encoding, folder and declaration.
    /// Relations come from the server inactive; they are switched on here.
    /// </summary>
    public class SettingsForm : Form
    {
        private const ExchangePlatform Platform = ExchangePlatform.EDI_DALNERIX;
        /// <summary>
        /// The columns are added in this order: four read-only text columns at 0 to 3 (Id, partner,
        /// direction, type), then activity, encoding, folder and declaration. Inserting a column
        /// earlier would shift all four indexes.
        /// </summary>
        private const int ColActivity = 4, ColEncoding = 5, ColPath = 6, ColDeclaration = 7;
        private readonly IDalnerixSettings _settings;
        private readonly IRouterFactory _routerFactory;
        /// <summary>
        /// The account combo box lists the logins in this same order, so its SelectedIndex indexes
        /// this list.
        /// </summary>
        private readonly List<ILicenseEDIAccount> _accounts;
        private readonly NumericUpDown _period = new NumericUpDown { Minimum = 5, Maximum = 120 };
        private readonly NumericUpDown _timeout = new NumericUpDown { Maximum = 3600 };
        private readonly CheckBox _onlyNew = new CheckBox { Text = "Загружать только новые документы", AutoSize = true };
        private readonly CheckBox _changeStatus = new CheckBox { Text = "Отмечать загруженные документы прочитанными (R)", AutoSize = true };
        private readonly CheckBox _byPriority = new CheckBox { Text = "Загружать документы в порядке типов:", AutoSize = true };
        private readonly TextBox _priority = new TextBox { Width = 300 };
        private readonly TextBox _mask = new TextBox { Width = 300 };
        private readonly DataGridView _masks = Grid();
        private readonly ComboBox _account = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 250 };
        private readonly DataGridView _relations = Grid();
        private readonly DataGridViewComboBoxColumn _encodings = new DataGridViewComboBoxColumn { HeaderText = "Кодировка" };
        /// <summary>
        /// Database of the account shown; null until an account is selected, so SaveRelations and
        /// SynchRelationship do nothing when there are no accounts.
        /// </summary>
        private EcodDatabase _database;

        public SettingsForm(IDalnerixSettings dalnerixSettings, IRouterFactory routerFactory, ILicensesWorker licensesWorker)
        {
            _settings = dalnerixSettings;
            _routerFactory = routerFactory;
            _accounts = licensesWorker.GetLicenseEdiAccounts().Where(x => x.ExchangePlatform == Platform).ToList();
            Text = "Настройки DALNERIX EDI";
            Width = 900;
            Height = 560;
            StartPosition = FormStartPosition.CenterParent;

            // Stored values are clamped to the control ranges, because NumericUpDown rejects
            // values outside Minimum and Maximum. A stored period of 2 shows as 5 and is saved as
            // 5.
            _period.Value = Math.Max(_period.Minimum, Math.Min(_period.Maximum, _settings.ExchangePeriod));
            _timeout.Value = Math.Max(0, Math.Min(_timeout.Maximum, _settings.ServerTimeout));
            _onlyNew.Checked = _settings.ReceiveOnlyNewDocuments;
            _changeStatus.Checked = _settings.ChangeReceiveDocStatus;
            _byPriority.Checked = _settings.ByTypeCodesPriority;
            // Joined with ", "; Save splits on commas, semicolons and spaces and upper-cases each
            // code, so "desadv; ORDERS" is saved as DESADV and ORDERS.
            _priority.Text = string.Join(", ", _settings.TypeCodesPriority);
            _mask.Text = _settings.NameReceivedFileMask;
            _masks.Columns.Add("Type", "Тип документа");
            _masks.Columns.Add("Mask", "Маска имени файла");
            // Type codes are entered only through AddMask; only the mask can be edited in the
            // grid.
            _masks.Columns[0].ReadOnly = true;
            foreach (var m in _settings.NameReceivedFileMasksByDocumentType)
                _masks.Rows.Add(m.DocumentTypeCode, m.Mask);

            var fields = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2 };
            AddRow(fields, "Период обмена, мин", _period);
            AddRow(fields, "Таймаут сервера, с (0 - по умолчанию)", _timeout);
            AddRow(fields, "", _onlyNew);
            AddRow(fields, "", _changeStatus);
            AddRow(fields, "", _byPriority);
            AddRow(fields, "Типы через запятую", _priority);
            AddRow(fields, "Маска имени загруженного файла", _mask);
            AddRow(fields, "Маски по типам документов:", new Label { Text = "%DocType% %DocNumber% %DocDate% %ReceivedDate% %FileID% %TrackingID% %PartnerIln% %PartnerName% %Direction%", AutoSize = true });
            var general = new TabPage("Общие");
            // The Fill grid is added before the panels docked Top and Bottom, so docking gives it
            // only the space they leave.
            general.Controls.Add(_masks);
            general.Controls.Add(fields);
            general.Controls.Add(Buttons(DockStyle.Bottom, NewButton("Добавить тип", AddMask), NewButton("Удалить", (s, e) =>
            {
                if (_masks.CurrentRow != null)
                    _masks.Rows.Remove(_masks.CurrentRow);
            })));

            foreach (var name in new[] { "Id", "Партнёр", "Направление", "Тип документа" })
                _relations.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = name, ReadOnly = true });
            _relations.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = "Активна" });
            // LoadRelations adds any other encoding a stored relation uses, because a combo box
            // cell whose value is not among its items raises a grid data error.
            _encodings.Items.AddRange("UTF-8", "windows-1251", "koi8-r", "iso-8859-5");
            _relations.Columns.Add(_encodings);
            _relations.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Папка (двойной щелчок - выбрать)" });
            _relations.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = "С декларацией XML" });
            _relations.CellDoubleClick += ChooseFolder;
            _account.Items.AddRange(_accounts.Select(x => (object)x.Login).ToArray());
            _account.SelectedIndexChanged += (s, e) => LoadRelations();
            var relations = new TabPage("Взаимосвязи");
            relations.Controls.Add(_relations);
            relations.Controls.Add(Buttons(DockStyle.Top, new Label { Text = "Пользователь", AutoSize = true }, _account,
                NewButton("Получить взаимосвязи с сервера", SynchRelationship)));

            var tabs = new TabControl { Dock = DockStyle.Fill };
            tabs.TabPages.Add(general);
            tabs.TabPages.Add(relations);
            Controls.Add(tabs);
            // Save runs before DialogResult is set, and setting DialogResult closes the modal
            // dialog.
            Controls.Add(Buttons(DockStyle.Bottom, NewButton("Сохранить", (s, e) => { Save(); DialogResult = DialogResult.OK; }),
                NewButton("Отмена", (s, e) => DialogResult = DialogResult.Cancel)));
            // Setting the index raises SelectedIndexChanged, which loads the first account's
            // relations; with no accounts the relations grid stays empty.
            if (_accounts.Any())
                _account.SelectedIndex = 0;
        }

        private static DataGridView Grid() => new DataGridView
        {
            Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
        };

        private static void AddRow(TableLayoutPanel panel, string label, Control control)
        {
            panel.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            panel.Controls.Add(control);
        }

        private static Button NewButton(string text, EventHandler click)
        {
            var button = new Button { Text = text, AutoSize = true };
            button.Click += click;
            return button;
        }

        private static FlowLayoutPanel Buttons(DockStyle dock, params Control[] controls)
        {
            var panel = new FlowLayoutPanel { Dock = dock, AutoSize = true };
            panel.Controls.AddRange(controls);
            return panel;
        }

        private void AddMask(object sender, EventArgs e)
        {
            // The codes already in the grid are passed to the type dialog; a new row starts with
            // the current general mask.
            var codes = _masks.Rows.Cast<DataGridViewRow>().Select(x => (string)x.Cells[0].Value);
            using (var form = new AddDocumentType(codes))
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                    _masks.Rows.Add(form.Result, _mask.Text);
            }
        }

        private void LoadRelations()
        {
            // The previous account's database is released before the next one is opened.
            _database?.Dispose();
            _database = new EcodDatabase(_accounts[_account.SelectedIndex]);
            _relations.Rows.Clear();
            foreach (var r in _database.GetRelationsThisAttribute("ALL", false))
            {
                if (!string.IsNullOrEmpty(r.Encoding) && !_encodings.Items.Contains(r.Encoding))
                    _encodings.Items.Add(r.Encoding);
                // Cell values follow the column order; the Id in column 0 is the key SaveRelations
                // sends back to the database.
                _relations.Rows.Add(r.Id, r.PartnerName + " [" + r.PartnerIln + "]", r.Direction, r.DocumentType + " " + r.DocumentVersion,
                    r.Activity, r.Encoding, r.Path, r.WithDeclaration);
            }
        }

        private void SaveRelations()
        {
            if (_database == null)
                return;
            // Commits a cell still being edited, such as a check box just clicked, so its value is
            // read below.
            _relations.EndEdit();
            // An empty encoding is saved as UTF-8; check box values are compared with true, so
            // null counts as false.
            foreach (DataGridViewRow row in _relations.Rows)
                _database.RefreshRelationSetting((string)row.Cells[0].Value, (string)row.Cells[ColEncoding].Value ?? "UTF-8",
                    (string)row.Cells[ColPath].Value, Equals(row.Cells[ColActivity].Value, true), Equals(row.Cells[ColDeclaration].Value, true));
        }

        private void SynchRelationship(object sender, EventArgs e)
        {
            if (_database == null)
                return;
            // Grid edits are saved first, because LoadRelations reloads the grid from the database
            // afterwards and would discard them.
            SaveRelations();
            try
            {
                using (var router = _routerFactory.Get(_accounts[_account.SelectedIndex], Platform))
                    router.SynchRelationship();
            }
            catch (Exception ex)
            {
                // Errors are logged and shown, and the grid is reloaded either way.
                Logger.Write("Ошибка получения взаимосвязей. ", ex);
                MessageBox.Show(this, ex.Message, "Ошибка");
            }
            LoadRelations();
        }

        private void ChooseFolder(object sender, DataGridViewCellEventArgs e)
        {
            // Only double-clicks on a folder cell open the dialog; the header row has index -1.
            if (e.RowIndex < 0 || e.ColumnIndex != ColPath)
                return;
            var cell = _relations.Rows[e.RowIndex].Cells[ColPath];
            // The dialog opens at the cell's current folder; cancelling leaves the cell unchanged.
            using (var dialog = new FolderBrowserDialog { SelectedPath = (string)cell.Value })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    cell.Value = dialog.SelectedPath;
            }
        }

        private void Save()
        {
            // Commits a mask still being edited so that it is read below.
            _masks.EndEdit();
            _settings.ExchangePeriod = (int)_period.Value;
            _settings.ServerTimeout = (int)_timeout.Value;
            _settings.ReceiveOnlyNewDocuments = _onlyNew.Checked;
            _settings.ChangeReceiveDocStatus = _changeStatus.Checked;
            _settings.ByTypeCodesPriority = _byPriority.Checked;
            _settings.TypeCodesPriority = _priority.Text.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => x.ToUpper()).ToList();
            _settings.NameReceivedFileMask = _mask.Text;
            // Every grid row becomes an entry, including one whose mask was left empty.
            _settings.NameReceivedFileMasksByDocumentType = _masks.Rows.Cast<DataGridViewRow>()
                .Select(x => new DocumentTypeMaskFileName((string)x.Cells[0].Value, (string)x.Cells[1].Value)).ToList();
            // The settings file is written before the relation settings go to the database.
            _settings.UpdateSettings();
            SaveRelations();
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the database of the last account shown.
            if (disposing)
                _database?.Dispose();
            base.Dispose(disposing);
        }
    }
}
