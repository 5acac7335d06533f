namespace Connector.Modules.Garrano.UI
{
    partial class SettingControl
    {
        /// <summary> 
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Код, автоматически созданный конструктором компонентов

        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.checkBoxEnable = new System.Windows.Forms.CheckBox();
            this.labelAperak = new System.Windows.Forms.Label();
            this.textBoxAperakFolder = new System.Windows.Forms.TextBox();
            this.buttonAperakFolder = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // checkBoxEnable
            // 
            this.checkBoxEnable.AutoSize = true;
            this.checkBoxEnable.Location = new System.Drawing.Point(15, 15);
            this.checkBoxEnable.Name = "checkBoxEnable";
            this.checkBoxEnable.Size = new System.Drawing.Size(107, 17);
            this.checkBoxEnable.TabIndex = 0;
            this.checkBoxEnable.Text = "Активировать";
            this.checkBoxEnable.UseVisualStyleBackColor = true;
            // 
            // labelAperak
            // 
            this.labelAperak.AutoSize = true;
            this.labelAperak.Location = new System.Drawing.Point(12, 39);
            this.labelAperak.Name = "labelAperak";
            this.labelAperak.Size = new System.Drawing.Size(120, 13);
            this.labelAperak.TabIndex = 3;
            this.labelAperak.Text = "Папка с апераками";
            // 
            // textBoxAperakFolder
            // 
            this.textBoxAperakFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxAperakFolder.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxAperakFolder.Location = new System.Drawing.Point(15, 54);
            this.textBoxAperakFolder.MaximumSize = new System.Drawing.Size(370, 20);
            this.textBoxAperakFolder.Name = "textBoxAperakFolder";
            this.textBoxAperakFolder.ReadOnly = true;
            this.textBoxAperakFolder.Size = new System.Drawing.Size(370, 20);
            this.textBoxAperakFolder.TabIndex = 4;
            // 
            // buttonAperakFolder
            // 
            this.buttonAperakFolder.Location = new System.Drawing.Point(391, 53);
            this.buttonAperakFolder.Name = "buttonAperakFolder";
            this.buttonAperakFolder.Size = new System.Drawing.Size(75, 23);
            this.buttonAperakFolder.TabIndex = 5;
            this.buttonAperakFolder.Text = "Выбрать папку";
            this.buttonAperakFolder.UseVisualStyleBackColor = true;
            this.buttonAperakFolder.Click += new System.EventHandler(this.SelectFolderClick);
            // 
            // SettingControl
            // 
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.labelAperak);
            this.Controls.Add(this.buttonAperakFolder);
            this.Controls.Add(this.textBoxAperakFolder);
            this.Controls.Add(this.checkBoxEnable);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Name = "SettingControl";
            this.Size = new System.Drawing.Size(474, 450);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.CheckBox checkBoxEnable;
        private System.Windows.Forms.Label labelAperak;
        private System.Windows.Forms.TextBox textBoxAperakFolder;
        private System.Windows.Forms.Button buttonAperakFolder;
    }
}
