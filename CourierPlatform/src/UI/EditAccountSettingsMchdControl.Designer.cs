namespace CourierPlatform.UI
{
    partial class EditAccountSettingsMchdControl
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.checkBoxSettingsEnable = new System.Windows.Forms.CheckBox();
            this.groupBoxDefaultMchdSettings = new System.Windows.Forms.GroupBox();
            this.panel = new System.Windows.Forms.Panel();
            this.labelViewType = new System.Windows.Forms.Label();
            this.textBoxInternalRegistrationNumber = new System.Windows.Forms.TextBox();
            this.textBoxFilePath = new System.Windows.Forms.TextBox();
            this.nullableDateTimePickerInternalRegistrationDate = new global::CourierPlatform.UI.Custom.NullableDateTimePicker();
            this.buttonFilePath = new System.Windows.Forms.Button();
            this.nullableDateTimePickerStartDate = new global::CourierPlatform.UI.Custom.NullableDateTimePicker();
            this.comboBoxViewType = new System.Windows.Forms.ComboBox();
            this.buttonSignaturePath = new System.Windows.Forms.Button();
            this.labelUuid = new System.Windows.Forms.Label();
            this.textBoxSignaturePath = new System.Windows.Forms.TextBox();
            this.labelAccessMode = new System.Windows.Forms.Label();
            this.textBoxAccessMode = new System.Windows.Forms.TextBox();
            this.labelFilePath = new System.Windows.Forms.Label();
            this.textBoxUuid = new System.Windows.Forms.TextBox();
            this.labelSignaturePath = new System.Windows.Forms.Label();
            this.labelInternalRegistrationDate = new System.Windows.Forms.Label();
            this.labelStartDate = new System.Windows.Forms.Label();
            this.labelInternalRegistrationNumber = new System.Windows.Forms.Label();
            this.checkBoxMchdEnable = new System.Windows.Forms.CheckBox();
            this.toolTipFilePath = new System.Windows.Forms.ToolTip(this.components);
            this.toolTipSignaturePath = new System.Windows.Forms.ToolTip(this.components);
            this.buttonContragentSettings = new System.Windows.Forms.Button();
            this.groupBoxContrasgentSettings = new System.Windows.Forms.GroupBox();
            this.checkBoxContragentSettingEnable = new System.Windows.Forms.CheckBox();
            this.groupBoxDefaultMchdSettings.SuspendLayout();
            this.panel.SuspendLayout();
            this.groupBoxContrasgentSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBoxSettingsEnable
            // 
            this.checkBoxSettingsEnable.AutoSize = true;
            this.checkBoxSettingsEnable.Location = new System.Drawing.Point(18, 15);
            this.checkBoxSettingsEnable.Margin = new System.Windows.Forms.Padding(14, 12, 14, 12);
            this.checkBoxSettingsEnable.Name = "checkBoxSettingsEnable";
            this.checkBoxSettingsEnable.Size = new System.Drawing.Size(97, 17);
            this.checkBoxSettingsEnable.TabIndex = 64;
            this.checkBoxSettingsEnable.Text = "Активировать";
            this.checkBoxSettingsEnable.UseVisualStyleBackColor = true;
            this.checkBoxSettingsEnable.CheckedChanged += new System.EventHandler(this.CheckedSettingsChanged);
            // 
            // groupBoxDefaultMchdSettings
            // 
            this.groupBoxDefaultMchdSettings.Controls.Add(this.panel);
            this.groupBoxDefaultMchdSettings.Controls.Add(this.checkBoxMchdEnable);
            this.groupBoxDefaultMchdSettings.Location = new System.Drawing.Point(4, 39);
            this.groupBoxDefaultMchdSettings.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.groupBoxDefaultMchdSettings.Name = "groupBoxDefaultMchdSettings";
            this.groupBoxDefaultMchdSettings.Padding = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.groupBoxDefaultMchdSettings.Size = new System.Drawing.Size(494, 300);
            this.groupBoxDefaultMchdSettings.TabIndex = 63;
            this.groupBoxDefaultMchdSettings.TabStop = false;
            this.groupBoxDefaultMchdSettings.Text = "Настройки добавления машиночитаемой доверенности по умолчанию";
            // 
            // panel
            // 
            this.panel.Controls.Add(this.labelViewType);
            this.panel.Controls.Add(this.textBoxInternalRegistrationNumber);
            this.panel.Controls.Add(this.textBoxFilePath);
            this.panel.Controls.Add(this.nullableDateTimePickerInternalRegistrationDate);
            this.panel.Controls.Add(this.buttonFilePath);
            this.panel.Controls.Add(this.nullableDateTimePickerStartDate);
            this.panel.Controls.Add(this.comboBoxViewType);
            this.panel.Controls.Add(this.buttonSignaturePath);
            this.panel.Controls.Add(this.labelUuid);
            this.panel.Controls.Add(this.textBoxSignaturePath);
            this.panel.Controls.Add(this.labelAccessMode);
            this.panel.Controls.Add(this.textBoxAccessMode);
            this.panel.Controls.Add(this.labelFilePath);
            this.panel.Controls.Add(this.textBoxUuid);
            this.panel.Controls.Add(this.labelSignaturePath);
            this.panel.Controls.Add(this.labelInternalRegistrationDate);
            this.panel.Controls.Add(this.labelStartDate);
            this.panel.Controls.Add(this.labelInternalRegistrationNumber);
            this.panel.Location = new System.Drawing.Point(0, 48);
            this.panel.Name = "panel";
            this.panel.Size = new System.Drawing.Size(494, 252);
            this.panel.TabIndex = 87;
            // 
            // labelViewType
            // 
            this.labelViewType.AutoSize = true;
            this.labelViewType.Location = new System.Drawing.Point(8, 18);
            this.labelViewType.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelViewType.Name = "labelViewType";
            this.labelViewType.Size = new System.Drawing.Size(124, 13);
            this.labelViewType.TabIndex = 77;
            this.labelViewType.Text = "Способ представления";
            // 
            // textBoxInternalRegistrationNumber
            // 
            this.textBoxInternalRegistrationNumber.Location = new System.Drawing.Point(215, 195);
            this.textBoxInternalRegistrationNumber.Margin = new System.Windows.Forms.Padding(7, 10, 7, 10);
            this.textBoxInternalRegistrationNumber.Name = "textBoxInternalRegistrationNumber";
            this.textBoxInternalRegistrationNumber.Size = new System.Drawing.Size(271, 20);
            this.textBoxInternalRegistrationNumber.TabIndex = 86;
            // 
            // textBoxFilePath
            // 
            this.textBoxFilePath.Location = new System.Drawing.Point(215, 105);
            this.textBoxFilePath.Margin = new System.Windows.Forms.Padding(7, 10, 7, 10);
            this.textBoxFilePath.Name = "textBoxFilePath";
            this.textBoxFilePath.ReadOnly = true;
            this.textBoxFilePath.Size = new System.Drawing.Size(183, 20);
            this.textBoxFilePath.TabIndex = 62;
            this.textBoxFilePath.TextChanged += new System.EventHandler(this.TextBoxFilePathTextChanged);
            // 
            // nullableDateTimePickerInternalRegistrationDate
            // 
            this.nullableDateTimePickerInternalRegistrationDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.nullableDateTimePickerInternalRegistrationDate.Location = new System.Drawing.Point(215, 225);
            this.nullableDateTimePickerInternalRegistrationDate.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.nullableDateTimePickerInternalRegistrationDate.Name = "nullableDateTimePickerInternalRegistrationDate";
            this.nullableDateTimePickerInternalRegistrationDate.Size = new System.Drawing.Size(271, 20);
            this.nullableDateTimePickerInternalRegistrationDate.TabIndex = 85;
            this.nullableDateTimePickerInternalRegistrationDate.Value = new System.DateTime(2023, 4, 6, 17, 4, 59, 67);
            // 
            // buttonFilePath
            // 
            this.buttonFilePath.Location = new System.Drawing.Point(406, 103);
            this.buttonFilePath.Margin = new System.Windows.Forms.Padding(7, 10, 7, 10);
            this.buttonFilePath.Name = "buttonFilePath";
            this.buttonFilePath.Size = new System.Drawing.Size(80, 23);
            this.buttonFilePath.TabIndex = 63;
            this.buttonFilePath.Text = "Выбрать";
            this.buttonFilePath.UseVisualStyleBackColor = true;
            this.buttonFilePath.Click += new System.EventHandler(this.ButtonFilePathClick);
            // 
            // nullableDateTimePickerStartDate
            // 
            this.nullableDateTimePickerStartDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.nullableDateTimePickerStartDate.Location = new System.Drawing.Point(215, 165);
            this.nullableDateTimePickerStartDate.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.nullableDateTimePickerStartDate.Name = "nullableDateTimePickerStartDate";
            this.nullableDateTimePickerStartDate.Size = new System.Drawing.Size(271, 20);
            this.nullableDateTimePickerStartDate.TabIndex = 84;
            this.nullableDateTimePickerStartDate.Value = new System.DateTime(2023, 4, 6, 17, 4, 59, 69);
            // 
            // comboBoxViewType
            // 
            this.comboBoxViewType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxViewType.FormattingEnabled = true;
            this.comboBoxViewType.Location = new System.Drawing.Point(215, 15);
            this.comboBoxViewType.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.comboBoxViewType.MaxDropDownItems = 2;
            this.comboBoxViewType.Name = "comboBoxViewType";
            this.comboBoxViewType.Size = new System.Drawing.Size(271, 21);
            this.comboBoxViewType.TabIndex = 68;
            this.comboBoxViewType.SelectedIndexChanged += new System.EventHandler(this.CheckedSettingsChanged);
            // 
            // buttonSignaturePath
            // 
            this.buttonSignaturePath.Location = new System.Drawing.Point(406, 133);
            this.buttonSignaturePath.Margin = new System.Windows.Forms.Padding(7, 10, 7, 10);
            this.buttonSignaturePath.Name = "buttonSignaturePath";
            this.buttonSignaturePath.Size = new System.Drawing.Size(80, 23);
            this.buttonSignaturePath.TabIndex = 83;
            this.buttonSignaturePath.Text = "Выбрать";
            this.buttonSignaturePath.UseVisualStyleBackColor = true;
            this.buttonSignaturePath.Click += new System.EventHandler(this.ButtonSignaturePathClick);
            // 
            // labelUuid
            // 
            this.labelUuid.AutoSize = true;
            this.labelUuid.Location = new System.Drawing.Point(7, 48);
            this.labelUuid.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelUuid.Name = "labelUuid";
            this.labelUuid.Size = new System.Drawing.Size(161, 13);
            this.labelUuid.TabIndex = 70;
            this.labelUuid.Text = "Идентификатор доверенности";
            // 
            // textBoxSignaturePath
            // 
            this.textBoxSignaturePath.Location = new System.Drawing.Point(215, 135);
            this.textBoxSignaturePath.Margin = new System.Windows.Forms.Padding(7, 10, 7, 10);
            this.textBoxSignaturePath.Name = "textBoxSignaturePath";
            this.textBoxSignaturePath.ReadOnly = true;
            this.textBoxSignaturePath.Size = new System.Drawing.Size(183, 20);
            this.textBoxSignaturePath.TabIndex = 82;
            this.textBoxSignaturePath.TextChanged += new System.EventHandler(this.TextBoxSignaturePathTextChanged);
            // 
            // labelAccessMode
            // 
            this.labelAccessMode.AutoSize = true;
            this.labelAccessMode.Location = new System.Drawing.Point(7, 78);
            this.labelAccessMode.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelAccessMode.Name = "labelAccessMode";
            this.labelAccessMode.Size = new System.Drawing.Size(208, 13);
            this.labelAccessMode.TabIndex = 71;
            this.labelAccessMode.Text = "Сведения об информационной системе";
            // 
            // textBoxAccessMode
            // 
            this.textBoxAccessMode.Location = new System.Drawing.Point(215, 75);
            this.textBoxAccessMode.Margin = new System.Windows.Forms.Padding(7, 10, 7, 10);
            this.textBoxAccessMode.Name = "textBoxAccessMode";
            this.textBoxAccessMode.Size = new System.Drawing.Size(271, 20);
            this.textBoxAccessMode.TabIndex = 80;
            // 
            // labelFilePath
            // 
            this.labelFilePath.AutoSize = true;
            this.labelFilePath.Location = new System.Drawing.Point(7, 108);
            this.labelFilePath.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelFilePath.Name = "labelFilePath";
            this.labelFilePath.Size = new System.Drawing.Size(152, 13);
            this.labelFilePath.TabIndex = 73;
            this.labelFilePath.Text = "Доверенность в виде файла";
            // 
            // textBoxUuid
            // 
            this.textBoxUuid.Location = new System.Drawing.Point(215, 45);
            this.textBoxUuid.Margin = new System.Windows.Forms.Padding(7, 10, 7, 10);
            this.textBoxUuid.Name = "textBoxUuid";
            this.textBoxUuid.Size = new System.Drawing.Size(271, 20);
            this.textBoxUuid.TabIndex = 79;
            // 
            // labelSignaturePath
            // 
            this.labelSignaturePath.AutoSize = true;
            this.labelSignaturePath.Location = new System.Drawing.Point(7, 138);
            this.labelSignaturePath.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelSignaturePath.Name = "labelSignaturePath";
            this.labelSignaturePath.Size = new System.Drawing.Size(205, 13);
            this.labelSignaturePath.TabIndex = 74;
            this.labelSignaturePath.Text = "Подпись к доверенности в виде файла";
            // 
            // labelInternalRegistrationDate
            // 
            this.labelInternalRegistrationDate.AutoSize = true;
            this.labelInternalRegistrationDate.Location = new System.Drawing.Point(8, 228);
            this.labelInternalRegistrationDate.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelInternalRegistrationDate.Name = "labelInternalRegistrationDate";
            this.labelInternalRegistrationDate.Size = new System.Drawing.Size(161, 13);
            this.labelInternalRegistrationDate.TabIndex = 78;
            this.labelInternalRegistrationDate.Text = "Дата внутренней регистрации";
            // 
            // labelStartDate
            // 
            this.labelStartDate.AutoSize = true;
            this.labelStartDate.Location = new System.Drawing.Point(7, 168);
            this.labelStartDate.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelStartDate.Name = "labelStartDate";
            this.labelStartDate.Size = new System.Drawing.Size(121, 13);
            this.labelStartDate.TabIndex = 75;
            this.labelStartDate.Text = "Дата начала действия";
            // 
            // labelInternalRegistrationNumber
            // 
            this.labelInternalRegistrationNumber.AutoSize = true;
            this.labelInternalRegistrationNumber.Location = new System.Drawing.Point(7, 198);
            this.labelInternalRegistrationNumber.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelInternalRegistrationNumber.Name = "labelInternalRegistrationNumber";
            this.labelInternalRegistrationNumber.Size = new System.Drawing.Size(194, 13);
            this.labelInternalRegistrationNumber.TabIndex = 76;
            this.labelInternalRegistrationNumber.Text = "Внутренний регистрационный номер";
            // 
            // checkBoxMchdEnable
            // 
            this.checkBoxMchdEnable.AutoSize = true;
            this.checkBoxMchdEnable.Location = new System.Drawing.Point(15, 28);
            this.checkBoxMchdEnable.Margin = new System.Windows.Forms.Padding(14, 12, 14, 12);
            this.checkBoxMchdEnable.Name = "checkBoxMchdEnable";
            this.checkBoxMchdEnable.Size = new System.Drawing.Size(97, 17);
            this.checkBoxMchdEnable.TabIndex = 66;
            this.checkBoxMchdEnable.Text = "Активировать";
            this.checkBoxMchdEnable.UseVisualStyleBackColor = true;
            this.checkBoxMchdEnable.CheckedChanged += new System.EventHandler(this.CheckedSettingsChanged);
            // 
            // buttonContragentSettings
            // 
            this.buttonContragentSettings.Location = new System.Drawing.Point(395, 26);
            this.buttonContragentSettings.Margin = new System.Windows.Forms.Padding(7, 10, 7, 10);
            this.buttonContragentSettings.Name = "buttonContragentSettings";
            this.buttonContragentSettings.Size = new System.Drawing.Size(91, 21);
            this.buttonContragentSettings.TabIndex = 65;
            this.buttonContragentSettings.Text = "Настроить";
            this.buttonContragentSettings.UseVisualStyleBackColor = true;
            this.buttonContragentSettings.Click += new System.EventHandler(this.ButtonContragentSettingsClick);
            // 
            // groupBoxContrasgentSettings
            // 
            this.groupBoxContrasgentSettings.Controls.Add(this.checkBoxContragentSettingEnable);
            this.groupBoxContrasgentSettings.Controls.Add(this.buttonContragentSettings);
            this.groupBoxContrasgentSettings.Location = new System.Drawing.Point(4, 345);
            this.groupBoxContrasgentSettings.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.groupBoxContrasgentSettings.Name = "groupBoxContrasgentSettings";
            this.groupBoxContrasgentSettings.Padding = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.groupBoxContrasgentSettings.Size = new System.Drawing.Size(494, 60);
            this.groupBoxContrasgentSettings.TabIndex = 88;
            this.groupBoxContrasgentSettings.TabStop = false;
            this.groupBoxContrasgentSettings.Text = "Настройки машиночитаемой доверенности для контрагентов";
            // 
            // checkBoxContragentSettingEnable
            // 
            this.checkBoxContragentSettingEnable.AutoSize = true;
            this.checkBoxContragentSettingEnable.Location = new System.Drawing.Point(15, 28);
            this.checkBoxContragentSettingEnable.Margin = new System.Windows.Forms.Padding(14, 12, 14, 12);
            this.checkBoxContragentSettingEnable.Name = "checkBoxContragentSettingEnable";
            this.checkBoxContragentSettingEnable.Size = new System.Drawing.Size(97, 17);
            this.checkBoxContragentSettingEnable.TabIndex = 88;
            this.checkBoxContragentSettingEnable.Text = "Активировать";
            this.checkBoxContragentSettingEnable.UseVisualStyleBackColor = true;
            this.checkBoxContragentSettingEnable.CheckedChanged += new System.EventHandler(this.CheckBoxContragentSettingEnableCheckedChanged);
            // 
            // EditAccountSettingsMchdControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxContrasgentSettings);
            this.Controls.Add(this.checkBoxSettingsEnable);
            this.Controls.Add(this.groupBoxDefaultMchdSettings);
            this.Name = "EditAccountSettingsMchdControl";
            this.Size = new System.Drawing.Size(502, 429);
            this.groupBoxDefaultMchdSettings.ResumeLayout(false);
            this.groupBoxDefaultMchdSettings.PerformLayout();
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.groupBoxContrasgentSettings.ResumeLayout(false);
            this.groupBoxContrasgentSettings.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.CheckBox checkBoxSettingsEnable;
        private System.Windows.Forms.GroupBox groupBoxDefaultMchdSettings;
        private System.Windows.Forms.TextBox textBoxInternalRegistrationNumber;
        private global::CourierPlatform.UI.Custom.NullableDateTimePicker nullableDateTimePickerInternalRegistrationDate;
        private global::CourierPlatform.UI.Custom.NullableDateTimePicker nullableDateTimePickerStartDate;
        private System.Windows.Forms.Button buttonSignaturePath;
        private System.Windows.Forms.TextBox textBoxSignaturePath;
        private System.Windows.Forms.TextBox textBoxAccessMode;
        private System.Windows.Forms.TextBox textBoxUuid;
        private System.Windows.Forms.Label labelInternalRegistrationDate;
        private System.Windows.Forms.Label labelViewType;
        private System.Windows.Forms.Label labelInternalRegistrationNumber;
        private System.Windows.Forms.Label labelStartDate;
        private System.Windows.Forms.Label labelSignaturePath;
        private System.Windows.Forms.Label labelFilePath;
        private System.Windows.Forms.Label labelAccessMode;
        private System.Windows.Forms.Label labelUuid;
        private System.Windows.Forms.ComboBox comboBoxViewType;
        private System.Windows.Forms.Button buttonFilePath;
        private System.Windows.Forms.TextBox textBoxFilePath;
        private System.Windows.Forms.ToolTip toolTipFilePath;
        private System.Windows.Forms.ToolTip toolTipSignaturePath;
        private System.Windows.Forms.Button buttonContragentSettings;
        private System.Windows.Forms.CheckBox checkBoxMchdEnable;
        private System.Windows.Forms.Panel panel;
        private System.Windows.Forms.GroupBox groupBoxContrasgentSettings;
        private System.Windows.Forms.CheckBox checkBoxContragentSettingEnable;
    }
}
