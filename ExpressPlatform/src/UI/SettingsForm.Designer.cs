namespace ExpressPlatform.UI
{
	partial class SettingsForm
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsForm));
			this.relationshipsTabControl = new System.Windows.Forms.TabControl();
			this.accountsTabPage = new System.Windows.Forms.TabPage();
			this.addLicencesbutton = new System.Windows.Forms.Button();
			this.dataGridView2 = new System.Windows.Forms.DataGridView();
			this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.mainSettingTabPage = new System.Windows.Forms.TabPage();
			this.maskGroupBox = new System.Windows.Forms.GroupBox();
			this.buttonAddDocumentTypeMask = new System.Windows.Forms.Button();
			this.documentTypeMaskDataGridView = new System.Windows.Forms.DataGridView();
			this.columnDocumentTypeCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.columnMask = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.columnDelete = new System.Windows.Forms.DataGridViewImageColumn();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.receiveFilesMask_TextBox = new System.Windows.Forms.TextBox();
			this.buttonOk = new System.Windows.Forms.Button();
			this.serverAddressLabel = new System.Windows.Forms.Label();
			this.textBoxServerAddress = new System.Windows.Forms.TextBox();
			this.buttonTypeCodesPriority = new System.Windows.Forms.Button();
			this.buttonClose = new System.Windows.Forms.Button();
			this.label18 = new System.Windows.Forms.Label();
			this.buttonApply = new System.Windows.Forms.Button();
			this.numericUpDownExchangePeriod = new System.Windows.Forms.NumericUpDown();
			this.tabPage3 = new System.Windows.Forms.TabPage();
			this.buttonRelationsOk = new System.Windows.Forms.Button();
			this.buttonRelationshipsClose = new System.Windows.Forms.Button();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.titleFilter = new System.Windows.Forms.ComboBox();
			this.partnerIlnFilterLabel = new System.Windows.Forms.Label();
			this.partnerIlnFilter = new System.Windows.Forms.ComboBox();
			this.activityFilterLabel = new System.Windows.Forms.Label();
			this.activityFilter = new System.Windows.Forms.ComboBox();
			this.receiverLabel = new System.Windows.Forms.Label();
			this.relationLabel = new System.Windows.Forms.Label();
			this.senderLabel = new System.Windows.Forms.Label();
			this.receiverFilter = new System.Windows.Forms.ComboBox();
			this.typeFilter = new System.Windows.Forms.ComboBox();
			this.senderFilter = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.users = new System.Windows.Forms.ComboBox();
			this.relationships_DataGridView = new System.Windows.Forms.DataGridView();
			this.buttonRelationsApply = new System.Windows.Forms.Button();
			this.tabPrizma = new System.Windows.Forms.TabPage();
			this.buttonPrizmaOk = new System.Windows.Forms.Button();
			this.buttonPrizmaCancel = new System.Windows.Forms.Button();
			this.buttonPrizmaApply = new System.Windows.Forms.Button();
			this.groupBoxUpload = new System.Windows.Forms.GroupBox();
			this.labelUploadDirectory = new System.Windows.Forms.Label();
			this.textBoxUploadDirectory = new System.Windows.Forms.TextBox();
			this.buttonPrizmaDirectory = new System.Windows.Forms.Button();
			this.checkboxEnableUpload = new System.Windows.Forms.CheckBox();
			this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this.textBoxColumnId = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.textBoxColumnSenderCompany = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.textBoxColumnDocumentType = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.textBoxColumnProdTestRelationType = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.textBoxColumnReceiverCompany = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.comboBoxColumnEncoding = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.textBoxColumnDirectory = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.buttonColumnDirectoryChoice = new System.Windows.Forms.DataGridViewButtonColumn();
			this.checkBoxColumnActivity = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.checkBoxColumnWithDeclaration = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.textBoxColumnRelationship = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.relationshipsTabControl.SuspendLayout();
			this.accountsTabPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView2)).BeginInit();
			this.mainSettingTabPage.SuspendLayout();
			this.maskGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.documentTypeMaskDataGridView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownExchangePeriod)).BeginInit();
			this.tabPage3.SuspendLayout();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.relationships_DataGridView)).BeginInit();
			this.tabPrizma.SuspendLayout();
			this.groupBoxUpload.SuspendLayout();
			this.SuspendLayout();
			// 
			// relationshipsTabControl
			// 
			this.relationshipsTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.relationshipsTabControl.Controls.Add(this.accountsTabPage);
			this.relationshipsTabControl.Controls.Add(this.mainSettingTabPage);
			this.relationshipsTabControl.Controls.Add(this.tabPage3);
			this.relationshipsTabControl.Controls.Add(this.tabPrizma);
			this.relationshipsTabControl.Location = new System.Drawing.Point(0, 0);
			this.relationshipsTabControl.Name = "relationshipsTabControl";
			this.relationshipsTabControl.SelectedIndex = 0;
			this.relationshipsTabControl.Size = new System.Drawing.Size(916, 382);
			this.relationshipsTabControl.TabIndex = 0;
			this.relationshipsTabControl.SelectedIndexChanged += new System.EventHandler(this.RelationshipsTabControl_TabIndexChanged);
			// 
			// accountsTabPage
			// 
			this.accountsTabPage.Controls.Add(this.addLicencesbutton);
			this.accountsTabPage.Controls.Add(this.dataGridView2);
			this.accountsTabPage.Location = new System.Drawing.Point(4, 22);
			this.accountsTabPage.Name = "accountsTabPage";
			this.accountsTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.accountsTabPage.Size = new System.Drawing.Size(908, 356);
			this.accountsTabPage.TabIndex = 1;
			this.accountsTabPage.Text = "Лицензии";
			this.accountsTabPage.UseVisualStyleBackColor = true;
			this.accountsTabPage.Enter += new System.EventHandler(this.FillAccountsTabPage);
			// 
			// addLicencesbutton
			// 
			this.addLicencesbutton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.addLicencesbutton.Location = new System.Drawing.Point(710, 325);
			this.addLicencesbutton.Name = "addLicencesbutton";
			this.addLicencesbutton.Size = new System.Drawing.Size(171, 23);
			this.addLicencesbutton.TabIndex = 1;
			this.addLicencesbutton.Text = "Добавить файл лицензии";
			this.addLicencesbutton.UseVisualStyleBackColor = true;
			this.addLicencesbutton.Click += new System.EventHandler(this.AddLicenses);
			// 
			// dataGridView2
			// 
			this.dataGridView2.AllowUserToAddRows = false;
			this.dataGridView2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.dataGridView2.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.dataGridView2.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
			this.dataGridView2.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView2.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.Column2,
            this.Column3});
			this.dataGridView2.Location = new System.Drawing.Point(3, 6);
			this.dataGridView2.Name = "dataGridView2";
			this.dataGridView2.RowHeadersVisible = false;
			this.dataGridView2.Size = new System.Drawing.Size(878, 307);
			this.dataGridView2.TabIndex = 1;
			// 
			// dataGridViewTextBoxColumn1
			// 
			this.dataGridViewTextBoxColumn1.HeaderText = "Логин";
			this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
			this.dataGridViewTextBoxColumn1.ToolTipText = "имя пользователя для входа в систему";
			// 
			// Column2
			// 
			this.Column2.HeaderText = "Начало действия лицензии";
			this.Column2.Name = "Column2";
			// 
			// Column3
			// 
			this.Column3.HeaderText = "Окончание действия лицензии";
			this.Column3.Name = "Column3";
			// 
			// mainSettingTabPage
			// 
			this.mainSettingTabPage.Controls.Add(this.maskGroupBox);
			this.mainSettingTabPage.Controls.Add(this.buttonOk);
			this.mainSettingTabPage.Controls.Add(this.serverAddressLabel);
			this.mainSettingTabPage.Controls.Add(this.textBoxServerAddress);
			this.mainSettingTabPage.Controls.Add(this.buttonTypeCodesPriority);
			this.mainSettingTabPage.Controls.Add(this.buttonClose);
			this.mainSettingTabPage.Controls.Add(this.label18);
			this.mainSettingTabPage.Controls.Add(this.buttonApply);
			this.mainSettingTabPage.Controls.Add(this.numericUpDownExchangePeriod);
			this.mainSettingTabPage.Location = new System.Drawing.Point(4, 22);
			this.mainSettingTabPage.Name = "mainSettingTabPage";
			this.mainSettingTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.mainSettingTabPage.Size = new System.Drawing.Size(908, 356);
			this.mainSettingTabPage.TabIndex = 0;
			this.mainSettingTabPage.Text = "Основные параметры";
			this.mainSettingTabPage.UseVisualStyleBackColor = true;
			// 
			// maskGroupBox
			// 
			this.maskGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.maskGroupBox.Controls.Add(this.buttonAddDocumentTypeMask);
			this.maskGroupBox.Controls.Add(this.documentTypeMaskDataGridView);
			this.maskGroupBox.Controls.Add(this.label4);
			this.maskGroupBox.Controls.Add(this.label3);
			this.maskGroupBox.Controls.Add(this.receiveFilesMask_TextBox);
			this.maskGroupBox.Location = new System.Drawing.Point(21, 72);
			this.maskGroupBox.Name = "maskGroupBox";
			this.maskGroupBox.Size = new System.Drawing.Size(879, 209);
			this.maskGroupBox.TabIndex = 75;
			this.maskGroupBox.TabStop = false;
			this.maskGroupBox.Text = "Маска получаемых документов:";
			// 
			// buttonAddDocumentTypeMask
			// 
			this.buttonAddDocumentTypeMask.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonAddDocumentTypeMask.Location = new System.Drawing.Point(798, 49);
			this.buttonAddDocumentTypeMask.Name = "buttonAddDocumentTypeMask";
			this.buttonAddDocumentTypeMask.Size = new System.Drawing.Size(75, 23);
			this.buttonAddDocumentTypeMask.TabIndex = 7;
			this.buttonAddDocumentTypeMask.Text = "Добавить";
			this.buttonAddDocumentTypeMask.UseVisualStyleBackColor = true;
			this.buttonAddDocumentTypeMask.Click += new System.EventHandler(this.ButtonAddDocumentTypeMask_Click);
			// 
			// documentTypeMaskDataGridView
			// 
			this.documentTypeMaskDataGridView.AllowUserToAddRows = false;
			this.documentTypeMaskDataGridView.AllowUserToDeleteRows = false;
			this.documentTypeMaskDataGridView.AllowUserToResizeRows = false;
			this.documentTypeMaskDataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.documentTypeMaskDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.documentTypeMaskDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.columnDocumentTypeCode,
            this.columnMask,
            this.columnDelete});
			this.documentTypeMaskDataGridView.Location = new System.Drawing.Point(6, 78);
			this.documentTypeMaskDataGridView.Name = "documentTypeMaskDataGridView";
			this.documentTypeMaskDataGridView.RowHeadersVisible = false;
			this.documentTypeMaskDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
			this.documentTypeMaskDataGridView.Size = new System.Drawing.Size(867, 125);
			this.documentTypeMaskDataGridView.TabIndex = 6;
			this.documentTypeMaskDataGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DocumentTypeMaskDataGridView_CellContentClick);
			this.documentTypeMaskDataGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.DocumentTypeMaskDataGridView_CellValueChanged);
			this.documentTypeMaskDataGridView.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.DocumentTypeMaskDataGridView_RowsAdded);
			this.documentTypeMaskDataGridView.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.DocumentTypeMaskDataGridView_RowsRemoved);
			// 
			// columnDocumentTypeCode
			// 
			this.columnDocumentTypeCode.HeaderText = "Тип документа";
			this.columnDocumentTypeCode.Name = "columnDocumentTypeCode";
			this.columnDocumentTypeCode.ReadOnly = true;
			this.columnDocumentTypeCode.Width = 150;
			// 
			// columnMask
			// 
			this.columnMask.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.columnMask.HeaderText = "Маска";
			this.columnMask.Name = "columnMask";
			// 
			// columnDelete
			// 
			this.columnDelete.HeaderText = "Удалить";
			this.columnDelete.Image = global::ExpressPlatform.Properties.Resources.delete_icon;
			this.columnDelete.MinimumWidth = 35;
			this.columnDelete.Name = "columnDelete";
			this.columnDelete.ReadOnly = true;
			this.columnDelete.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.columnDelete.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.columnDelete.Width = 80;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(6, 55);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(118, 13);
			this.label4.TabIndex = 5;
			this.label4.Text = "По типу документа";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(6, 23);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(47, 13);
			this.label3.TabIndex = 4;
			this.label3.Text = "Общая";
			// 
			// receiveFilesMask_TextBox
			// 
			this.receiveFilesMask_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.receiveFilesMask_TextBox.Location = new System.Drawing.Point(75, 20);
			this.receiveFilesMask_TextBox.Margin = new System.Windows.Forms.Padding(3, 3, 58, 3);
			this.receiveFilesMask_TextBox.Name = "receiveFilesMask_TextBox";
			this.receiveFilesMask_TextBox.Size = new System.Drawing.Size(798, 21);
			this.receiveFilesMask_TextBox.TabIndex = 3;
			this.receiveFilesMask_TextBox.TextChanged += new System.EventHandler(this.SettingsSaveEnabled);
			// 
			// buttonOk
			// 
			this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOk.Location = new System.Drawing.Point(629, 325);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(87, 23);
			this.buttonOk.TabIndex = 15;
			this.buttonOk.Text = "OK";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new System.EventHandler(this.ButtonOkClick);
			// 
			// serverAddressLabel
			// 
			this.serverAddressLabel.AutoSize = true;
			this.serverAddressLabel.Location = new System.Drawing.Point(18, 21);
			this.serverAddressLabel.Name = "serverAddressLabel";
			this.serverAddressLabel.Size = new System.Drawing.Size(95, 13);
			this.serverAddressLabel.TabIndex = 14;
			this.serverAddressLabel.Text = "Адрес сервера";
			// 
			// textBoxServerAddress
			// 
			this.textBoxServerAddress.Location = new System.Drawing.Point(122, 18);
			this.textBoxServerAddress.Name = "textBoxServerAddress";
			this.textBoxServerAddress.Size = new System.Drawing.Size(385, 21);
			this.textBoxServerAddress.TabIndex = 13;
			this.textBoxServerAddress.TextChanged += new System.EventHandler(this.SettingsSaveEnabled);
			// 
			// buttonTypeCodesPriority
			// 
			this.buttonTypeCodesPriority.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonTypeCodesPriority.Location = new System.Drawing.Point(21, 287);
			this.buttonTypeCodesPriority.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.buttonTypeCodesPriority.Name = "buttonTypeCodesPriority";
			this.buttonTypeCodesPriority.Size = new System.Drawing.Size(342, 21);
			this.buttonTypeCodesPriority.TabIndex = 73;
			this.buttonTypeCodesPriority.Text = "Очередность загрузки по типу документа";
			this.buttonTypeCodesPriority.UseVisualStyleBackColor = true;
			this.buttonTypeCodesPriority.Click += new System.EventHandler(this.ButtonPriorityDocumentTypeClick);
			// 
			// buttonClose
			// 
			this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonClose.Location = new System.Drawing.Point(813, 325);
			this.buttonClose.Margin = new System.Windows.Forms.Padding(35, 3, 3, 3);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(87, 23);
			this.buttonClose.TabIndex = 0;
			this.buttonClose.Text = "Отмена";
			this.buttonClose.UseVisualStyleBackColor = true;
			this.buttonClose.Click += new System.EventHandler(this.ButttonCloseClick);
			// 
			// label18
			// 
			this.label18.AutoSize = true;
			this.label18.Location = new System.Drawing.Point(18, 47);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(245, 13);
			this.label18.TabIndex = 11;
			this.label18.Text = "Интервал автоматического обмена (мин)";
			// 
			// buttonApply
			// 
			this.buttonApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonApply.Enabled = false;
			this.buttonApply.Location = new System.Drawing.Point(722, 325);
			this.buttonApply.Margin = new System.Windows.Forms.Padding(3, 3, 35, 3);
			this.buttonApply.Name = "buttonApply";
			this.buttonApply.Size = new System.Drawing.Size(87, 23);
			this.buttonApply.TabIndex = 0;
			this.buttonApply.Text = "Применить";
			this.buttonApply.UseVisualStyleBackColor = true;
			this.buttonApply.Click += new System.EventHandler(this.ButtonApplyClick);
			// 
			// numericUpDownExchangePeriod
			// 
			this.numericUpDownExchangePeriod.Location = new System.Drawing.Point(415, 45);
			this.numericUpDownExchangePeriod.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
			this.numericUpDownExchangePeriod.Name = "numericUpDownExchangePeriod";
			this.numericUpDownExchangePeriod.Size = new System.Drawing.Size(92, 21);
			this.numericUpDownExchangePeriod.TabIndex = 5;
			this.numericUpDownExchangePeriod.Tag = "";
			this.numericUpDownExchangePeriod.ValueChanged += new System.EventHandler(this.SettingsSaveEnabled);
			// 
			// tabPage3
			// 
			this.tabPage3.Controls.Add(this.buttonRelationsOk);
			this.tabPage3.Controls.Add(this.buttonRelationshipsClose);
			this.tabPage3.Controls.Add(this.groupBox2);
			this.tabPage3.Controls.Add(this.buttonRelationsApply);
			this.tabPage3.Location = new System.Drawing.Point(4, 22);
			this.tabPage3.Name = "tabPage3";
			this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage3.Size = new System.Drawing.Size(908, 356);
			this.tabPage3.TabIndex = 2;
			this.tabPage3.Text = "Взаимосвязи";
			this.tabPage3.UseVisualStyleBackColor = true;
			this.tabPage3.Enter += new System.EventHandler(this.RelationshipSettingEnter);
			// 
			// buttonRelationsOk
			// 
			this.buttonRelationsOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonRelationsOk.Location = new System.Drawing.Point(629, 325);
			this.buttonRelationsOk.Name = "buttonRelationsOk";
			this.buttonRelationsOk.Size = new System.Drawing.Size(87, 23);
			this.buttonRelationsOk.TabIndex = 14;
			this.buttonRelationsOk.Text = "OK";
			this.buttonRelationsOk.UseVisualStyleBackColor = true;
			this.buttonRelationsOk.Click += new System.EventHandler(this.ButtonOkClick);
			// 
			// buttonRelationshipsClose
			// 
			this.buttonRelationshipsClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonRelationshipsClose.Location = new System.Drawing.Point(815, 325);
			this.buttonRelationshipsClose.Name = "buttonRelationshipsClose";
			this.buttonRelationshipsClose.Size = new System.Drawing.Size(87, 23);
			this.buttonRelationshipsClose.TabIndex = 8;
			this.buttonRelationshipsClose.Text = "Отмена";
			this.buttonRelationshipsClose.UseVisualStyleBackColor = true;
			this.buttonRelationshipsClose.Click += new System.EventHandler(this.ButttonCloseClick);
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox2.Controls.Add(this.label1);
			this.groupBox2.Controls.Add(this.titleFilter);
			this.groupBox2.Controls.Add(this.partnerIlnFilterLabel);
			this.groupBox2.Controls.Add(this.partnerIlnFilter);
			this.groupBox2.Controls.Add(this.activityFilterLabel);
			this.groupBox2.Controls.Add(this.activityFilter);
			this.groupBox2.Controls.Add(this.receiverLabel);
			this.groupBox2.Controls.Add(this.relationLabel);
			this.groupBox2.Controls.Add(this.senderLabel);
			this.groupBox2.Controls.Add(this.receiverFilter);
			this.groupBox2.Controls.Add(this.typeFilter);
			this.groupBox2.Controls.Add(this.senderFilter);
			this.groupBox2.Controls.Add(this.label2);
			this.groupBox2.Controls.Add(this.users);
			this.groupBox2.Controls.Add(this.relationships_DataGridView);
			this.groupBox2.Location = new System.Drawing.Point(7, 6);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(894, 313);
			this.groupBox2.TabIndex = 7;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Настройки кодировки и каталогов";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(419, 34);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(68, 13);
			this.label1.TabIndex = 13;
			this.label1.Text = "Заголовок";
			// 
			// titleFilter
			// 
			this.titleFilter.FormattingEnabled = true;
			this.titleFilter.Location = new System.Drawing.Point(412, 53);
			this.titleFilter.Name = "titleFilter";
			this.titleFilter.Size = new System.Drawing.Size(94, 21);
			this.titleFilter.TabIndex = 12;
			this.titleFilter.SelectionChangeCommitted += new System.EventHandler(this.TitleFilterSelectionChangeCommitted);
			this.titleFilter.Validating += new System.ComponentModel.CancelEventHandler(this.FilterValidating);
			// 
			// partnerIlnFilterLabel
			// 
			this.partnerIlnFilterLabel.AutoSize = true;
			this.partnerIlnFilterLabel.Location = new System.Drawing.Point(519, 34);
			this.partnerIlnFilterLabel.Name = "partnerIlnFilterLabel";
			this.partnerIlnFilterLabel.Size = new System.Drawing.Size(29, 13);
			this.partnerIlnFilterLabel.TabIndex = 15;
			this.partnerIlnFilterLabel.Text = "ГЛН";
			// 
			// partnerIlnFilter
			// 
			this.partnerIlnFilter.FormattingEnabled = true;
			this.partnerIlnFilter.Location = new System.Drawing.Point(512, 53);
			this.partnerIlnFilter.Name = "partnerIlnFilter";
			this.partnerIlnFilter.Size = new System.Drawing.Size(135, 21);
			this.partnerIlnFilter.TabIndex = 14;
			this.partnerIlnFilter.SelectionChangeCommitted += new System.EventHandler(this.PartnerIlnFilterSelectionChangeCommitted);
			this.partnerIlnFilter.Validating += new System.ComponentModel.CancelEventHandler(this.FilterValidating);
			// 
			// activityFilterLabel
			// 
			this.activityFilterLabel.AutoSize = true;
			this.activityFilterLabel.Location = new System.Drawing.Point(317, 34);
			this.activityFilterLabel.Name = "activityFilterLabel";
			this.activityFilterLabel.Size = new System.Drawing.Size(73, 13);
			this.activityFilterLabel.TabIndex = 11;
			this.activityFilterLabel.Text = "Активность";
			// 
			// activityFilter
			// 
			this.activityFilter.FormattingEnabled = true;
			this.activityFilter.Location = new System.Drawing.Point(310, 53);
			this.activityFilter.Name = "activityFilter";
			this.activityFilter.Size = new System.Drawing.Size(94, 21);
			this.activityFilter.TabIndex = 10;
			this.activityFilter.SelectionChangeCommitted += new System.EventHandler(this.ActivityFilterSelectionChangeCommitted);
			this.activityFilter.Validating += new System.ComponentModel.CancelEventHandler(this.FilterValidating);
			// 
			// receiverLabel
			// 
			this.receiverLabel.AutoSize = true;
			this.receiverLabel.Location = new System.Drawing.Point(217, 34);
			this.receiverLabel.Name = "receiverLabel";
			this.receiverLabel.Size = new System.Drawing.Size(76, 13);
			this.receiverLabel.TabIndex = 9;
			this.receiverLabel.Text = "Получатель";
			// 
			// relationLabel
			// 
			this.relationLabel.AutoSize = true;
			this.relationLabel.Location = new System.Drawing.Point(106, 34);
			this.relationLabel.Name = "relationLabel";
			this.relationLabel.Size = new System.Drawing.Size(94, 13);
			this.relationLabel.TabIndex = 8;
			this.relationLabel.Text = "Тип документа";
			// 
			// senderLabel
			// 
			this.senderLabel.AutoSize = true;
			this.senderLabel.Location = new System.Drawing.Point(10, 34);
			this.senderLabel.Name = "senderLabel";
			this.senderLabel.Size = new System.Drawing.Size(82, 13);
			this.senderLabel.TabIndex = 7;
			this.senderLabel.Text = "Отправитель";
			// 
			// receiverFilter
			// 
			this.receiverFilter.FormattingEnabled = true;
			this.receiverFilter.Location = new System.Drawing.Point(209, 53);
			this.receiverFilter.Name = "receiverFilter";
			this.receiverFilter.Size = new System.Drawing.Size(94, 21);
			this.receiverFilter.TabIndex = 6;
			this.receiverFilter.SelectionChangeCommitted += new System.EventHandler(this.ReceiverFilterSelectionChangeCommitted);
			this.receiverFilter.Validating += new System.ComponentModel.CancelEventHandler(this.FilterValidating);
			// 
			// typeFilter
			// 
			this.typeFilter.FormattingEnabled = true;
			this.typeFilter.Location = new System.Drawing.Point(107, 53);
			this.typeFilter.Name = "typeFilter";
			this.typeFilter.Size = new System.Drawing.Size(94, 21);
			this.typeFilter.TabIndex = 5;
			this.typeFilter.SelectionChangeCommitted += new System.EventHandler(this.TypeFilterSelectionChangeCommitted);
			this.typeFilter.Validating += new System.ComponentModel.CancelEventHandler(this.FilterValidating);
			// 
			// senderFilter
			// 
			this.senderFilter.FormattingEnabled = true;
			this.senderFilter.Location = new System.Drawing.Point(6, 53);
			this.senderFilter.Name = "senderFilter";
			this.senderFilter.Size = new System.Drawing.Size(94, 21);
			this.senderFilter.TabIndex = 4;
			this.senderFilter.SelectionChangeCommitted += new System.EventHandler(this.SenderFilterSelectionChangeCommitted);
			this.senderFilter.Validating += new System.ComponentModel.CancelEventHandler(this.FilterValidating);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(660, 37);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(89, 13);
			this.label2.TabIndex = 3;
			this.label2.Text = "Пользователь";
			// 
			// users
			// 
			this.users.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.users.FormattingEnabled = true;
			this.users.Location = new System.Drawing.Point(653, 53);
			this.users.Name = "users";
			this.users.Size = new System.Drawing.Size(232, 21);
			this.users.TabIndex = 2;
			this.users.SelectedIndexChanged += new System.EventHandler(this.UsersComboBoxSelectedIndexChanged);
			// 
			// relationships_DataGridView
			// 
			this.relationships_DataGridView.AllowUserToAddRows = false;
			this.relationships_DataGridView.AllowUserToDeleteRows = false;
			this.relationships_DataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.relationships_DataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.relationships_DataGridView.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
			this.relationships_DataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.relationships_DataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.textBoxColumnId,
            this.textBoxColumnSenderCompany,
            this.textBoxColumnDocumentType,
            this.textBoxColumnProdTestRelationType,
            this.textBoxColumnReceiverCompany,
            this.comboBoxColumnEncoding,
            this.textBoxColumnDirectory,
            this.buttonColumnDirectoryChoice,
            this.checkBoxColumnActivity,
            this.checkBoxColumnWithDeclaration,
            this.textBoxColumnRelationship});
			this.relationships_DataGridView.Location = new System.Drawing.Point(5, 80);
			this.relationships_DataGridView.Name = "relationships_DataGridView";
			this.relationships_DataGridView.RowHeadersVisible = false;
			this.relationships_DataGridView.Size = new System.Drawing.Size(883, 221);
			this.relationships_DataGridView.TabIndex = 1;
			this.relationships_DataGridView.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.Relationships_DataGridView_CellClick);
			this.relationships_DataGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.Relationships_DataGridView_CellValueChanged);
			this.relationships_DataGridView.CurrentCellDirtyStateChanged += new System.EventHandler(this.RelationshipsDataGridViewCurrentCellDirtyStateChanged);
			// 
			// buttonRelationsApply
			// 
			this.buttonRelationsApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonRelationsApply.Enabled = false;
			this.buttonRelationsApply.Location = new System.Drawing.Point(722, 325);
			this.buttonRelationsApply.Margin = new System.Windows.Forms.Padding(3, 3, 35, 3);
			this.buttonRelationsApply.Name = "buttonRelationsApply";
			this.buttonRelationsApply.Size = new System.Drawing.Size(87, 23);
			this.buttonRelationsApply.TabIndex = 6;
			this.buttonRelationsApply.Tag = "";
			this.buttonRelationsApply.Text = "Применить";
			this.buttonRelationsApply.UseVisualStyleBackColor = true;
			this.buttonRelationsApply.Click += new System.EventHandler(this.ButtonApplyClick);
			// 
			// tabPrizma
			// 
			this.tabPrizma.Controls.Add(this.buttonPrizmaOk);
			this.tabPrizma.Controls.Add(this.buttonPrizmaCancel);
			this.tabPrizma.Controls.Add(this.buttonPrizmaApply);
			this.tabPrizma.Controls.Add(this.groupBoxUpload);
			this.tabPrizma.Location = new System.Drawing.Point(4, 22);
			this.tabPrizma.Name = "tabPrizma";
			this.tabPrizma.Size = new System.Drawing.Size(908, 356);
			this.tabPrizma.TabIndex = 3;
			this.tabPrizma.Text = "Дополнительный модуль - Призма";
			this.tabPrizma.UseVisualStyleBackColor = true;
			// 
			// buttonPrizmaOk
			// 
			this.buttonPrizmaOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonPrizmaOk.Location = new System.Drawing.Point(629, 325);
			this.buttonPrizmaOk.Name = "buttonPrizmaOk";
			this.buttonPrizmaOk.Size = new System.Drawing.Size(87, 23);
			this.buttonPrizmaOk.TabIndex = 80;
			this.buttonPrizmaOk.Text = "OK";
			this.buttonPrizmaOk.UseVisualStyleBackColor = true;
			this.buttonPrizmaOk.Click += new System.EventHandler(this.ButtonOkClick);
			// 
			// buttonPrizmaCancel
			// 
			this.buttonPrizmaCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonPrizmaCancel.Location = new System.Drawing.Point(813, 325);
			this.buttonPrizmaCancel.Margin = new System.Windows.Forms.Padding(35, 3, 3, 3);
			this.buttonPrizmaCancel.Name = "buttonPrizmaCancel";
			this.buttonPrizmaCancel.Size = new System.Drawing.Size(87, 23);
			this.buttonPrizmaCancel.TabIndex = 78;
			this.buttonPrizmaCancel.Text = "Отмена";
			this.buttonPrizmaCancel.UseVisualStyleBackColor = true;
			this.buttonPrizmaCancel.Click += new System.EventHandler(this.ButttonCloseClick);
			// 
			// buttonPrizmaApply
			// 
			this.buttonPrizmaApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonPrizmaApply.Enabled = false;
			this.buttonPrizmaApply.Location = new System.Drawing.Point(722, 325);
			this.buttonPrizmaApply.Margin = new System.Windows.Forms.Padding(3, 3, 35, 3);
			this.buttonPrizmaApply.Name = "buttonPrizmaApply";
			this.buttonPrizmaApply.Size = new System.Drawing.Size(87, 23);
			this.buttonPrizmaApply.TabIndex = 79;
			this.buttonPrizmaApply.Text = "Применить";
			this.buttonPrizmaApply.UseVisualStyleBackColor = true;
			this.buttonPrizmaApply.Click += new System.EventHandler(this.ButtonApplyClick);
			// 
			// groupBoxUpload
			// 
			this.groupBoxUpload.Controls.Add(this.labelUploadDirectory);
			this.groupBoxUpload.Controls.Add(this.textBoxUploadDirectory);
			this.groupBoxUpload.Controls.Add(this.buttonPrizmaDirectory);
			this.groupBoxUpload.Controls.Add(this.checkboxEnableUpload);
			this.groupBoxUpload.Location = new System.Drawing.Point(8, 12);
			this.groupBoxUpload.Name = "groupBoxUpload";
			this.groupBoxUpload.Size = new System.Drawing.Size(879, 87);
			this.groupBoxUpload.TabIndex = 77;
			this.groupBoxUpload.TabStop = false;
			this.groupBoxUpload.Text = "Отправка файлов из общей папки";
			// 
			// labelUploadDirectory
			// 
			this.labelUploadDirectory.AutoSize = true;
			this.labelUploadDirectory.Location = new System.Drawing.Point(6, 50);
			this.labelUploadDirectory.Name = "labelUploadDirectory";
			this.labelUploadDirectory.Size = new System.Drawing.Size(58, 13);
			this.labelUploadDirectory.TabIndex = 3;
			this.labelUploadDirectory.Text = "Каталог:";
			// 
			// textBoxUploadDirectory
			// 
			this.textBoxUploadDirectory.Enabled = false;
			this.textBoxUploadDirectory.Location = new System.Drawing.Point(70, 45);
			this.textBoxUploadDirectory.Name = "textBoxUploadDirectory";
			this.textBoxUploadDirectory.Size = new System.Drawing.Size(713, 21);
			this.textBoxUploadDirectory.TabIndex = 2;
			this.textBoxUploadDirectory.TextChanged += new System.EventHandler(this.SharedFolderDirectoryTextChanged);
			// 
			// buttonPrizmaDirectory
			// 
			this.buttonPrizmaDirectory.Enabled = false;
			this.buttonPrizmaDirectory.Location = new System.Drawing.Point(790, 44);
			this.buttonPrizmaDirectory.Name = "buttonPrizmaDirectory";
			this.buttonPrizmaDirectory.Size = new System.Drawing.Size(75, 23);
			this.buttonPrizmaDirectory.TabIndex = 1;
			this.buttonPrizmaDirectory.Text = "Выбрать";
			this.buttonPrizmaDirectory.UseVisualStyleBackColor = true;
			this.buttonPrizmaDirectory.Click += new System.EventHandler(this.ChoiceSharedDirectoryClick);
			// 
			// checkboxEnableUpload
			// 
			this.checkboxEnableUpload.AutoSize = true;
			this.checkboxEnableUpload.Location = new System.Drawing.Point(15, 23);
			this.checkboxEnableUpload.Name = "checkboxEnableUpload";
			this.checkboxEnableUpload.Size = new System.Drawing.Size(107, 17);
			this.checkboxEnableUpload.TabIndex = 0;
			this.checkboxEnableUpload.Text = "Активировать";
			this.checkboxEnableUpload.UseVisualStyleBackColor = true;
			this.checkboxEnableUpload.CheckedChanged += new System.EventHandler(this.EnableUploadCheckedChanged);
			// 
			// textBoxColumnId
			// 
			this.textBoxColumnId.HeaderText = "Id";
			this.textBoxColumnId.Name = "textBoxColumnId";
			this.textBoxColumnId.Visible = false;
			// 
			// textBoxColumnSenderCompany
			// 
			this.textBoxColumnSenderCompany.HeaderText = "Отправитель";
			this.textBoxColumnSenderCompany.Name = "textBoxColumnSenderCompany";
			// 
			// textBoxColumnDocumentType
			// 
			this.textBoxColumnDocumentType.HeaderText = "Тип документа";
			this.textBoxColumnDocumentType.Name = "textBoxColumnDocumentType";
			// 
			// textBoxColumnProdTestRelationType
			// 
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this.textBoxColumnProdTestRelationType.DefaultCellStyle = dataGridViewCellStyle1;
			this.textBoxColumnProdTestRelationType.HeaderText = "Параметр взаимосвязи";
			this.textBoxColumnProdTestRelationType.Name = "textBoxColumnProdTestRelationType";
			this.textBoxColumnProdTestRelationType.ReadOnly = true;
			// 
			// textBoxColumnReceiverCompany
			// 
			this.textBoxColumnReceiverCompany.HeaderText = "Получатель";
			this.textBoxColumnReceiverCompany.Name = "textBoxColumnReceiverCompany";
			// 
			// comboBoxColumnEncoding
			// 
			this.comboBoxColumnEncoding.HeaderText = "Кодировка";
			this.comboBoxColumnEncoding.Items.AddRange(new object[] {
            "UTF-8",
            "Windows-1251",
            "KOI8-R",
            "ISO-8859-5"});
			this.comboBoxColumnEncoding.Name = "comboBoxColumnEncoding";
			this.comboBoxColumnEncoding.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.comboBoxColumnEncoding.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			// 
			// textBoxColumnDirectory
			// 
			this.textBoxColumnDirectory.HeaderText = "Каталог";
			this.textBoxColumnDirectory.Name = "textBoxColumnDirectory";
			// 
			// buttonColumnDirectoryChoice
			// 
			this.buttonColumnDirectoryChoice.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.buttonColumnDirectoryChoice.FillWeight = 52.04411F;
			this.buttonColumnDirectoryChoice.HeaderText = "Выбрать каталог";
			this.buttonColumnDirectoryChoice.Name = "buttonColumnDirectoryChoice";
			this.buttonColumnDirectoryChoice.Text = "...";
			this.buttonColumnDirectoryChoice.UseColumnTextForButtonValue = true;
			this.buttonColumnDirectoryChoice.Width = 74;
			// 
			// checkBoxColumnActivity
			// 
			this.checkBoxColumnActivity.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.checkBoxColumnActivity.FillWeight = 52.04411F;
			this.checkBoxColumnActivity.HeaderText = "Активность";
			this.checkBoxColumnActivity.Name = "checkBoxColumnActivity";
			this.checkBoxColumnActivity.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.checkBoxColumnActivity.Width = 80;
			// 
			// checkBoxColumnWithDeclaration
			// 
			this.checkBoxColumnWithDeclaration.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this.checkBoxColumnWithDeclaration.DefaultCellStyle = dataGridViewCellStyle2;
			this.checkBoxColumnWithDeclaration.FillWeight = 52.04411F;
			this.checkBoxColumnWithDeclaration.HeaderText = "Заголовок";
			this.checkBoxColumnWithDeclaration.Name = "checkBoxColumnWithDeclaration";
			this.checkBoxColumnWithDeclaration.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.checkBoxColumnWithDeclaration.Width = 75;
			// 
			// textBoxColumnRelationship
			// 
			this.textBoxColumnRelationship.HeaderText = "Взаимосвязь";
			this.textBoxColumnRelationship.Name = "textBoxColumnRelationship";
			this.textBoxColumnRelationship.ReadOnly = true;
			// 
			// SettingsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(916, 382);
			this.Controls.Add(this.relationshipsTabControl);
			this.Font = new System.Drawing.Font("Verdana", 8.25F);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(610, 421);
			this.Name = "SettingsForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Настройки работы с платформой";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SettingsFormClosing);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SettingsFormClosed);
			this.relationshipsTabControl.ResumeLayout(false);
			this.accountsTabPage.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGridView2)).EndInit();
			this.mainSettingTabPage.ResumeLayout(false);
			this.mainSettingTabPage.PerformLayout();
			this.maskGroupBox.ResumeLayout(false);
			this.maskGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.documentTypeMaskDataGridView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownExchangePeriod)).EndInit();
			this.tabPage3.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.relationships_DataGridView)).EndInit();
			this.tabPrizma.ResumeLayout(false);
			this.groupBoxUpload.ResumeLayout(false);
			this.groupBoxUpload.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.TabControl relationshipsTabControl;
		private System.Windows.Forms.TabPage accountsTabPage;
		private System.Windows.Forms.DataGridView dataGridView2;
		private System.Windows.Forms.TabPage tabPage3;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
		private System.Windows.Forms.Button buttonClose;
		private System.Windows.Forms.Button buttonApply;
		private System.Windows.Forms.NumericUpDown numericUpDownExchangePeriod;
		private System.Windows.Forms.TextBox receiveFilesMask_TextBox;
		private System.Windows.Forms.Button addLicencesbutton;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox users;
		private System.Windows.Forms.DataGridView relationships_DataGridView;
		private System.Windows.Forms.Button buttonRelationsApply;
		private System.Windows.Forms.ComboBox receiverFilter;
		private System.Windows.Forms.ComboBox typeFilter;
		private System.Windows.Forms.ComboBox senderFilter;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.TabPage mainSettingTabPage;
		private System.Windows.Forms.Button buttonRelationshipsClose;
		private System.Windows.Forms.Label receiverLabel;
		private System.Windows.Forms.Label relationLabel;
		private System.Windows.Forms.Label senderLabel;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
		private System.Windows.Forms.TextBox textBoxServerAddress;
		private System.Windows.Forms.Label activityFilterLabel;
		private System.Windows.Forms.ComboBox activityFilter;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox titleFilter;
		private System.Windows.Forms.Label partnerIlnFilterLabel;
		private System.Windows.Forms.ComboBox partnerIlnFilter;
		private System.Windows.Forms.Label serverAddressLabel;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Button buttonRelationsOk;
		private System.Windows.Forms.Button buttonTypeCodesPriority;
		private System.Windows.Forms.GroupBox maskGroupBox;
		private System.Windows.Forms.Button buttonAddDocumentTypeMask;
		private System.Windows.Forms.DataGridView documentTypeMaskDataGridView;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
		private System.Windows.Forms.DataGridViewTextBoxColumn Column3;
		private System.Windows.Forms.DataGridViewTextBoxColumn columnDocumentTypeCode;
		private System.Windows.Forms.DataGridViewTextBoxColumn columnMask;
		private System.Windows.Forms.DataGridViewImageColumn columnDelete;
		private System.Windows.Forms.TabPage tabPrizma;
		private System.Windows.Forms.GroupBox groupBoxUpload;
		private System.Windows.Forms.Label labelUploadDirectory;
		private System.Windows.Forms.TextBox textBoxUploadDirectory;
		private System.Windows.Forms.Button buttonPrizmaDirectory;
		private System.Windows.Forms.CheckBox checkboxEnableUpload;
		private System.Windows.Forms.Button buttonPrizmaOk;
		private System.Windows.Forms.Button buttonPrizmaCancel;
		private System.Windows.Forms.Button buttonPrizmaApply;
		private System.Windows.Forms.DataGridViewTextBoxColumn textBoxColumnId;
		private System.Windows.Forms.DataGridViewTextBoxColumn textBoxColumnSenderCompany;
		private System.Windows.Forms.DataGridViewTextBoxColumn textBoxColumnDocumentType;
		private System.Windows.Forms.DataGridViewTextBoxColumn textBoxColumnProdTestRelationType;
		private System.Windows.Forms.DataGridViewTextBoxColumn textBoxColumnReceiverCompany;
		private System.Windows.Forms.DataGridViewComboBoxColumn comboBoxColumnEncoding;
		private System.Windows.Forms.DataGridViewTextBoxColumn textBoxColumnDirectory;
		private System.Windows.Forms.DataGridViewButtonColumn buttonColumnDirectoryChoice;
		private System.Windows.Forms.DataGridViewCheckBoxColumn checkBoxColumnActivity;
		private System.Windows.Forms.DataGridViewCheckBoxColumn checkBoxColumnWithDeclaration;
		private System.Windows.Forms.DataGridViewTextBoxColumn textBoxColumnRelationship;
	}
}
