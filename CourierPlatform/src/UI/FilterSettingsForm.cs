/*
 * A modal dialog edits one account's CourierSign settings: folder and subscription processing,
 * direction, the external signature folder, days-before and three filters. The constructor
 * deep-clones the token actions, token info, account and account list, builds the controls, binds
 * the days combo and then calls LoadConfigurations. The filter sub-dialogs replace only this
 * form's cloned filter fields, and the subscription dialog replaces only TokenInfo and
 * ReversibleTokenActions. SaveConfigurations, run from Apply or OK, writes the control states and
 * filter clones back into the caller's CourierSign. FormClosing turns the saved-or-not state into
 * the dialog result, and callers can then read TokenInfo and ReversibleTokenActions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Connector.Common;
using Connector.Common.Settings;
using Connector.Common.Settings.FilterSettings;
using CourierPlatform.Core;
using CourierPlatform.Core.Courier;
using CourierPlatform.Core.Interfaces;
using Ninject;

namespace CourierPlatform.UI
{
    public class FilterSettingsForm : Form
    {
        /// <summary>
        /// Stays Cancel until Apply or OK has saved. FormClosing copies it into DialogResult, so
        /// closing with Cancel or the close box after an Apply still reports OK.
        /// </summary>
        private DialogResult _closeDialogResult = DialogResult.Cancel;
        private readonly Account _account;
        private readonly IEnumerable<Account> _accountList;
        private readonly IClientWrapper _clientWrapper;
        private DocumentTypeFilter _documentTypeFilter;
        private ContragentFilter _contragentFilter;
        private CorrectionDocumentTypeFilter _correctionDocumentTypeFilter;
        private readonly SubscriptionDependentSettings _subscriptionDependentSettings;
        private readonly CourierSign _signSettings;
        /// <summary>
        /// Starts as the DeepClone of the constructor argument and is replaced by whatever the
        /// subscription dialog returns.
        /// </summary>
        public ReversibleTokenActions ReversibleTokenActions;

        private IContainer components;
        private GroupBox groupBoxFolders;
        private CheckBox checkBoxFolderDrafts;
        private CheckBox checkBoxFolderOnProcess;
        private CheckBox checkBoxFolderTickets;
        private GroupBox groupBoxBySubscription;
        private CheckBox checkBoxBySubscriptionTicket;
        private CheckBox checkBoxBySubscriptionDocument;
        private Button buttonSubscriptionSettings;
        private GroupBox groupBoxDirection;
        private CheckBox checkBoxDirectionInput;
        private CheckBox checkBoxDirectionOutput;
        private Button buttonFilterContragents;
        private Button buttonFilterDocuments;
        private Button buttonFilterCorrectedDocuments;
        private Button buttonUnprocessedDocuments;
        private CheckBox checkBoxSendDraft;
        private CheckBox checkBoxSignature;
        private Label labelFolderForSignature;
        private TextBox textBoxFolderForSignature;
        private Button buttonFolderForSignature;
        private GroupBox groupBoxCommonSettings;
        private CheckBox checkBoxParentFirst;
        private CheckBox checkBoxAutoInputDataOfSigner;
        private Button buttonOk;
        private Button buttonApply;
        private Button buttonCancel;
        private Label labelDocumentProcessingNeedSubscription;
        private ComboBox comboBoxDaysBefore;
        private Label labelDaysBefore;

        /// <summary>
        /// signSettings and subscriptionDependentSettings are kept by reference, so saves and
        /// subscription flags land in the caller's objects. tokenInfo may be null because of the
        /// null-conditional call, but account and accountList are dereferenced directly.
        /// </summary>
        public FilterSettingsForm(CourierSign signSettings, ReversibleTokenActions reversibleTokenActions, TokenInfo tokenInfo, SubscriptionDependentSettings subscriptionDependentSettings,
            Account account, IEnumerable<Account> accountList, IClientWrapper clientWrapper)
        {
            _signSettings = signSettings;
            ReversibleTokenActions = reversibleTokenActions.DeepClone();
            TokenInfo = tokenInfo?.DeepClone();
            _subscriptionDependentSettings = subscriptionDependentSettings;
            _account = account.DeepClone();
            _accountList = accountList.ToList().DeepClone();
            _clientWrapper = clientWrapper;

            // Controls are null until this runs, so the combo binding and LoadConfigurations must
            // come after it.
            InitializeComponent();

            // Items show their Key and store their Value, and SaveConfigurations reads that Value
            // back as int?. Binding can raise SelectedIndexChanged, which enables Apply;
            // LoadConfigurations disables it again at its end.
            comboBoxDaysBefore.DataSource = CommonHelper.DaysBeforePresets;
			comboBoxDaysBefore.DisplayMember = "Key";
			comboBoxDaysBefore.ValueMember = "Value";

            LoadConfigurations(); 
        }

        /// <summary>
        /// Null means no subscription token; non-null with IsActive false means a token that is not
        /// active. Both cases show the warning label.
        /// </summary>
        public TokenInfo TokenInfo { get; private set; }

        private void LoadConfigurations()
        {
	        checkBoxFolderDrafts.Checked = _signSettings.Folder.Draft;
	        checkBoxFolderOnProcess.Checked = _signSettings.Folder.OnProcess;
	        checkBoxFolderTickets.Checked = _signSettings.Folder.Tickets;

	        labelDocumentProcessingNeedSubscription.Visible = TokenInfo?.IsActive != true;

	        if (TokenInfo == null)
	        {
		        // The chained assignment sets all five properties to false, so with no token both
		        // subscription boxes end up unchecked and disabled.
		        checkBoxBySubscriptionDocument.Enabled = checkBoxBySubscriptionDocument.Checked = checkBoxBySubscriptionTicket.Enabled = checkBoxBySubscriptionTicket.Checked = buttonUnprocessedDocuments.Enabled = false;
	        }
	        else
	        {
		        // Checking these boxes fires their CheckedChanged handlers, which uncheck and
		        // disable the matching folder boxes. That overrides the folder values loaded just
		        // above, so this must run after them.
		        checkBoxBySubscriptionDocument.Checked = _signSettings.Folder.DocumentsSubscription;
		        checkBoxBySubscriptionTicket.Checked = _signSettings.Folder.TicketsSubscription;

		        if (TokenInfo.IsActive)
		        {
			        checkBoxBySubscriptionDocument.Enabled = checkBoxBySubscriptionTicket.Enabled = buttonUnprocessedDocuments.Enabled = true;
		        }
		        else
		        {
			        // With an inactive token, a box stays enabled only while it is checked. The
			        // user can turn it off, but the handler then disables it, so it cannot be
			        // turned back on.
			        checkBoxBySubscriptionDocument.Enabled = checkBoxBySubscriptionDocument.Checked;
			        checkBoxBySubscriptionTicket.Enabled = checkBoxBySubscriptionTicket.Checked;
			        buttonUnprocessedDocuments.Enabled = false;
		        }
	        }

	        checkBoxDirectionInput.Checked = _signSettings.Filters.DirectionIn;
	        checkBoxDirectionOutput.Checked = _signSettings.Filters.DirectionOut;
	        checkBoxSendDraft.Checked = _signSettings.SendDraft;
	        checkBoxSignature.Checked = _signSettings.UseExternalSignatureFile.Enabled;

	        // An empty stored path falls back to the account path plus OUT\WithSignature, so an
	        // account path of C:\data\acc1 gives C:\data\acc1\OUT\WithSignature.
	        // SaveConfigurations stores this text even when the signature option is off.
	        textBoxFolderForSignature.Text = string.IsNullOrEmpty(_signSettings.UseExternalSignatureFile.Path) ?
		        System.IO.Path.Combine(_account.GetPath(), "OUT", "WithSignature") : _signSettings.UseExternalSignatureFile.Path;

	        // The preset is matched by its Value against the stored DaysBefore.
	        comboBoxDaysBefore.SelectedItem = CommonHelper.DaysBeforePresets.FirstOrDefault(x => x.Value == _signSettings.DaysBefore);
	        checkBoxParentFirst.Checked = _signSettings.ParentFirst;
	        checkBoxAutoInputDataOfSigner.Checked = _signSettings.AutoInputDataOfSigner;

	        // Filters are edited on clones, so closing without saving leaves the settings' own
	        // filter objects untouched.
	        _documentTypeFilter = _signSettings.Filters.DocumentTypeFilter.DeepClone();
	        _contragentFilter = _signSettings.Filters.ContragentFilter.DeepClone();
            _correctionDocumentTypeFilter = _signSettings.Filters.CorrectionDocumentTypeFilter.DeepClone();

	        // Must follow the filter assignments, because it reads Enabled on all three filter
	        // fields.
	        UpdateButtonsColor();
	        // The checkbox and combo assignments above fire handlers that enable Apply; resetting
	        // it here makes Apply start disabled.
	        buttonApply.Enabled = false;
        }

        private void SaveConfigurations()
        {
			_signSettings.Folder.Draft = checkBoxFolderDrafts.Checked;
			_signSettings.Folder.OnProcess = checkBoxFolderOnProcess.Checked;
			_signSettings.Folder.Tickets = checkBoxFolderTickets.Checked;
            _signSettings.Folder.DocumentsSubscription = checkBoxBySubscriptionDocument.Checked;
			_signSettings.Folder.TicketsSubscription = checkBoxBySubscriptionTicket.Checked;

			_signSettings.Filters.DirectionIn = checkBoxDirectionInput.Checked;
			_signSettings.Filters.DirectionOut = checkBoxDirectionOutput.Checked;

			_signSettings.SendDraft = checkBoxSendDraft.Checked;
            _signSettings.UseExternalSignatureFile.Enabled = checkBoxSignature.Checked;
			_signSettings.UseExternalSignatureFile.Path = textBoxFolderForSignature.Text;

            // The cast unboxes the bound Value; when nothing is selected, SelectedValue is null
            // and DaysBefore becomes null.
            _signSettings.DaysBefore = (int?)comboBoxDaysBefore.SelectedValue;
			_signSettings.ParentFirst = checkBoxParentFirst.Checked;

			_signSettings.AutoInputDataOfSigner = checkBoxAutoInputDataOfSigner.Checked;

            // The fields are cloned again, so edits made in this form after an Apply do not alias
            // the saved filters.
            _signSettings.Filters.DocumentTypeFilter = _documentTypeFilter.DeepClone();
            _signSettings.Filters.ContragentFilter = _contragentFilter.DeepClone();
            _signSettings.Filters.CorrectionDocumentTypeFilter = _correctionDocumentTypeFilter.DeepClone();

            // Takes the current TokenInfo, which the subscription dialog may have replaced or set
            // to null.
            _signSettings.Folder.SubscriptionToken = TokenInfo?.Token;

            // Without a token, both subscription flags are forced off whatever the checkboxes
            // showed.
            if (string.IsNullOrEmpty(_signSettings.Folder.SubscriptionToken))
            {
	            _signSettings.Folder.DocumentsSubscription = _signSettings.Folder.TicketsSubscription = false;
            }
        }

        private void ButtonSubscriptionSettingsClick(object sender, EventArgs e)
        {
            try
            {
                // Builds one (login, token) tuple per account in the cloned list for the
                // subscription dialog.
                var connectorAndAuthTokenList = _accountList.Select(c => (c.ConnectorLogin, c.Sign.Folder.SubscriptionToken)).ToList();

                // Records the current checkbox states in the shared settings object before the
                // dialog sees it.
                _subscriptionDependentSettings.SignDocumentsSubscriptionEnabled = checkBoxBySubscriptionDocument.Checked;
                _subscriptionDependentSettings.SignTicketsSubscriptionEnabled = checkBoxBySubscriptionTicket.Checked;

                using (var addSubscriptionForm = new AddSubscriptionForm(_account.ConnectorLogin, connectorAndAuthTokenList, TokenInfo, ReversibleTokenActions,
                           _subscriptionDependentSettings, _clientWrapper))
                {
                    // The dialog's result is ignored. TokenInfo and the actions are taken from it
                    // however it closes, and Apply is enabled in every case.
                    addSubscriptionForm.ShowDialog();

                    TokenInfo = addSubscriptionForm.TokenInfo;
                    ReversibleTokenActions = addSubscriptionForm.ReversibleActions;

                    buttonApply.Enabled = true;
                    if (TokenInfo == null || !TokenInfo.IsActive)
                    {
                        // Unchecking here fires both subscription handlers, which re-enable the
                        // folder boxes. The next statement also enables Tickets and OnProcess
                        // directly.
                        checkBoxBySubscriptionTicket.Enabled = checkBoxBySubscriptionDocument.Enabled = 
                            buttonUnprocessedDocuments.Enabled = 
                                checkBoxBySubscriptionTicket.Checked = checkBoxBySubscriptionDocument.Checked = false;

                        labelDocumentProcessingNeedSubscription.Visible = 
                            checkBoxFolderTickets.Enabled = checkBoxFolderOnProcess.Enabled = true;
                    }
                    else
                    {
                        labelDocumentProcessingNeedSubscription.Visible = false;
                        checkBoxBySubscriptionTicket.Enabled = checkBoxBySubscriptionDocument.Enabled = 
                            buttonUnprocessedDocuments.Enabled  = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, from building the list, the dialog or the property reads, is
                // shown as a message. The form keeps whatever state it reached before the throw.
                MessageBox.Show(ex.Message);
            }
        }

        private void ButtonApplyClick(object sender, EventArgs e)
        {
            SaveConfigurations();
            // Marks the result OK without closing, so a later Cancel still returns OK.
            _closeDialogResult = DialogResult.OK;
            buttonApply.Enabled = false;
        }

        private void ButtonCancelClick(object sender, EventArgs e)
        {
            // Only closes; FormClosing decides the result from _closeDialogResult.
            Close();
        }

        private void ButtonContragentFilterClick(object sender, EventArgs e)
        {
            // The dialog receives the cloned filter; only an OK result replaces the field and
            // enables Apply.
            using (var dialog = new ContragentsFilterForm(_contragentFilter, true, _clientWrapper))
            {
                if (DialogResult.OK == dialog.ShowDialog())
                {
                    _contragentFilter = dialog.ContragentFilter;
	                UpdateButtonsColor();
                    buttonApply.Enabled = true;
                }
            }
        }

        private void ButtonCorrectionDocumentsClick(object sender, EventArgs e)
        {
            // Same pattern as the contragent filter: only an OK result replaces the correction
            // filter.
            using (var dialog = new CorrectionDocumentsForm(_correctionDocumentTypeFilter))
            {
                if (DialogResult.OK == dialog.ShowDialog())
                {
                    _correctionDocumentTypeFilter = dialog.CorrectionDocumentTypeFilter;
					UpdateButtonsColor();
					buttonApply.Enabled = true;
                }
            }
        }

        private void ButtonDocumentFilterClick(object sender, EventArgs e)
        {
            // Same pattern: only an OK result replaces the document-type filter.
            using (var dialog = new DocumentFilterForm(true, false, _documentTypeFilter))
            {
                if (DialogResult.OK == dialog.ShowDialog())
                {
                    _documentTypeFilter = dialog.DocumentTypeFilter;
                    UpdateButtonsColor();
                    buttonApply.Enabled = true;
                }
            }
        }

        private void ButtonFolderNotStructBySignatureClick(object sender, EventArgs e)
        {
            using (var dialog = new FolderBrowserDialog())
            {
                if (DialogResult.OK == dialog.ShowDialog())
                    textBoxFolderForSignature.Text = dialog.SelectedPath;
            }
            // Apply is enabled even when the folder dialog was cancelled.
            buttonApply.Enabled = true;
        }

        private void ButtonOkClick(object sender, EventArgs e)
        {
            SaveConfigurations();
            _closeDialogResult = DialogResult.OK;
            Close();
        }

        private void ButtonUnprocessedDocumentsClick(
            object sender,
            EventArgs e)
        {
            // The object comes from the kernel-resolved factory, and both it and the form are
            // disposed after the modal dialog closes. Nothing here changes the settings.
            using (var unprocessedDocument = CourierPlatform.Kernel.Get<IUnprocessedDocumentFactory>().GetUnprocessedDocument(_clientWrapper))
            using (var form = new UnprocessedDocumentForm(unprocessedDocument))
            {
                form.ShowDialog();
            }
        }

        private void CheckBoxBySubscriptionDocumentCheckedChanged(object sender, EventArgs e)
        {
	        // The document subscription excludes folder processing of drafts and in-process
	        // documents, so those boxes are cleared and locked while it is checked.
	        if (checkBoxBySubscriptionDocument.Checked)
	        {
		        checkBoxFolderDrafts.Checked = checkBoxFolderDrafts.Enabled = checkBoxFolderOnProcess.Checked = checkBoxFolderOnProcess.Enabled = false;
            }
	        else
	        {
		        checkBoxFolderDrafts.Enabled = checkBoxFolderOnProcess.Enabled = true;
            }

	        // Without an active token, an unchecked subscription box is disabled, so it cannot be
	        // checked again until a token is activated.
	        if (!checkBoxBySubscriptionDocument.Checked && TokenInfo?.IsActive != true)
	        {
                checkBoxBySubscriptionDocument.Enabled = false;
            }

	        buttonApply.Enabled = true;
        }

        private void CheckBoxSignatureCheckedChanged(object sender, EventArgs e)
        {
            // The folder controls start disabled from the designer and follow this checkbox from
            // then on. Loading Checked as true fires this handler and enables them.
            textBoxFolderForSignature.Enabled = checkBoxSignature.Checked;
            buttonFolderForSignature.Enabled = checkBoxSignature.Checked;
            labelFolderForSignature.Enabled = checkBoxSignature.Checked;
            buttonApply.Enabled = true;
        }

        private void CheckBoxBySubscriptionTicketCheckedChanged(object sender, EventArgs e)
        {
            // The ticket subscription excludes the Tickets folder box in the same way.
            if (checkBoxBySubscriptionTicket.Checked)
            {
                checkBoxFolderTickets.Checked = checkBoxFolderTickets.Enabled = false;
            }
            else
            {
                checkBoxFolderTickets.Enabled = true;
            }

            if (!checkBoxBySubscriptionTicket.Checked && TokenInfo?.IsActive != true)
            {
                checkBoxBySubscriptionTicket.Enabled = false;
            }

            buttonApply.Enabled = true;
        }

        /// <summary>
        /// Shared handler for the plain checkboxes and the days combo; any change marks the form as
        /// having unsaved edits.
        /// </summary>
        private void FilterSettingsEnabled(object sender, EventArgs e)
        {
            buttonApply.Enabled = true;
        }

        private void UpdateButtonsColor()
        {
	        // Blue (0, 98, 160) marks a filter whose Enabled is true; black marks a disabled one.
	        buttonFilterContragents.ForeColor = _contragentFilter.Enabled ?
		        System.Drawing.Color.FromArgb(0, 98, 160) : System.Drawing.Color.Black;
	        buttonFilterDocuments.ForeColor = _documentTypeFilter.Enabled ? 
		        System.Drawing.Color.FromArgb(0, 98, 160) : System.Drawing.Color.Black;
	        buttonFilterCorrectedDocuments.ForeColor = _correctionDocumentTypeFilter.Enabled ?
		        System.Drawing.Color.FromArgb(0, 98, 160) : System.Drawing.Color.Black;
        }

        private void FilterSettingsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs on every close path, including the close box, so the result always reflects
            // whether a save happened.
            DialogResult = _closeDialogResult;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the controls. The plain checkboxes and the days combo go to
        /// FilterSettingsEnabled; the two subscription boxes and the signature box go to their own
        /// handlers. The subscription boxes and the signature folder controls start disabled.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(FilterSettingsForm));
            this.groupBoxFolders = new GroupBox();
            this.checkBoxFolderOnProcess = new CheckBox();
            this.checkBoxFolderDrafts = new CheckBox();
            this.checkBoxFolderTickets = new CheckBox();
            this.groupBoxBySubscription = new GroupBox();
            this.checkBoxBySubscriptionDocument = new CheckBox();
            this.buttonSubscriptionSettings = new Button();
            this.checkBoxBySubscriptionTicket = new CheckBox();
            this.buttonUnprocessedDocuments = new Button();
            this.labelDocumentProcessingNeedSubscription = new Label();
            this.buttonApply = new Button();
            this.buttonCancel = new Button();
            this.groupBoxDirection = new GroupBox();
            this.checkBoxDirectionOutput = new CheckBox();
            this.checkBoxDirectionInput = new CheckBox();
            this.checkBoxAutoInputDataOfSigner = new CheckBox();
            this.checkBoxParentFirst = new CheckBox();
            this.checkBoxSendDraft = new CheckBox();
            this.checkBoxSignature = new CheckBox();
            this.labelFolderForSignature = new Label();
            this.textBoxFolderForSignature = new TextBox();
            this.buttonFolderForSignature = new Button();
            this.buttonFilterDocuments = new Button();
            this.buttonFilterContragents = new Button();
            this.groupBoxCommonSettings = new GroupBox();
            this.comboBoxDaysBefore = new ComboBox();
            this.labelDaysBefore = new Label();
            this.buttonOk = new Button();
            this.buttonFilterCorrectedDocuments = new Button();
            this.groupBoxFolders.SuspendLayout();
            this.groupBoxBySubscription.SuspendLayout();
            this.groupBoxDirection.SuspendLayout();
            this.groupBoxCommonSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxFolders
            // 
            this.groupBoxFolders.Controls.Add(this.checkBoxFolderOnProcess);
            this.groupBoxFolders.Controls.Add(this.checkBoxFolderDrafts);
            this.groupBoxFolders.Controls.Add(this.checkBoxFolderTickets);
            this.groupBoxFolders.Location = new Point(14, 12);
            this.groupBoxFolders.Name = "groupBoxFolders";
            this.groupBoxFolders.Size = new Size(157, 94);
            this.groupBoxFolders.TabIndex = 6;
            this.groupBoxFolders.TabStop = false;
            this.groupBoxFolders.Text = "Обработка по папкам";
            // 
            // checkBoxFolderOnProcess
            // 
            this.checkBoxFolderOnProcess.AutoSize = true;
            this.checkBoxFolderOnProcess.Location = new Point(9, 45);
            this.checkBoxFolderOnProcess.Name = "checkBoxFolderOnProcess";
            this.checkBoxFolderOnProcess.Size = new Size(106, 17);
            this.checkBoxFolderOnProcess.TabIndex = 8;
            this.checkBoxFolderOnProcess.Text = "На обработку";
            this.checkBoxFolderOnProcess.UseVisualStyleBackColor = true;
            this.checkBoxFolderOnProcess.CheckedChanged += new EventHandler(this.FilterSettingsEnabled);
            // 
            // checkBoxFolderDrafts
            // 
            this.checkBoxFolderDrafts.AutoSize = true;
            this.checkBoxFolderDrafts.Location = new Point(9, 20);
            this.checkBoxFolderDrafts.Name = "checkBoxFolderDrafts";
            this.checkBoxFolderDrafts.Size = new Size(90, 17);
            this.checkBoxFolderDrafts.TabIndex = 7;
            this.checkBoxFolderDrafts.Text = "Черновики";
            this.checkBoxFolderDrafts.UseVisualStyleBackColor = true;
            this.checkBoxFolderDrafts.CheckedChanged += new EventHandler(this.FilterSettingsEnabled);
            // 
            // checkBoxFolderTickets
            // 
            this.checkBoxFolderTickets.AutoSize = true;
            this.checkBoxFolderTickets.Location = new Point(9, 70);
            this.checkBoxFolderTickets.Name = "checkBoxFolderTickets";
            this.checkBoxFolderTickets.Size = new Size(89, 17);
            this.checkBoxFolderTickets.TabIndex = 2;
            this.checkBoxFolderTickets.Text = "Квитанции";
            this.checkBoxFolderTickets.UseVisualStyleBackColor = true;
            this.checkBoxFolderTickets.CheckedChanged += new EventHandler(this.FilterSettingsEnabled);
            // 
            // groupBoxBySubscription
            // 
            this.groupBoxBySubscription.Controls.Add(this.checkBoxBySubscriptionDocument);
            this.groupBoxBySubscription.Controls.Add(this.buttonSubscriptionSettings);
            this.groupBoxBySubscription.Controls.Add(this.checkBoxBySubscriptionTicket);
            this.groupBoxBySubscription.Controls.Add(this.buttonUnprocessedDocuments);
            this.groupBoxBySubscription.Controls.Add(this.labelDocumentProcessingNeedSubscription);
            this.groupBoxBySubscription.Location = new Point(170, 12);
            this.groupBoxBySubscription.Name = "groupBoxBySubscription";
            this.groupBoxBySubscription.Size = new Size(416, 94);
            this.groupBoxBySubscription.TabIndex = 6;
            this.groupBoxBySubscription.TabStop = false;
            this.groupBoxBySubscription.Text = "Обработка по подписке";
            // 
            // checkBoxBySubscriptionDocument
            // 
            this.checkBoxBySubscriptionDocument.AutoSize = true;
            this.checkBoxBySubscriptionDocument.Enabled = false;
            this.checkBoxBySubscriptionDocument.Location = new Point(9, 45);
            this.checkBoxBySubscriptionDocument.Name = "checkBoxBySubscriptionDocument";
            this.checkBoxBySubscriptionDocument.Size = new Size(178, 17);
            this.checkBoxBySubscriptionDocument.TabIndex = 9;
            this.checkBoxBySubscriptionDocument.Text = "Обрабатывать документы";
            this.checkBoxBySubscriptionDocument.UseVisualStyleBackColor = true;
            this.checkBoxBySubscriptionDocument.CheckedChanged += new EventHandler(this.CheckBoxBySubscriptionDocumentCheckedChanged);
            // 
            // buttonSubscriptionSettings
            // 
            this.buttonSubscriptionSettings.Location = new Point(210, 20);
            this.buttonSubscriptionSettings.Name = "buttonSubscriptionSettings";
            this.buttonSubscriptionSettings.Size = new Size(190, 23);
            this.buttonSubscriptionSettings.TabIndex = 4;
            this.buttonSubscriptionSettings.Text = "Настроить подписку";
            this.buttonSubscriptionSettings.UseVisualStyleBackColor = true;
            this.buttonSubscriptionSettings.Click += new EventHandler(this.ButtonSubscriptionSettingsClick);
            // 
            // checkBoxBySubscriptionTicket
            // 
            this.checkBoxBySubscriptionTicket.AutoSize = true;
            this.checkBoxBySubscriptionTicket.Enabled = false;
            this.checkBoxBySubscriptionTicket.Location = new Point(9, 70);
            this.checkBoxBySubscriptionTicket.Name = "checkBoxBySubscriptionTicket";
            this.checkBoxBySubscriptionTicket.Size = new Size(176, 17);
            this.checkBoxBySubscriptionTicket.TabIndex = 3;
            this.checkBoxBySubscriptionTicket.Text = "Обрабатывать квитанции";
            this.checkBoxBySubscriptionTicket.UseVisualStyleBackColor = true;
            this.checkBoxBySubscriptionTicket.CheckedChanged += new EventHandler(this.CheckBoxBySubscriptionTicketCheckedChanged);
            // 
            // buttonUnprocessedDocuments
            // 
            this.buttonUnprocessedDocuments.Location = new Point(210, 50);
            this.buttonUnprocessedDocuments.Margin = new Padding(7, 10, 7, 10);
            this.buttonUnprocessedDocuments.Name = "buttonUnprocessedDocuments";
            this.buttonUnprocessedDocuments.Size = new Size(190, 34);
            this.buttonUnprocessedDocuments.TabIndex = 62;
            this.buttonUnprocessedDocuments.Text = "Загрузка событий по необработанным документам";
            this.buttonUnprocessedDocuments.UseVisualStyleBackColor = true;
            this.buttonUnprocessedDocuments.Click += new EventHandler(this.ButtonUnprocessedDocumentsClick);
            // 
            // labelDocumentProcessingNeedSubscription
            // 
            this.labelDocumentProcessingNeedSubscription.AutoSize = true;
            this.labelDocumentProcessingNeedSubscription.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            this.labelDocumentProcessingNeedSubscription.ForeColor = Color.Red;
            this.labelDocumentProcessingNeedSubscription.Location = new Point(6, 22);
            this.labelDocumentProcessingNeedSubscription.Margin = new Padding(4, 0, 4, 0);
            this.labelDocumentProcessingNeedSubscription.Name = "labelDocumentProcessingNeedSubscription";
            this.labelDocumentProcessingNeedSubscription.Size = new Size(129, 13);
            this.labelDocumentProcessingNeedSubscription.TabIndex = 31;
            this.labelDocumentProcessingNeedSubscription.Text = "Настройте подписку";
            this.labelDocumentProcessingNeedSubscription.Visible = false;
            // 
            // buttonApply
            // 
            this.buttonApply.Location = new Point(406, 425);
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.Size = new Size(87, 23);
            this.buttonApply.TabIndex = 10;
            this.buttonApply.Text = "Применить";
            this.buttonApply.UseVisualStyleBackColor = true;
            this.buttonApply.Click += new EventHandler(this.ButtonApplyClick);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new Point(499, 425);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(87, 23);
            this.buttonCancel.TabIndex = 11;
            this.buttonCancel.Text = "Отмена";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.ButtonCancelClick);
            // 
            // groupBoxDirection
            // 
            this.groupBoxDirection.Controls.Add(this.checkBoxDirectionOutput);
            this.groupBoxDirection.Controls.Add(this.checkBoxDirectionInput);
            this.groupBoxDirection.Location = new Point(14, 112);
            this.groupBoxDirection.Name = "groupBoxDirection";
            this.groupBoxDirection.Size = new Size(572, 46);
            this.groupBoxDirection.TabIndex = 14;
            this.groupBoxDirection.TabStop = false;
            this.groupBoxDirection.Text = "Выбор направления обработки";
            // 
            // checkBoxDirectionOutput
            // 
            this.checkBoxDirectionOutput.AutoSize = true;
            this.checkBoxDirectionOutput.Location = new Point(133, 20);
            this.checkBoxDirectionOutput.Name = "checkBoxDirectionOutput";
            this.checkBoxDirectionOutput.Size = new Size(93, 17);
            this.checkBoxDirectionOutput.TabIndex = 1;
            this.checkBoxDirectionOutput.Text = "Исходящие";
            this.checkBoxDirectionOutput.UseVisualStyleBackColor = true;
            this.checkBoxDirectionOutput.CheckedChanged += new EventHandler(this.FilterSettingsEnabled);
            // 
            // checkBoxDirectionInput
            // 
            this.checkBoxDirectionInput.AutoSize = true;
            this.checkBoxDirectionInput.Location = new Point(9, 20);
            this.checkBoxDirectionInput.Name = "checkBoxDirectionInput";
            this.checkBoxDirectionInput.Size = new Size(87, 17);
            this.checkBoxDirectionInput.TabIndex = 0;
            this.checkBoxDirectionInput.Text = "Входящие";
            this.checkBoxDirectionInput.UseVisualStyleBackColor = true;
            this.checkBoxDirectionInput.CheckedChanged += new EventHandler(this.FilterSettingsEnabled);
            // 
            // checkBoxAutoInputDataOfSigner
            // 
            this.checkBoxAutoInputDataOfSigner.AutoSize = true;
            this.checkBoxAutoInputDataOfSigner.Location = new Point(9, 143);
            this.checkBoxAutoInputDataOfSigner.Name = "checkBoxAutoInputDataOfSigner";
            this.checkBoxAutoInputDataOfSigner.Size = new Size(200, 17);
            this.checkBoxAutoInputDataOfSigner.TabIndex = 15;
            this.checkBoxAutoInputDataOfSigner.Text = "Автоподстановка подписанта";
            this.checkBoxAutoInputDataOfSigner.UseVisualStyleBackColor = true;
            this.checkBoxAutoInputDataOfSigner.CheckedChanged += new EventHandler(this.FilterSettingsEnabled);
            // 
            // checkBoxParentFirst
            // 
            this.checkBoxParentFirst.AutoSize = true;
            this.checkBoxParentFirst.Location = new Point(9, 120);
            this.checkBoxParentFirst.Name = "checkBoxParentFirst";
            this.checkBoxParentFirst.Size = new Size(301, 17);
            this.checkBoxParentFirst.TabIndex = 16;
            this.checkBoxParentFirst.Text = "Подписывать сначала родительский документ";
            this.checkBoxParentFirst.UseVisualStyleBackColor = true;
            this.checkBoxParentFirst.CheckedChanged += new EventHandler(this.FilterSettingsEnabled);
            // 
            // checkBoxSendDraft
            // 
            this.checkBoxSendDraft.AutoSize = true;
            this.checkBoxSendDraft.Location = new Point(9, 20);
            this.checkBoxSendDraft.Name = "checkBoxSendDraft";
            this.checkBoxSendDraft.Size = new Size(239, 17);
            this.checkBoxSendDraft.TabIndex = 17;
            this.checkBoxSendDraft.Text = "Отправлять черновики по маршруту";
            this.checkBoxSendDraft.UseVisualStyleBackColor = true;
            this.checkBoxSendDraft.CheckedChanged += new EventHandler(this.FilterSettingsEnabled);
            // 
            // checkBoxSignature
            // 
            this.checkBoxSignature.AutoSize = true;
            this.checkBoxSignature.Location = new Point(9, 43);
            this.checkBoxSignature.Name = "checkBoxSignature";
            this.checkBoxSignature.Size = new Size(328, 17);
            this.checkBoxSignature.TabIndex = 17;
            this.checkBoxSignature.Text = "Подписывать документы внешним файлом подписи";
            this.checkBoxSignature.UseVisualStyleBackColor = true;
            this.checkBoxSignature.CheckedChanged += new EventHandler(this.CheckBoxSignatureCheckedChanged);
            // 
            // labelFolderForSignature
            // 
            this.labelFolderForSignature.AutoSize = true;
            this.labelFolderForSignature.Enabled = false;
            this.labelFolderForSignature.Location = new Point(6, 66);
            this.labelFolderForSignature.Margin = new Padding(3);
            this.labelFolderForSignature.Name = "labelFolderForSignature";
            this.labelFolderForSignature.Size = new Size(53, 13);
            this.labelFolderForSignature.TabIndex = 42;
            this.labelFolderForSignature.Text = "Каталог";
            this.labelFolderForSignature.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // textBoxFolderForSignature
            // 
            this.textBoxFolderForSignature.Enabled = false;
            this.textBoxFolderForSignature.Location = new Point(63, 63);
            this.textBoxFolderForSignature.Margin = new Padding(7, 10, 7, 10);
            this.textBoxFolderForSignature.Name = "textBoxFolderForSignature";
            this.textBoxFolderForSignature.ReadOnly = true;
            this.textBoxFolderForSignature.Size = new Size(410, 21);
            this.textBoxFolderForSignature.TabIndex = 41;
            // 
            // buttonFolderForSignature
            // 
            this.buttonFolderForSignature.Enabled = false;
            this.buttonFolderForSignature.Location = new Point(479, 62);
            this.buttonFolderForSignature.Margin = new Padding(7, 10, 7, 10);
            this.buttonFolderForSignature.Name = "buttonFolderForSignature";
            this.buttonFolderForSignature.Size = new Size(87, 23);
            this.buttonFolderForSignature.TabIndex = 40;
            this.buttonFolderForSignature.Text = "Выбрать";
            this.buttonFolderForSignature.UseVisualStyleBackColor = true;
            this.buttonFolderForSignature.Click += new EventHandler(this.ButtonFolderNotStructBySignatureClick);
            // 
            // buttonFilterDocuments
            // 
            this.buttonFilterDocuments.Location = new Point(14, 205);
            this.buttonFilterDocuments.Margin = new Padding(4, 3, 4, 3);
            this.buttonFilterDocuments.Name = "buttonFilterDocuments";
            this.buttonFilterDocuments.Size = new Size(196, 21);
            this.buttonFilterDocuments.TabIndex = 57;
            this.buttonFilterDocuments.Text = "Фильтр по типу документа";
            this.buttonFilterDocuments.UseVisualStyleBackColor = true;
            this.buttonFilterDocuments.Click += new EventHandler(this.ButtonDocumentFilterClick);
            // 
            // buttonFilterContragents
            // 
            this.buttonFilterContragents.Location = new Point(14, 171);
            this.buttonFilterContragents.Margin = new Padding(7, 10, 7, 10);
            this.buttonFilterContragents.Name = "buttonFilterContragents";
            this.buttonFilterContragents.Size = new Size(196, 21);
            this.buttonFilterContragents.TabIndex = 56;
            this.buttonFilterContragents.Text = "Фильтр по контрагенту";
            this.buttonFilterContragents.UseVisualStyleBackColor = true;
            this.buttonFilterContragents.Click += new EventHandler(this.ButtonContragentFilterClick);
            // 
            // groupBoxCommonSettings
            // 
            this.groupBoxCommonSettings.Controls.Add(this.comboBoxDaysBefore);
            this.groupBoxCommonSettings.Controls.Add(this.labelDaysBefore);
            this.groupBoxCommonSettings.Controls.Add(this.checkBoxSendDraft);
            this.groupBoxCommonSettings.Controls.Add(this.checkBoxSignature);
            this.groupBoxCommonSettings.Controls.Add(this.labelFolderForSignature);
            this.groupBoxCommonSettings.Controls.Add(this.textBoxFolderForSignature);
            this.groupBoxCommonSettings.Controls.Add(this.buttonFolderForSignature);
            this.groupBoxCommonSettings.Controls.Add(this.checkBoxParentFirst);
            this.groupBoxCommonSettings.Controls.Add(this.checkBoxAutoInputDataOfSigner);
            this.groupBoxCommonSettings.Location = new Point(14, 241);
            this.groupBoxCommonSettings.Name = "groupBoxCommonSettings";
            this.groupBoxCommonSettings.Size = new Size(572, 171);
            this.groupBoxCommonSettings.TabIndex = 58;
            this.groupBoxCommonSettings.TabStop = false;
            this.groupBoxCommonSettings.Text = "Общие настройки";
            // 
            // comboBoxDaysBefore
            // 
            this.comboBoxDaysBefore.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxDaysBefore.FormattingEnabled = true;
            this.comboBoxDaysBefore.Location = new Point(229, 95);
            this.comboBoxDaysBefore.Name = "comboBoxDaysBefore";
            this.comboBoxDaysBefore.Size = new Size(209, 21);
            this.comboBoxDaysBefore.TabIndex = 44;
            this.comboBoxDaysBefore.SelectedIndexChanged += new EventHandler(this.FilterSettingsEnabled);
            // 
            // labelDaysBefore
            // 
            this.labelDaysBefore.AutoSize = true;
            this.labelDaysBefore.Location = new Point(6, 98);
            this.labelDaysBefore.Name = "labelDaysBefore";
            this.labelDaysBefore.Size = new Size(223, 13);
            this.labelDaysBefore.TabIndex = 43;
            this.labelDaysBefore.Text = "Обработка документов выполняется";
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new Point(313, 425);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new Size(87, 23);
            this.buttonOk.TabIndex = 61;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new EventHandler(this.ButtonOkClick);
            // 
            // buttonFilterCorrectedDocuments
            // 
            this.buttonFilterCorrectedDocuments.Location = new Point(224, 171);
            this.buttonFilterCorrectedDocuments.Margin = new Padding(7, 10, 7, 10);
            this.buttonFilterCorrectedDocuments.Name = "buttonFilterCorrectedDocuments";
            this.buttonFilterCorrectedDocuments.Size = new Size(352, 21);
            this.buttonFilterCorrectedDocuments.TabIndex = 63;
            this.buttonFilterCorrectedDocuments.Text = "Фильтр по документам, имеющим исправления";
            this.buttonFilterCorrectedDocuments.UseVisualStyleBackColor = true;
            this.buttonFilterCorrectedDocuments.Click += new EventHandler(this.ButtonCorrectionDocumentsClick);
            // 
            // FilterSettingsForm
            // 
            this.AutoScaleDimensions = new SizeF(7F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(600, 460);
            this.Controls.Add(this.buttonFilterCorrectedDocuments);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.groupBoxCommonSettings);
            this.Controls.Add(this.buttonFilterDocuments);
            this.Controls.Add(this.buttonFilterContragents);
            this.Controls.Add(this.groupBoxDirection);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonApply);
            this.Controls.Add(this.groupBoxFolders);
            this.Controls.Add(this.groupBoxBySubscription);
            this.Font = new Font("Verdana", 8.25F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "FilterSettingsForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Настройка фильтров для обработки";
            this.FormClosing += new FormClosingEventHandler(this.FilterSettingsForm_FormClosing);
            this.groupBoxFolders.ResumeLayout(false);
            this.groupBoxFolders.PerformLayout();
            this.groupBoxBySubscription.ResumeLayout(false);
            this.groupBoxBySubscription.PerformLayout();
            this.groupBoxDirection.ResumeLayout(false);
            this.groupBoxDirection.PerformLayout();
            this.groupBoxCommonSettings.ResumeLayout(false);
            this.groupBoxCommonSettings.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
