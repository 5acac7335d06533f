/*
 * A dialog where the user picks a date range, an optional counterparty and a document type, then
 * loads events for unprocessed documents through IUnprocessedDocument. GetContragent sets
 * _company, ContragentClear resets it, and LoadEvents reads it to decide whether to filter by
 * participant. The INN and KPP TextChanged handlers together control when the lookup button is
 * enabled: either a 12-character INN on its own, or a 10-character INN together with a 9-character
 * KPP. LoadEvents calls the service in a fixed order (find documents, derive new events, insert
 * them) and reports the counts.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Connector.Common;
using Connector.Common.Core;
using CourierPlatform.Core;
using CourierPlatform.Properties;
using Syletro.Eds.Api;
using Sphere.Shared.Core.Extentions;

namespace CourierPlatform.UI
{
    public class UnprocessedDocumentForm : Form
    {
        private readonly IUnprocessedDocument _unprocessedDocument;
        /// <summary>
        /// The counterparty from the last successful lookup. Null means LoadEvents sends no
        /// participant filter.
        /// </summary>
        private Company _company;
        private IContainer components;
        private Button buttonClose;
        private Label labelPeriodFrom;
        private DateTimePicker dateTimePickerTo;
        private Label labelPeriodTo;
        private DateTimePicker dateTimePickerFrom;
        private Button buttonDownLoadDocumentEvents;
        private GroupBox groupBoxContragent;
        private Button buttonContragentClear;
        private Label labelKpp;
        private Button buttonGetContragent;
        private TextBox textBoxIuEdo;
        private Label labelIuEdo;
        private TextBox textBoxOrgname;
        private Label labelOrgname;
        private Label labelInn;
        private CustomTextBox textBoxInn;
        private CustomTextBox textBoxKpp;
        private ComboBox comboBoxDocumentType;
        private Label labelDocumentType;

        public UnprocessedDocumentForm(IUnprocessedDocument unprocessedDocument)
        {
            InitializeComponent();
            _unprocessedDocument = unprocessedDocument;
            // LoadEvents turns SelectedIndex straight into a CustomDocumentType, so it depends on
            // the item order this binding produces.
            comboBoxDocumentType.BindEnumToCombobox<CustomDocumentType>("All", null);
        }

        private void ContragentClear(object sender, EventArgs e)
        {
            _company = null;
            textBoxOrgname.Text = string.Empty;
            textBoxInn.Text = string.Empty;
            textBoxKpp.Text = string.Empty;
            textBoxIuEdo.Text = string.Empty;
        }

        private void DateTimePickerFromValueChanged(object sender, EventArgs e)
        {
            // Stops the end date from being picked earlier than the start date.
            dateTimePickerTo.MinDate = dateTimePickerFrom.Value;
            buttonDownLoadDocumentEvents.Enabled = true;
        }

        private void DateTimePickerToValueChanged(object sender, EventArgs e)
        {
            buttonDownLoadDocumentEvents.Enabled = true;
        }

        private void LoadEvents(object sender, EventArgs e)
        {
            try
            {
                // The cast assumes each combo item's index equals its CustomDocumentType value, so
                // the item order BindEnumToCombobox produces must follow the enum order. "Все" (All)
                // has no code and means no type filter.
                var documentType = comboBoxDocumentType.SelectedIndex > 0 ? ((CustomDocumentType)comboBoxDocumentType.SelectedIndex).GetEnumMemberValue() : null;

                var f = new ApiDocumentFilter
                
                {
                    From = dateTimePickerFrom.Value,
                    To = dateTimePickerTo.Value,
                    DocumentTypeCode = documentType
                };
                // The participant filter is added only after a lookup has succeeded. Typed INN/KPP
                // text alone has no effect.
                if (_company != null)
                    f.SetParticipantId(_company.Id);

                // Each step feeds the next: the found documents produce candidate events, which
                // are then inserted.
                var list = _unprocessedDocument.GetDocuments(f, CancellationToken.None);
                var events = _unprocessedDocument.GetNewDocumentsEvents(list, CancellationToken.None);
                // If the insert reports failure, the message shows 0 loaded events, even though
                // events were found. For example, 5 documents and 3 events with a failed insert
                // show "5" and "0".
                var eventInsert = _unprocessedDocument.InsertDocumentEvents(events);
                MessageBox.Show($@"Найдено необработанных документов по заданным параметрам: {list.Count}."
                                + Environment.NewLine + $@"Загружено новых событий по необработанным документам: {(eventInsert ? events.Count : 0)}.",
                    "Информация", MessageBoxButtons.OK);
            }
            catch (Exception ex)
            {
                // Any exception from the three service calls ends up here. It is logged and shown,
                // and the form stays open so the user can retry.
                Logger.Error("При загрузке событий по необработанным документам произошла ошибка.", ex, true);
                MessageBox.Show(@"При загрузке событий по необработанным документам произошла ошибка.", "Ошибка",
                    MessageBoxButtons.OK);
            }
        }

        private void FormClose(object sender, EventArgs e)
        {
            // Returns OK whenever the user closes with this button, whether or not anything was
            // loaded.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void GetContragent(object sender, EventArgs e)
        {
            // Clears the shown name and code first, so a failed lookup does not leave the previous
            // company's details on screen.
            textBoxIuEdo.Text = string.Empty;
            textBoxOrgname.Text = string.Empty;
            var firm = _unprocessedDocument.GetCompany(textBoxInn.Text, textBoxKpp.Text);
            if (firm != null)
            {
                _company = firm;
                textBoxIuEdo.Text = _company.Code;
                textBoxOrgname.Text = _company.Name;
                // Writing the company's KPP raises TextBoxKppTextChanged, which re-checks whether
                // the lookup button stays enabled.
                textBoxKpp.Text = _company.Kpp;
                buttonContragentClear.Enabled = true;
            }
            else
            {
                _company = null;
                buttonContragentClear.Enabled = false;
                MessageBox.Show(@"Компания не найдена!", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void TextBoxInnTextChanged(object sender, EventArgs e)
        {
            // A KPP is entered only with a 10-character INN. Any other length disables the KPP box
            // and empties it, which also raises the KPP handler.
            if (textBoxInn.Text.Length == 10)
            {
                textBoxKpp.Enabled = true;
            }
            else
            {
                textBoxKpp.Enabled = false;
                textBoxKpp.Text = string.Empty;
            }

            // Example: INN of 12 characters enables the button. INN of 10 with KPP of 9 enables
            // it. INN of 10 with an empty KPP does not.
            if (textBoxInn.Text.Length == 12 || (textBoxInn.Text.Length == 10 & textBoxKpp.Text.Length == 9))
            {
                buttonGetContragent.Enabled = true;
            }
            else
            {
                buttonGetContragent.Enabled = false;
            }
        }

        private void TextBoxKppTextChanged(object sender, EventArgs e)
        {
            // Uses the same rule as the INN handler, so both must be changed together.
            if (textBoxInn.Text.Length == 12 || (textBoxInn.Text.Length == 10 & textBoxKpp.Text.Length == 9))
            {
                buttonGetContragent.Enabled = true;
            }
            else
            {
                buttonGetContragent.Enabled = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Each picker's Value is set before its ValueChanged handler is attached, so the initial
        /// range (yesterday to today) does not fire the handlers. The KPP box, the lookup button
        /// and the clear button all start disabled.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(UnprocessedDocumentForm));
            buttonClose = new Button();
            labelPeriodFrom = new Label();
            dateTimePickerTo = new DateTimePicker();
            labelPeriodTo = new Label();
            dateTimePickerFrom = new DateTimePicker();
            buttonDownLoadDocumentEvents = new Button();
            groupBoxContragent = new GroupBox();
            buttonContragentClear = new Button();
            textBoxKpp = new CustomTextBox();
            textBoxInn = new CustomTextBox();
            labelKpp = new Label();
            buttonGetContragent = new Button();
            textBoxIuEdo = new TextBox();
            labelIuEdo = new Label();
            textBoxOrgname = new TextBox();
            labelOrgname = new Label();
            labelInn = new Label();
            comboBoxDocumentType = new ComboBox();
            labelDocumentType = new Label();
            groupBoxContragent.SuspendLayout();
            SuspendLayout();
            // 
            // buttonClose
            // 
            buttonClose.Location = new Point(264, 276);
            buttonClose.Name = "buttonClose";
            buttonClose.Size = new Size(136, 23);
            buttonClose.TabIndex = 1;
            buttonClose.Text = @"Закрыть";
            buttonClose.UseVisualStyleBackColor = true;
            buttonClose.Click += FormClose;
            // 
            // labelPeriodFrom
            // 
            labelPeriodFrom.AutoSize = true;
            labelPeriodFrom.Location = new Point(14, 17);
            labelPeriodFrom.Margin = new Padding(4, 0, 4, 0);
            labelPeriodFrom.Name = "labelPeriodFrom";
            labelPeriodFrom.Size = new Size(145, 13);
            labelPeriodFrom.TabIndex = 70;
            labelPeriodFrom.Text = @"Документы за период с";
            // 
            // dateTimePickerTo
            // 
            dateTimePickerTo.Format = DateTimePickerFormat.Short;
            dateTimePickerTo.Location = new Point(299, 12);
            dateTimePickerTo.Margin = new Padding(4, 3, 4, 3);
            dateTimePickerTo.Name = "dateTimePickerTo";
            dateTimePickerTo.Size = new Size(101, 21);
            dateTimePickerTo.TabIndex = 67;
            dateTimePickerTo.Value = DateTime.Today;
            dateTimePickerTo.ValueChanged += DateTimePickerToValueChanged;
            // 
            // labelPeriodTo
            // 
            labelPeriodTo.AutoSize = true;
            labelPeriodTo.Location = new Point(272, 17);
            labelPeriodTo.Margin = new Padding(4, 3, 4, 3);
            labelPeriodTo.Name = "labelPeriodTo";
            labelPeriodTo.Size = new Size(21, 13);
            labelPeriodTo.TabIndex = 69;
            labelPeriodTo.Text = @"по";
            labelPeriodTo.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // dateTimePickerFrom
            // 
            dateTimePickerFrom.Format = DateTimePickerFormat.Short;
            dateTimePickerFrom.Location = new Point(165, 12);
            dateTimePickerFrom.Margin = new Padding(4, 3, 4, 3);
            dateTimePickerFrom.MinDate = new DateTime(2019, 5, 15, 15, 54, 16, 239);
            dateTimePickerFrom.Name = "dateTimePickerFrom";
            dateTimePickerFrom.Size = new Size(101, 21);
            dateTimePickerFrom.TabIndex = 66;
            dateTimePickerFrom.Value = DateTime.Today.AddDays(-1d);
            dateTimePickerFrom.ValueChanged += DateTimePickerFromValueChanged;
            // 
            // buttonDownLoadDocumentEvents
            // 
            buttonDownLoadDocumentEvents.Location = new Point(17, 276);
            buttonDownLoadDocumentEvents.Margin = new Padding(4, 3, 4, 3);
            buttonDownLoadDocumentEvents.Name = "buttonDownLoadDocumentEvents";
            buttonDownLoadDocumentEvents.Size = new Size(136, 23);
            buttonDownLoadDocumentEvents.TabIndex = 68;
            buttonDownLoadDocumentEvents.Text = @"Загрузить события";
            buttonDownLoadDocumentEvents.UseVisualStyleBackColor = true;
            buttonDownLoadDocumentEvents.Click += LoadEvents;
            // 
            // groupBoxContragent
            // 
            groupBoxContragent.Controls.Add(buttonContragentClear);
            groupBoxContragent.Controls.Add(textBoxKpp);
            groupBoxContragent.Controls.Add(textBoxInn);
            groupBoxContragent.Controls.Add(labelKpp);
            groupBoxContragent.Controls.Add(buttonGetContragent);
            groupBoxContragent.Controls.Add(textBoxIuEdo);
            groupBoxContragent.Controls.Add(labelIuEdo);
            groupBoxContragent.Controls.Add(textBoxOrgname);
            groupBoxContragent.Controls.Add(labelOrgname);
            groupBoxContragent.Controls.Add(labelInn);
            groupBoxContragent.Location = new Point(17, 39);
            groupBoxContragent.Name = "groupBoxContragent";
            groupBoxContragent.Size = new Size(383, 158);
            groupBoxContragent.TabIndex = 71;
            groupBoxContragent.TabStop = false;
            groupBoxContragent.Text = @"Контрагент";
            // 
            // buttonContragentClear
            // 
            buttonContragentClear.Enabled = false;
            buttonContragentClear.Location = new Point(287, 127);
            buttonContragentClear.Name = "buttonContragentClear";
            buttonContragentClear.Size = new Size(90, 23);
            buttonContragentClear.TabIndex = 11;
            buttonContragentClear.Text = @"Очистить";
            buttonContragentClear.UseVisualStyleBackColor = true;
            buttonContragentClear.Click += ContragentClear;
            // 
            // textBoxKpp
            // 
            textBoxKpp.Enabled = false;
            textBoxKpp.Location = new Point(121, 74);
            textBoxKpp.MaxLength = 9;
            textBoxKpp.Name = "textBoxKpp";
            textBoxKpp.Size = new Size(256, 21);
            textBoxKpp.TabIndex = 10;
            textBoxKpp.TextChanged += TextBoxKppTextChanged;
            // 
            // textBoxInn
            // 
            textBoxInn.Location = new Point(121, 49);
            textBoxInn.MaxLength = 12;
            textBoxInn.Name = "textBoxInn";
            textBoxInn.Size = new Size(256, 21);
            textBoxInn.TabIndex = 9;
            textBoxInn.TextChanged += TextBoxInnTextChanged;
            // 
            // labelKpp
            // 
            labelKpp.AutoSize = true;
            labelKpp.Location = new Point(8, 78);
            labelKpp.Name = "labelKpp";
            labelKpp.Size = new Size(31, 13);
            labelKpp.TabIndex = 8;
            labelKpp.Text = @"КПП";
            // 
            // buttonGetContragent
            // 
            buttonGetContragent.Enabled = false;
            buttonGetContragent.Location = new Point(11, 127);
            buttonGetContragent.Name = "buttonGetContragent";
            buttonGetContragent.Size = new Size(147, 23);
            buttonGetContragent.TabIndex = 6;
            buttonGetContragent.Text = @"Получить реквизиты ";
            buttonGetContragent.UseVisualStyleBackColor = true;
            buttonGetContragent.Click += GetContragent;
            // 
            // textBoxIuEdo
            // 
            textBoxIuEdo.Location = new Point(121, 100);
            textBoxIuEdo.Name = "textBoxIuEdo";
            textBoxIuEdo.ReadOnly = true;
            textBoxIuEdo.Size = new Size(256, 21);
            textBoxIuEdo.TabIndex = 4;
            // 
            // labelIuEdo
            // 
            labelIuEdo.AutoSize = true;
            labelIuEdo.Location = new Point(8, 104);
            labelIuEdo.Name = "labelIuEdo";
            labelIuEdo.Size = new Size(64, 13);
            labelIuEdo.TabIndex = 5;
            labelIuEdo.Text = @"ИдУчЭДО";
            // 
            // textBoxOrgname
            // 
            textBoxOrgname.Location = new Point(121, 22);
            textBoxOrgname.Name = "textBoxOrgname";
            textBoxOrgname.ReadOnly = true;
            textBoxOrgname.Size = new Size(256, 21);
            textBoxOrgname.TabIndex = 0;
            // 
            // labelOrgname
            // 
            labelOrgname.AutoSize = true;
            labelOrgname.Location = new Point(8, 26);
            labelOrgname.Name = "labelOrgname";
            labelOrgname.Size = new Size(92, 13);
            labelOrgname.TabIndex = 1;
            labelOrgname.Text = @"Наименование";
            // 
            // labelInn
            // 
            labelInn.AutoSize = true;
            labelInn.Location = new Point(8, 52);
            labelInn.Name = "labelInn";
            labelInn.Size = new Size(31, 13);
            labelInn.TabIndex = 3;
            labelInn.Text = @"ИНН";
            // 
            // comboBoxDocumentType
            // 
            comboBoxDocumentType.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxDocumentType.FormattingEnabled = true;
            comboBoxDocumentType.Location = new Point(57, 210);
            comboBoxDocumentType.Margin = new Padding(7, 10, 7, 10);
            comboBoxDocumentType.Name = "comboBoxDocumentType";
            comboBoxDocumentType.Size = new Size(343, 21);
            comboBoxDocumentType.TabIndex = 72;
            // 
            // labelDocumentType
            // 
            labelDocumentType.AutoSize = true;
            labelDocumentType.Location = new Point(14, 213);
            labelDocumentType.Name = "labelDocumentType";
            labelDocumentType.Size = new Size(33, 13);
            labelDocumentType.TabIndex = 12;
            labelDocumentType.Text = @"Тип:";
            // 
            // UnprocessedDocumentForm
            // 
            AutoScaleDimensions = new SizeF(7F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(414, 311);
            Controls.Add(labelDocumentType);
            Controls.Add(comboBoxDocumentType);
            Controls.Add(groupBoxContragent);
            Controls.Add(labelPeriodFrom);
            Controls.Add(dateTimePickerTo);
            Controls.Add(labelPeriodTo);
            Controls.Add(dateTimePickerFrom);
            Controls.Add(buttonDownLoadDocumentEvents);
            Controls.Add(buttonClose);
            Font = new Font("Verdana", 8.25F);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = ((Icon)(resources.GetObject("$this.Icon")));
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "UnprocessedDocumentForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = @"Загрузка событий по необработанным документам";
            groupBoxContragent.ResumeLayout(false);
            groupBoxContragent.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
