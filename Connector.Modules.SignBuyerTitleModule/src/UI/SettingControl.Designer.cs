namespace Connector.Modules.SignBuyerTitleModule.UI
{
    partial class SettingControl
    {
        /// <summary> 
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором компонентов

        /// <summary>
        /// Обязательный метод для поддержки конструктора - не изменяйте
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.AutoScroll = true;
            this.checkBoxEnable = new System.Windows.Forms.CheckBox();
            this.labelFolderCardPath = new System.Windows.Forms.Label();
            this.labelFolderTitlePath = new System.Windows.Forms.Label();
            this.textBoxFolderCardPath = new System.Windows.Forms.TextBox();
            this.textBoxFolderTitlePath = new System.Windows.Forms.TextBox();
            this.buttonSelectFolderCardPath = new System.Windows.Forms.Button();
            this.buttonSelectFolderTitlePath = new System.Windows.Forms.Button();
            this.labelAllowDays = new System.Windows.Forms.Label();
            this.numericUpDownAllowDays = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAllowDays)).BeginInit();
            this.SuspendLayout();
            // 
            // checkBoxEnable
            // 
            this.checkBoxEnable.AutoSize = true;
            this.checkBoxEnable.Location = new System.Drawing.Point(15, 15);
            this.checkBoxEnable.Name = "checkBoxEnable";
            this.checkBoxEnable.Size = new System.Drawing.Size(97, 17);
            this.checkBoxEnable.TabIndex = 0;
            this.checkBoxEnable.Text = "Активировать";
            this.checkBoxEnable.UseVisualStyleBackColor = true;
            this.checkBoxEnable.CheckedChanged += new System.EventHandler(this.CheckBoxEnableCheckedChanged);
            // 
            // labelFolderCardPath
            // 
            this.labelFolderCardPath.AutoSize = true;
            this.labelFolderCardPath.Location = new System.Drawing.Point(12, 56);
            this.labelFolderCardPath.Name = "labelFolderCardPath";
            this.labelFolderCardPath.Size = new System.Drawing.Size(74, 13);
            this.labelFolderCardPath.TabIndex = 1;
            this.labelFolderCardPath.Text = "Каталог карт";
            // 
            // labelFolderTitlePath
            // 
            this.labelFolderTitlePath.AutoSize = true;
            this.labelFolderTitlePath.Location = new System.Drawing.Point(12, 101);
            this.labelFolderTitlePath.Name = "labelFolderTitlePath";
            this.labelFolderTitlePath.Size = new System.Drawing.Size(90, 13);
            this.labelFolderTitlePath.TabIndex = 2;
            this.labelFolderTitlePath.Text = "Каталог титулов";
            // 
            // textBoxFolderCardPath
            // 
            this.textBoxFolderCardPath.Enabled = false;
            this.textBoxFolderCardPath.Location = new System.Drawing.Point(15, 72);
            this.textBoxFolderCardPath.Name = "textBoxFolderCardPath";
            this.textBoxFolderCardPath.Size = new System.Drawing.Size(381, 20);
            this.textBoxFolderCardPath.TabIndex = 3;
            // 
            // textBoxFolderTitlePath
            // 
            this.textBoxFolderTitlePath.Enabled = false;
            this.textBoxFolderTitlePath.Location = new System.Drawing.Point(15, 117);
            this.textBoxFolderTitlePath.Name = "textBoxFolderTitlePath";
            this.textBoxFolderTitlePath.Size = new System.Drawing.Size(381, 20);
            this.textBoxFolderTitlePath.TabIndex = 4;
            // 
            // buttonSelectFolderCardPath
            // 
            this.buttonSelectFolderCardPath.Location = new System.Drawing.Point(402, 70);
            this.buttonSelectFolderCardPath.Name = "buttonSelectFolderCardPath";
            this.buttonSelectFolderCardPath.Size = new System.Drawing.Size(103, 23);
            this.buttonSelectFolderCardPath.TabIndex = 5;
            this.buttonSelectFolderCardPath.Text = "Выбрать";
            this.buttonSelectFolderCardPath.UseVisualStyleBackColor = true;
            this.buttonSelectFolderCardPath.Click += new System.EventHandler(this.SelectFolderCardPathClick);
            // 
            // buttonSelectFolderTitlePath
            // 
            this.buttonSelectFolderTitlePath.Location = new System.Drawing.Point(402, 115);
            this.buttonSelectFolderTitlePath.Name = "buttonSelectFolderTitlePath";
            this.buttonSelectFolderTitlePath.Size = new System.Drawing.Size(103, 23);
            this.buttonSelectFolderTitlePath.TabIndex = 6;
            this.buttonSelectFolderTitlePath.Text = "Выбрать";
            this.buttonSelectFolderTitlePath.UseVisualStyleBackColor = true;
            this.buttonSelectFolderTitlePath.Click += new System.EventHandler(this.SelectFolderTitlePathClick);
            // 
            // labelAllowDays
            // 
            this.labelAllowDays.AutoSize = true;
            this.labelAllowDays.Location = new System.Drawing.Point(12, 162);
            this.labelAllowDays.Name = "labelAllowDays";
            this.labelAllowDays.Size = new System.Drawing.Size(220, 13);
            this.labelAllowDays.TabIndex = 8;
            this.labelAllowDays.Text = "Число дней актуальности обработки карт";
            // 
            // numericUpDownAllowDays
            // 
            this.numericUpDownAllowDays.Location = new System.Drawing.Point(293, 155);
            this.numericUpDownAllowDays.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownAllowDays.Name = "numericUpDownAllowDays";
            this.numericUpDownAllowDays.Size = new System.Drawing.Size(103, 20);
            this.numericUpDownAllowDays.TabIndex = 9;
            this.numericUpDownAllowDays.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // SettingControl
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.numericUpDownAllowDays);
            this.Controls.Add(this.labelAllowDays);
            this.Controls.Add(this.buttonSelectFolderTitlePath);
            this.Controls.Add(this.buttonSelectFolderCardPath);
            this.Controls.Add(this.textBoxFolderTitlePath);
            this.Controls.Add(this.textBoxFolderCardPath);
            this.Controls.Add(this.labelFolderTitlePath);
            this.Controls.Add(this.labelFolderCardPath);
            this.Controls.Add(this.checkBoxEnable);
            this.Name = "SettingControl";
            this.Size = new System.Drawing.Size(588, 574);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAllowDays)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox checkBoxEnable;
        private System.Windows.Forms.Label labelFolderCardPath;
        private System.Windows.Forms.TextBox textBoxFolderCardPath;
        private System.Windows.Forms.Button buttonSelectFolderCardPath;
        private System.Windows.Forms.Label labelFolderTitlePath;
        private System.Windows.Forms.TextBox textBoxFolderTitlePath;
        private System.Windows.Forms.Button buttonSelectFolderTitlePath;
        private System.Windows.Forms.Label labelAllowDays;
        private System.Windows.Forms.NumericUpDown numericUpDownAllowDays;
    }
}
