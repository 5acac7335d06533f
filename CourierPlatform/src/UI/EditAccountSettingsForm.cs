/*
 * Window for editing one Account. The constructor stores a DeepClone of the account as _edited and
 * builds tabs whose controls write into _edited's sections through closures. It also adds a tab
 * for each user module that has its own settings and a control. Only Save writes into the account
 * passed in. It copies the Download, Sign, Upload and Reject sections from _edited, plus the MCHD
 * control's settings, then calls EventProcessed on every module and raises SaveSettingsEvent. The
 * manual download on the first tab works from _edited, and the form disposes its modules when it
 * is disposed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Connector.Common;
using Connector.Common.Core;
using Connector.Common.Settings;
using Connector.Common.Settings.UploadSettings;
using CourierPlatform.Core.Courier;
using CourierPlatform.Core.Interfaces;
using CourierPlatform.Settings;
using Ninject;

namespace CourierPlatform.UI
{
    /// <summary>
    /// Настройки учётной записи: загрузка, обработка (FilterSettingsForm), выгрузка, отклонение, МЧД и страницы
    /// клиентских модулей со своими настройками. Правится копия учётной записи; "Сохранить" переносит её разделы
    /// в учётную запись, сохраняет настройки модулей и поднимает SaveSettingsEvent.
    /// </summary>
    public class EditAccountSettingsForm : Form
    {
        /// <summary>
        /// Every resolved module, including those without a tab; all of them are notified on Save
        /// and disposed with the form.
        /// </summary>
        private readonly IUserModule[] _modules;
        private readonly Account _account;
        /// <summary>
        /// Working copy that every tab binds to; the account itself changes only in Save.
        /// </summary>
        private readonly Account _edited;
        private readonly ICourierSettings _courierSettings;
        private readonly IClientWrapper _clientWrapper;
        private readonly IDownloadDocumentFactory _downloadDocumentFactory;
        private readonly EditAccountSettingsMchdControl _mchdControl;
        /// <summary>
        /// Null when the account has no subscription token; replaced with the filter dialog's value
        /// after OK.
        /// </summary>
        private TokenInfo _tokenInfo;
        /// <summary>
        /// Handed to FilterSettingsForm and replaced by the dialog's instance after OK.
        /// </summary>
        private ReversibleTokenActions _reversibleTokenActions = new ReversibleTokenActions();

        /// <summary>
        /// Raised at the end of a Save that passed the MCHD check.
        /// </summary>
        public event Action SaveSettingsEvent;

        public EditAccountSettingsForm(Account account, ICourierSettings courierSettings, IAccountCreator accountCreator, IClientWrapper clientWrapper, IDownloadDocumentFactory downloadDocumentFactory)
        {
            _account = account;
            _edited = account.DeepClone();
            _courierSettings = courierSettings;
            _clientWrapper = clientWrapper;
            _downloadDocumentFactory = downloadDocumentFactory;
            var token = _edited.Sign.Folder.SubscriptionToken;
            // An empty or null token gives null. Otherwise AddSubscriptionForm.IsActive is
            // evaluated once, when the form opens.
            _tokenInfo = string.IsNullOrEmpty(token) ? null : new TokenInfo(token, AddSubscriptionForm.IsActive(clientWrapper, token), true);
            Text = $"Настройки учётной записи {account.ConnectorLogin}";
            ClientSize = new Size(800, 600);
            StartPosition = FormStartPosition.CenterScreen;
            var tabs = new TabControl { Dock = DockStyle.Fill };
            AddDownloadPage(tabs);
            AddSignPage(tabs);
            AddUploadPage(tabs);
            var reject = Page(tabs, "Отклонение");
            PathRow(reject, "Отклонять документы, файлы которых помещены в каталог", _edited.Reject);
            // The MCHD tab starts from _edited.Mchd, but Save takes GetSettings from the control
            // rather than _edited.Mchd.
            _mchdControl = new EditAccountSettingsMchdControl(_edited.Mchd, clientWrapper) { Dock = DockStyle.Fill };
            tabs.TabPages.Add(new TabPage("МЧД") { Controls = { _mchdControl } });

            // Each additional module service type is resolved through the kernel and cast to
            // IUserModule; a type that does not implement it makes the cast throw inside the
            // constructor.
            _modules = UserModulesFactory.GetAdditionalModuleServices(CourierPlatform.Kernel)
                .Select(x => (IUserModule)CourierPlatform.Kernel.Get(x))
                .ToArray();
            foreach (var module in _modules)
            {
                // Init runs before UserControl and HasOwnSettings are read.
                module.Init(clientWrapper);
                // Only modules with their own settings and a control get a tab.
                if (module.HasOwnSettings && module.UserControl != null)
                {
                    var page = new TabPage(module.Name);
                    module.UserControl.Dock = DockStyle.Fill;
                    page.Controls.Add(module.UserControl);
                    tabs.TabPages.Add(page);
                }
            }
            var buttonSave = new Button { Text = "Сохранить", Dock = DockStyle.Right, Width = 120 };
            // Save's result is ignored here, so the form stays open after saving and after a
            // failed MCHD check alike.
            buttonSave.Click += (s, e) => Save();
            var buttonClose = new Button { Text = "Закрыть", Dock = DockStyle.Right, Width = 120, DialogResult = DialogResult.Cancel };
            var panel = new Panel { Dock = DockStyle.Bottom, Height = 32 };
            panel.Controls.AddRange(new Control[] { buttonSave, buttonClose });
            // The Fill tab control is added before the Bottom panel so the panel keeps its strip
            // at the bottom.
            Controls.Add(tabs);
            Controls.Add(panel);
            // Esc triggers the close button, which closes with DialogResult.Cancel and writes
            // nothing.
            CancelButton = buttonClose;
        }

        /// <summary>
        /// Переносит правки в учётную запись; при незаполненных полях МЧД ничего не сохраняет.
        /// </summary>
        public bool Save()
        {
            // Checked before any section is copied, so a failed check leaves the account as it was
            // and reports false.
            if (!_mchdControl.CheckRequiredFieldsAndValidateFieldsIfSettingsEnabled())
                return false;
            // The account receives DeepClone results of _edited's sections, while _edited stays
            // bound to the still-open tabs.
            _account.Download = _edited.Download.DeepClone();
            _account.Sign = _edited.Sign.DeepClone();
            _account.Upload = _edited.Upload.DeepClone();
            _account.Reject = _edited.Reject.DeepClone();
            _account.Mchd = _mchdControl.GetSettings().DeepClone();
            foreach (var module in _modules)
                module.EventProcessed();
            SaveSettingsEvent?.Invoke();
            return true;
        }

        private void AddDownloadPage(TabControl tabs)
        {
            // The closures below capture this Download object, so they keep writing to it as long
            // as _edited.Download is not replaced.
            var download = _edited.Download;
            var page = Page(tabs, "Загрузка");
            Check(page, "Загружать документы и квитанции", download.Enabled, x => download.Enabled = x);
            PathRow(page, "Документы в каталог", download.Document);
            var forms = new Dictionary<DocumentForm, string> { { DocumentForm.Archive, "В архиве" }, { DocumentForm.Single, "Одним файлом" }, { DocumentForm.TwoStage, "Двухэтапный" } };
            // The data source is a list of KeyValuePair entries, so SelectedValue is the
            // DocumentForm key and the text is the caption.
            var form = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 250, DataSource = forms.ToList(), DisplayMember = "Value", ValueMember = "Key" };
            Row(page, new Label { Text = "Форма документов", AutoSize = true }, form);
            // Selection waits for Load because a data-bound combo takes SelectedValue only once it
            // is on a created form.
            Load += (s, e) =>
            {
                form.SelectedValue = download.Document.Form;
                // The handler is attached after the initial selection, so showing the stored value
                // does not write it back.
                form.SelectedIndexChanged += (o, a) => download.Document.Form = (DocumentForm)form.SelectedValue;
            };
            Check(page, "Только документы с завершённым документооборотом", download.Document.IsDocflowCompleted, x => download.Document.IsDocflowCompleted = x);
            PathRow(page, "Квитанции в каталог", download.Ticket);
            Check(page, "Входящие", download.Filters.DirectionIn, x => download.Filters.DirectionIn = x);
            Check(page, "Исходящие", download.Filters.DirectionOut, x => download.Filters.DirectionOut = x);
            ButtonRow(page, "Фильтр по контрагенту", () =>
            {
                // The contragent filter is replaced only on OK; Cancel keeps the previous object.
                using (var dialog = new ContragentsFilterForm(download.Filters.ContragentFilter, false, _clientWrapper))
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        download.Filters.ContragentFilter = dialog.ContragentFilter;
            });
            ButtonRow(page, "Фильтр по типу документа", () =>
            {
                // false, false: no days-before column and editable; the result replaces the
                // download filter only on OK.
                using (var dialog = new DocumentFilterForm(false, false, download.Filters.DocumentTypeFilter))
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        download.Filters.DocumentTypeFilter = dialog.DocumentTypeFilter;
            });
            // The period starts as the last seven days up to today.
            var from = new DateTimePicker { Format = DateTimePickerFormat.Short, Width = 110, Value = DateTime.Today.AddDays(-7) };
            var to = new DateTimePicker { Format = DateTimePickerFormat.Short, Width = 110, Value = DateTime.Today };
            var manual = new Button { Text = "Загрузить документы за период", AutoSize = true };
            // The end is moved to the next midnight. Picking the same day in both pickers
            // therefore asks for that day's midnight to the following midnight, a full day.
            manual.Click += (s, e) => DownloadDocuments(from.Value.Date, to.Value.Date.AddDays(1));
            var period = new FlowLayoutPanel { AutoSize = true };
            period.Controls.AddRange(new Control[] { from, to, manual });
            Row(page, new Label { Text = "Документы, созданные с … по", AutoSize = true }, period);
        }

        /// <summary>
        /// Загрузка документов за период с настройками, заданными на странице (в том числе несохранёнными).
        /// </summary>
        private void DownloadDocuments(DateTime from, DateTime to)
        {
            // The license is checked for the account's Inn and Kpp; any status other than Success
            // is shown and nothing is downloaded.
            var status = CourierPlatform.Kernel.Get<ILicensesWorker>().GetStatusLicense(_account.Inn, _account.Kpp);
            if (status != StatusLicense.Success)
            {
                MessageBox.Show($"Результат проверки лицензии: {status.GetDescription()}", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The wait cursor is reset in finally, whether the download succeeds or throws.
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                // The download object is disposed once both calls return or one throws.
                using (var downloadDocument = _downloadDocumentFactory.GetDownloadDocument(_edited))
                {
                    // CancellationToken.None makes the manual run uncancellable; the message
                    // reports how many documents were found, not how many were saved.
                    var documents = downloadDocument.GetDocumentsForManualDownload(from, to, CancellationToken.None);
                    downloadDocument.ManualDownloadDocuments(documents, CancellationToken.None);
                    MessageBox.Show($"Найдено документов за период: {documents.Count}.", "Информация", MessageBoxButtons.OK);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and shown to the user, not rethrown, so the settings window
                // stays usable.
                Logger.Error("Ошибка загрузки документов за период.", ex, true);
                MessageBox.Show(ex.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        private void AddSignPage(TabControl tabs)
        {
            var page = Page(tabs, "Обработка");
            Check(page, "Обрабатывать (подписывать) документы и квитанции", _edited.Sign.Enabled, x => _edited.Sign.Enabled = x);
            ButtonRow(page, "Настройка фильтров для обработки", () =>
            {
                // The subscription dependencies come from the current, unsaved switches. Documents
                // need both Download.Enabled and Document.Enabled, tickets need Download.Enabled
                // and Ticket.Enabled, and status monitoring needs Upload.Enabled and
                // StatusMonitoring.
                var dependent = new SubscriptionDependentSettings
                {
                    DownloadDocumentsSubscriptionEnabled = _edited.Download.Enabled && _edited.Download.Document.Enabled,
                    DownloadTicketsSubscriptionEnabled = _edited.Download.Enabled && _edited.Download.Ticket.Enabled,
                    StatusMonitoringSubscriptionEnabled = _edited.Upload.Enabled && _edited.Upload.StatusMonitoring
                };
                // Token state is taken back only on OK, so Cancel keeps the previous token info
                // and reversible actions.
                using (var dialog = new FilterSettingsForm(_edited.Sign, _reversibleTokenActions, _tokenInfo, dependent, _edited, _courierSettings.Accounts, _clientWrapper))
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        _tokenInfo = dialog.TokenInfo;
                        _reversibleTokenActions = dialog.ReversibleTokenActions;
                    }
                }
            });
        }

        private void AddUploadPage(TabControl tabs)
        {
            var upload = _edited.Upload;
            var page = Page(tabs, "Выгрузка");
            Check(page, "Выгружать документы и квитанции", upload.Enabled, x => upload.Enabled = x);
            Check(page, "Отслеживать статусы отправленных документов", upload.StatusMonitoring, x => upload.StatusMonitoring = x);
            PathRow(page, "Структурированные документы", upload.DocumentsStruct);
            Check(page, "Подписывать структурированные документы", upload.DocumentsStruct.WithSignature, x => upload.DocumentsStruct.WithSignature = x);
            ButtonRow(page, "Корректировка структурированных документов", () => EditCorrection(upload.DocumentsStruct));
            PathRow(page, "Неструктурированные документы по XML-карточке", upload.DocumentsNotStructByXmlCard);
            Check(page, "Подписывать неструктурированные документы по XML-карточке", upload.DocumentsNotStructByXmlCard.WithSignature, x => upload.DocumentsNotStructByXmlCard.WithSignature = x);
            Check(page, "Неструктурированные документы на основании имени файла", upload.DocumentsNotStructByName.Enabled, x => upload.DocumentsNotStructByName.Enabled = x);
            ButtonRow(page, "Каталоги неструктурированных документов на основании имени файла", () =>
            {
                // The base folder handed to the dialog is the account path from _edited.GetPath()
                // joined with OUT; the folder list is replaced only on OK.
                using (var dialog = new NotStructByNameForm(upload.DocumentsNotStructByName.Folders, System.IO.Path.Combine(_edited.GetPath(), "OUT")))
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        upload.DocumentsNotStructByName.Folders = dialog.Folders;
            });
            PathRow(page, "Пакеты документов по XML-карточке", upload.DocumentPackages);
            ButtonRow(page, "Корректировка пакетов документов", () => EditCorrection(upload.DocumentPackages));
            PathRow(page, "Квитанции и ответы", upload.Tickets);
        }

        private void EditCorrection(BaseUploadStruct settings)
        {
            // A null Correction is shown as a new CorrectionStruct; the result is stored only on
            // OK.
            using (var dialog = new CorrectionForm(settings.Correction ?? new CorrectionStruct()))
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    settings.Correction = dialog.CorrectionStructDocument;
        }

        private static TableLayoutPanel Page(TabControl tabs, string title)
        {
            // Three columns: a fixed 330-pixel column for captions, a stretching one for inputs,
            // and an auto-sized one for buttons.
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, AutoScroll = true, Padding = new Padding(8) };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 330));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            tabs.TabPages.Add(new TabPage(title) { Controls = { table } });
            return table;
        }

        /// <summary>
        /// One control spans all three columns. Two controls put the second across columns two and
        /// three, and three controls take one column each, as in PathRow's check box, text box and
        /// browse button.
        /// </summary>
        private static void Row(TableLayoutPanel table, Control first, Control second = null, Control third = null)
        {
            table.Controls.Add(first);
            if (second == null)
                table.SetColumnSpan(first, 3);
            else
            {
                table.Controls.Add(second);
                if (third == null)
                    table.SetColumnSpan(second, 2);
                else
                    table.Controls.Add(third);
            }
        }

        private static void Check(TableLayoutPanel table, string text, bool value, Action<bool> set)
        {
            // Every toggle is written through set at once, so the bound setting always matches the
            // box.
            var checkBox = new CheckBox { Text = text, AutoSize = true, Checked = value };
            checkBox.CheckedChanged += (s, e) => set(checkBox.Checked);
            Row(table, checkBox);
        }

        private static void ButtonRow(TableLayoutPanel table, string text, Action click)
        {
            var button = new Button { Text = text, AutoSize = true };
            button.Click += (s, e) => click();
            Row(table, button);
        }

        /// <summary>
        /// Флажок Enabled, каталог Path и выбор каталога.
        /// </summary>
        private static void PathRow(TableLayoutPanel table, string text, UsePathSetting setting)
        {
            // The check box and the text box both write into setting immediately.
            var checkBox = new CheckBox { Text = text, AutoSize = true, Checked = setting.Enabled };
            checkBox.CheckedChanged += (s, e) => setting.Enabled = checkBox.Checked;
            var path = new TextBox { Text = setting.Path, Dock = DockStyle.Fill };
            path.TextChanged += (s, e) => setting.Path = path.Text;
            var browse = new Button { Text = "Обзор...", AutoSize = true };
            browse.Click += (s, e) =>
            {
                // The folder dialog opens at the current text. A chosen folder is put into the
                // text box, whose TextChanged handler then writes Path.
                using (var dialog = new FolderBrowserDialog { SelectedPath = path.Text })
                    if (dialog.ShowDialog() == DialogResult.OK)
                        path.Text = dialog.SelectedPath;
            };
            Row(table, checkBox, path, browse);
        }

        protected override void Dispose(bool disposing)
        {
            // Only modules that implement IDisposable are disposed, before the base form is
            // disposed.
            if (disposing)
                foreach (var module in _modules.OfType<IDisposable>())
                    module.Dispose();
            base.Dispose(disposing);
        }
    }
}
