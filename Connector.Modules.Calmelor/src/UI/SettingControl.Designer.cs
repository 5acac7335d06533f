namespace Connector.Modules.Calmelor.UI {
    partial class SettingControl {
        /// <summary> 
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором компонентов

        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.enableInDocuments = new System.Windows.Forms.CheckBox();
            this.labelCatalogInTickets = new System.Windows.Forms.Label();
            this.SelectedInTicketFolder = new System.Windows.Forms.TextBox();
            this.ButtonInTicketFolder = new System.Windows.Forms.Button();
            this.SelectedOutTicketFolder = new System.Windows.Forms.TextBox();
            this.ButtonOutTicketFolder = new System.Windows.Forms.Button();
            this.labelCatalogOutTickets = new System.Windows.Forms.Label();
            this.ButtonInDocumentFolder = new System.Windows.Forms.Button();
            this.SelectedInDocumentFolder = new System.Windows.Forms.TextBox();
            this.incomingGroupBox = new System.Windows.Forms.GroupBox();
            this.labelCatalogInDocument = new System.Windows.Forms.Label();
            this.filterDocumentTypesButton = new System.Windows.Forms.Button();
            this.inDocsArchiveMaskTextBox = new System.Windows.Forms.TextBox();
            this.labelMaskDocument = new System.Windows.Forms.Label();
            this.filterContragentsButton = new System.Windows.Forms.Button();
            this.inTicketsArchiveMaskTextBox = new System.Windows.Forms.TextBox();
            this.labelMaskInTicket2 = new System.Windows.Forms.Label();
            this.OutcomingGroupBox = new System.Windows.Forms.GroupBox();
            this.enableOutTickets = new System.Windows.Forms.CheckBox();
            this.labelMaskInTicket = new System.Windows.Forms.Label();
            this.labelMaskOutTicket = new System.Windows.Forms.Label();
            this.outTicketsArchiveMaskTextBox = new System.Windows.Forms.TextBox();
            this.labelMaskOutTicket2 = new System.Windows.Forms.Label();
            this.enableInTickets = new System.Windows.Forms.CheckBox();
            this.toolTipFileMask = new System.Windows.Forms.ToolTip(this.components);
            this.toolTipTicketMask = new System.Windows.Forms.ToolTip(this.components);
            this.enableProcess = new System.Windows.Forms.CheckBox();
            this.toolTipOutcomingDocumentTicketMask = new System.Windows.Forms.ToolTip(this.components);
            this.incomingGroupBox.SuspendLayout();
            this.OutcomingGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // enableInDocuments
            // 
            this.enableInDocuments.AutoSize = true;
            this.enableInDocuments.Location = new System.Drawing.Point(10, 20);
            this.enableInDocuments.Name = "enableInDocuments";
            this.enableInDocuments.Size = new System.Drawing.Size(79, 17);
            this.enableInDocuments.TabIndex = 0;
            this.enableInDocuments.Text = "Загрузка";
            this.enableInDocuments.UseVisualStyleBackColor = true;
            this.enableInDocuments.CheckedChanged += new System.EventHandler(this.EnableInDocumentsCheckedChanged);
            // 
            // labelCatalogInTickets
            // 
            this.labelCatalogInTickets.AutoSize = true;
            this.labelCatalogInTickets.Location = new System.Drawing.Point(8, 40);
            this.labelCatalogInTickets.Name = "labelCatalogInTickets";
            this.labelCatalogInTickets.Size = new System.Drawing.Size(306, 13);
            this.labelCatalogInTickets.TabIndex = 3;
            this.labelCatalogInTickets.Text = "Каталог с квитанциями для входящих документов";
            // 
            // SelectedInTicketFolder
            // 
            this.SelectedInTicketFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.SelectedInTicketFolder.Location = new System.Drawing.Point(10, 55);
            this.SelectedInTicketFolder.Name = "SelectedInTicketFolder";
            this.SelectedInTicketFolder.Size = new System.Drawing.Size(457, 21);
            this.SelectedInTicketFolder.TabIndex = 4;
            // 
            // ButtonInTicketFolder
            // 
            this.ButtonInTicketFolder.Location = new System.Drawing.Point(473, 53);
            this.ButtonInTicketFolder.Name = "ButtonInTicketFolder";
            this.ButtonInTicketFolder.Size = new System.Drawing.Size(87, 23);
            this.ButtonInTicketFolder.TabIndex = 5;
            this.ButtonInTicketFolder.Text = "Выбрать папку";
            this.ButtonInTicketFolder.UseVisualStyleBackColor = true;
            this.ButtonInTicketFolder.Click += new System.EventHandler(this.SelectIncomingFolderClick);
            // 
            // SelectedOutTicketFolder
            // 
            this.SelectedOutTicketFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.SelectedOutTicketFolder.Location = new System.Drawing.Point(10, 167);
            this.SelectedOutTicketFolder.Name = "SelectedOutTicketFolder";
            this.SelectedOutTicketFolder.Size = new System.Drawing.Size(457, 21);
            this.SelectedOutTicketFolder.TabIndex = 6;
            // 
            // ButtonOutTicketFolder
            // 
            this.ButtonOutTicketFolder.Location = new System.Drawing.Point(473, 167);
            this.ButtonOutTicketFolder.Name = "ButtonOutTicketFolder";
            this.ButtonOutTicketFolder.Size = new System.Drawing.Size(87, 23);
            this.ButtonOutTicketFolder.TabIndex = 7;
            this.ButtonOutTicketFolder.Text = "Выбрать папку";
            this.ButtonOutTicketFolder.UseVisualStyleBackColor = true;
            this.ButtonOutTicketFolder.Click += new System.EventHandler(this.SelectOutcomingFolderClick);
            // 
            // labelCatalogOutTickets
            // 
            this.labelCatalogOutTickets.AutoSize = true;
            this.labelCatalogOutTickets.Location = new System.Drawing.Point(8, 152);
            this.labelCatalogOutTickets.Name = "labelCatalogOutTickets";
            this.labelCatalogOutTickets.Size = new System.Drawing.Size(312, 13);
            this.labelCatalogOutTickets.TabIndex = 10;
            this.labelCatalogOutTickets.Text = "Каталог с квитанциями для исходящих документов";
            // 
            // ButtonInDocumentFolder
            // 
            this.ButtonInDocumentFolder.Location = new System.Drawing.Point(473, 38);
            this.ButtonInDocumentFolder.Name = "ButtonInDocumentFolder";
            this.ButtonInDocumentFolder.Size = new System.Drawing.Size(87, 23);
            this.ButtonInDocumentFolder.TabIndex = 13;
            this.ButtonInDocumentFolder.Text = "Выбрать папку";
            this.ButtonInDocumentFolder.UseVisualStyleBackColor = true;
            this.ButtonInDocumentFolder.Click += new System.EventHandler(this.SelectIncomingDocumentFolderClick);
            // 
            // SelectedInDocumentFolder
            // 
            this.SelectedInDocumentFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.SelectedInDocumentFolder.Location = new System.Drawing.Point(84, 40);
            this.SelectedInDocumentFolder.Name = "SelectedInDocumentFolder";
            this.SelectedInDocumentFolder.Size = new System.Drawing.Size(383, 21);
            this.SelectedInDocumentFolder.TabIndex = 12;
            // 
            // incomingGroupBox
            // 
            this.incomingGroupBox.BackColor = System.Drawing.Color.Transparent;
            this.incomingGroupBox.Controls.Add(this.labelCatalogInDocument);
            this.incomingGroupBox.Controls.Add(this.filterDocumentTypesButton);
            this.incomingGroupBox.Controls.Add(this.inDocsArchiveMaskTextBox);
            this.incomingGroupBox.Controls.Add(this.labelMaskDocument);
            this.incomingGroupBox.Controls.Add(this.filterContragentsButton);
            this.incomingGroupBox.Controls.Add(this.ButtonInDocumentFolder);
            this.incomingGroupBox.Controls.Add(this.enableInDocuments);
            this.incomingGroupBox.Controls.Add(this.SelectedInDocumentFolder);
            this.incomingGroupBox.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.incomingGroupBox.Location = new System.Drawing.Point(4, 40);
            this.incomingGroupBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.incomingGroupBox.Name = "incomingGroupBox";
            this.incomingGroupBox.Size = new System.Drawing.Size(566, 142);
            this.incomingGroupBox.TabIndex = 14;
            this.incomingGroupBox.TabStop = false;
            this.incomingGroupBox.Text = "Загрузка входящих документов";
            // 
            // labelCatalogInDocument
            // 
            this.labelCatalogInDocument.AutoSize = true;
            this.labelCatalogInDocument.Location = new System.Drawing.Point(8, 45);
            this.labelCatalogInDocument.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.labelCatalogInDocument.Name = "labelCatalogInDocument";
            this.labelCatalogInDocument.Size = new System.Drawing.Size(53, 13);
            this.labelCatalogInDocument.TabIndex = 40;
            this.labelCatalogInDocument.Text = "Каталог";
            this.labelCatalogInDocument.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // filterDocumentTypesButton
            // 
            this.filterDocumentTypesButton.Location = new System.Drawing.Point(195, 113);
            this.filterDocumentTypesButton.Name = "filterDocumentTypesButton";
            this.filterDocumentTypesButton.Size = new System.Drawing.Size(184, 23);
            this.filterDocumentTypesButton.TabIndex = 19;
            this.filterDocumentTypesButton.Text = "Фильтр типов документов";
            this.filterDocumentTypesButton.UseVisualStyleBackColor = true;
            this.filterDocumentTypesButton.Click += new System.EventHandler(this.FilterDocumentTypesButtonClick);
            // 
            // inDocsArchiveMaskTextBox
            // 
            this.inDocsArchiveMaskTextBox.Location = new System.Drawing.Point(167, 76);
            this.inDocsArchiveMaskTextBox.Name = "inDocsArchiveMaskTextBox";
            this.inDocsArchiveMaskTextBox.Size = new System.Drawing.Size(393, 21);
            this.inDocsArchiveMaskTextBox.TabIndex = 16;
            this.inDocsArchiveMaskTextBox.MouseEnter += new System.EventHandler(this.TextBoxSaveFileMaskMouseEnter);
            this.inDocsArchiveMaskTextBox.MouseLeave += new System.EventHandler(this.TextBoxSaveFileMaskMouseLeave);
            // 
            // labelMaskDocument
            // 
            this.labelMaskDocument.AutoSize = true;
            this.labelMaskDocument.Location = new System.Drawing.Point(8, 80);
            this.labelMaskDocument.Name = "labelMaskDocument";
            this.labelMaskDocument.Size = new System.Drawing.Size(155, 13);
            this.labelMaskDocument.TabIndex = 15;
            this.labelMaskDocument.Text = "Маска документа: {id} +";
            // 
            // filterContragentsButton
            // 
            this.filterContragentsButton.Location = new System.Drawing.Point(11, 113);
            this.filterContragentsButton.Name = "filterContragentsButton";
            this.filterContragentsButton.Size = new System.Drawing.Size(178, 23);
            this.filterContragentsButton.TabIndex = 14;
            this.filterContragentsButton.Text = "Фильтр контрагентов";
            this.filterContragentsButton.UseVisualStyleBackColor = true;
            this.filterContragentsButton.Click += new System.EventHandler(this.FilterButtonClick);
            // 
            // inTicketsArchiveMaskTextBox
            // 
            this.inTicketsArchiveMaskTextBox.Location = new System.Drawing.Point(167, 102);
            this.inTicketsArchiveMaskTextBox.Name = "inTicketsArchiveMaskTextBox";
            this.inTicketsArchiveMaskTextBox.Size = new System.Drawing.Size(393, 21);
            this.inTicketsArchiveMaskTextBox.TabIndex = 18;
            this.inTicketsArchiveMaskTextBox.MouseEnter += new System.EventHandler(this.TextBoxSaveTicketIncomingDocumentMaskMouseEnter);
            this.inTicketsArchiveMaskTextBox.MouseLeave += new System.EventHandler(this.TextBoxSaveTicketIncomingDocumentMaskMouseLeave);
            // 
            // labelMaskInTicket2
            // 
            this.labelMaskInTicket2.AutoSize = true;
            this.labelMaskInTicket2.Location = new System.Drawing.Point(8, 105);
            this.labelMaskInTicket2.Name = "labelMaskInTicket2";
            this.labelMaskInTicket2.Size = new System.Drawing.Size(155, 13);
            this.labelMaskInTicket2.TabIndex = 17;
            this.labelMaskInTicket2.Text = "Маска квитанции: {id} +";
            // 
            // OutcomingGroupBox
            // 
            this.OutcomingGroupBox.Controls.Add(this.enableOutTickets);
            this.OutcomingGroupBox.Controls.Add(this.labelMaskInTicket);
            this.OutcomingGroupBox.Controls.Add(this.labelMaskOutTicket);
            this.OutcomingGroupBox.Controls.Add(this.outTicketsArchiveMaskTextBox);
            this.OutcomingGroupBox.Controls.Add(this.inTicketsArchiveMaskTextBox);
            this.OutcomingGroupBox.Controls.Add(this.labelMaskInTicket2);
            this.OutcomingGroupBox.Controls.Add(this.labelMaskOutTicket2);
            this.OutcomingGroupBox.Controls.Add(this.enableInTickets);
            this.OutcomingGroupBox.Controls.Add(this.labelCatalogOutTickets);
            this.OutcomingGroupBox.Controls.Add(this.SelectedOutTicketFolder);
            this.OutcomingGroupBox.Controls.Add(this.SelectedInTicketFolder);
            this.OutcomingGroupBox.Controls.Add(this.ButtonOutTicketFolder);
            this.OutcomingGroupBox.Controls.Add(this.ButtonInTicketFolder);
            this.OutcomingGroupBox.Controls.Add(this.labelCatalogInTickets);
            this.OutcomingGroupBox.Location = new System.Drawing.Point(4, 188);
            this.OutcomingGroupBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.OutcomingGroupBox.Name = "OutcomingGroupBox";
            this.OutcomingGroupBox.Size = new System.Drawing.Size(566, 247);
            this.OutcomingGroupBox.TabIndex = 15;
            this.OutcomingGroupBox.TabStop = false;
            this.OutcomingGroupBox.Text = "Загрузка квитанций";
            // 
            // enableOutTickets
            // 
            this.enableOutTickets.AutoSize = true;
            this.enableOutTickets.Location = new System.Drawing.Point(11, 130);
            this.enableOutTickets.Name = "enableOutTickets";
            this.enableOutTickets.Size = new System.Drawing.Size(79, 17);
            this.enableOutTickets.TabIndex = 71;
            this.enableOutTickets.Text = "Загрузка";
            this.enableOutTickets.UseVisualStyleBackColor = true;
            this.enableOutTickets.CheckedChanged += new System.EventHandler(this.EnableOutTicketsCheckedChanged);
            // 
            // labelMaskInTicket
            // 
            this.labelMaskInTicket.AutoSize = true;
            this.labelMaskInTicket.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.labelMaskInTicket.Location = new System.Drawing.Point(8, 85);
            this.labelMaskInTicket.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.labelMaskInTicket.Name = "labelMaskInTicket";
            this.labelMaskInTicket.Size = new System.Drawing.Size(180, 13);
            this.labelMaskInTicket.TabIndex = 70;
            this.labelMaskInTicket.Text = "Имя сохраняемой квитанции:";
            this.labelMaskInTicket.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelMaskOutTicket
            // 
            this.labelMaskOutTicket.AutoSize = true;
            this.labelMaskOutTicket.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.labelMaskOutTicket.Location = new System.Drawing.Point(8, 197);
            this.labelMaskOutTicket.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.labelMaskOutTicket.Name = "labelMaskOutTicket";
            this.labelMaskOutTicket.Size = new System.Drawing.Size(180, 13);
            this.labelMaskOutTicket.TabIndex = 69;
            this.labelMaskOutTicket.Text = "Имя сохраняемой квитанции:";
            this.labelMaskOutTicket.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // outTicketsArchiveMaskTextBox
            // 
            this.outTicketsArchiveMaskTextBox.Location = new System.Drawing.Point(169, 217);
            this.outTicketsArchiveMaskTextBox.Name = "outTicketsArchiveMaskTextBox";
            this.outTicketsArchiveMaskTextBox.Size = new System.Drawing.Size(391, 21);
            this.outTicketsArchiveMaskTextBox.TabIndex = 20;
            this.outTicketsArchiveMaskTextBox.MouseEnter += new System.EventHandler(this.TextBoxSaveTicketOutcomingDocumentMaskMouseEnter);
            this.outTicketsArchiveMaskTextBox.MouseLeave += new System.EventHandler(this.TextBoxSaveTicketOutcomingDocumentMaskMouseLeave);
            // 
            // labelMaskOutTicket2
            // 
            this.labelMaskOutTicket2.AutoSize = true;
            this.labelMaskOutTicket2.Location = new System.Drawing.Point(8, 217);
            this.labelMaskOutTicket2.Name = "labelMaskOutTicket2";
            this.labelMaskOutTicket2.Size = new System.Drawing.Size(155, 13);
            this.labelMaskOutTicket2.TabIndex = 19;
            this.labelMaskOutTicket2.Text = "Маска квитанции: {id} +";
            // 
            // enableInTickets
            // 
            this.enableInTickets.AutoSize = true;
            this.enableInTickets.Location = new System.Drawing.Point(10, 20);
            this.enableInTickets.Name = "enableInTickets";
            this.enableInTickets.Size = new System.Drawing.Size(79, 17);
            this.enableInTickets.TabIndex = 15;
            this.enableInTickets.Text = "Загрузка";
            this.enableInTickets.UseVisualStyleBackColor = true;
            this.enableInTickets.CheckedChanged += new System.EventHandler(this.EnableInTicketsCheckedChanged);
            // 
            // enableProcess
            // 
            this.enableProcess.AutoSize = true;
            this.enableProcess.Location = new System.Drawing.Point(9, 15);
            this.enableProcess.Name = "enableProcess";
            this.enableProcess.Size = new System.Drawing.Size(107, 17);
            this.enableProcess.TabIndex = 19;
            this.enableProcess.Text = "Активировать";
            this.enableProcess.UseVisualStyleBackColor = true;
            this.enableProcess.CheckedChanged += new System.EventHandler(this.EnableProcessCheckedChanged);
            // 
            // SettingControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.enableProcess);
            this.Controls.Add(this.OutcomingGroupBox);
            this.Controls.Add(this.incomingGroupBox);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Name = "SettingControl";
            this.Size = new System.Drawing.Size(590, 546);
            this.incomingGroupBox.ResumeLayout(false);
            this.incomingGroupBox.PerformLayout();
            this.OutcomingGroupBox.ResumeLayout(false);
            this.OutcomingGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox enableInDocuments;
        private System.Windows.Forms.Label labelCatalogInTickets;
        private System.Windows.Forms.TextBox SelectedInTicketFolder;
        private System.Windows.Forms.Button ButtonInTicketFolder;
        private System.Windows.Forms.TextBox SelectedOutTicketFolder;
        private System.Windows.Forms.Button ButtonOutTicketFolder;
        private System.Windows.Forms.Label labelCatalogOutTickets;
        private System.Windows.Forms.Button ButtonInDocumentFolder;
        private System.Windows.Forms.TextBox SelectedInDocumentFolder;
        private System.Windows.Forms.GroupBox incomingGroupBox;
        private System.Windows.Forms.Button filterContragentsButton;
        private System.Windows.Forms.GroupBox OutcomingGroupBox;
        private System.Windows.Forms.CheckBox enableInTickets;
        private System.Windows.Forms.TextBox inTicketsArchiveMaskTextBox;
        private System.Windows.Forms.Label labelMaskInTicket2;
        private System.Windows.Forms.TextBox inDocsArchiveMaskTextBox;
        private System.Windows.Forms.Label labelMaskDocument;
        private System.Windows.Forms.TextBox outTicketsArchiveMaskTextBox;
        private System.Windows.Forms.Label labelMaskOutTicket2;
        private System.Windows.Forms.ToolTip toolTipFileMask;
        private System.Windows.Forms.ToolTip toolTipTicketMask;
        private System.Windows.Forms.CheckBox enableProcess;
        private System.Windows.Forms.Button filterDocumentTypesButton;
        private System.Windows.Forms.ToolTip toolTipOutcomingDocumentTicketMask;
        private System.Windows.Forms.Label labelCatalogInDocument;
        private System.Windows.Forms.Label labelMaskOutTicket;
        private System.Windows.Forms.Label labelMaskInTicket;
        private System.Windows.Forms.CheckBox enableOutTickets;
    }
}
