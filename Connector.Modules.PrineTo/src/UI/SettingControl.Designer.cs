namespace Connector.Modules.PrineTo.UI
{
    partial class SettingControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.checkBoxEnable = new System.Windows.Forms.CheckBox();
            this.labelAperakFolder = new System.Windows.Forms.Label();
            this.textBoxAperakFolder = new System.Windows.Forms.TextBox();
            this.buttonAperakFolder = new System.Windows.Forms.Button();
            this.textBoxProductsFolder = new System.Windows.Forms.TextBox();
            this.buttonProductsFolder = new System.Windows.Forms.Button();
            this.textBoxServicesFolder = new System.Windows.Forms.TextBox();
            this.buttonServicesFolder = new System.Windows.Forms.Button();
            this.labelProductsFolder = new System.Windows.Forms.Label();
            this.labelServicesFolder = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.textBoxStatusFolder = new System.Windows.Forms.TextBox();
            this.labelStatus = new System.Windows.Forms.Label();
            this.buttonStatusFolder = new System.Windows.Forms.Button();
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
            // labelAperakFolder
            // 
            this.labelAperakFolder.AutoSize = true;
            this.labelAperakFolder.Location = new System.Drawing.Point(15, 48);
            this.labelAperakFolder.Name = "labelAperakFolder";
            this.labelAperakFolder.Size = new System.Drawing.Size(107, 13);
            this.labelAperakFolder.TabIndex = 3;
            this.labelAperakFolder.Text = "Папка с апераками";
            // 
            // textBoxAperakFolder
            // 
            this.textBoxAperakFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.textBoxAperakFolder.Location = new System.Drawing.Point(15, 67);
            this.textBoxAperakFolder.Name = "textBoxAperakFolder";
            this.textBoxAperakFolder.ReadOnly = true;
            this.textBoxAperakFolder.Size = new System.Drawing.Size(390, 20);
            this.textBoxAperakFolder.TabIndex = 4;
            // 
            // buttonAperakFolder
            // 
            this.buttonAperakFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonAperakFolder.Location = new System.Drawing.Point(411, 65);
            this.buttonAperakFolder.Name = "buttonAperakFolder";
            this.buttonAperakFolder.Size = new System.Drawing.Size(75, 23);
            this.buttonAperakFolder.TabIndex = 5;
            this.buttonAperakFolder.Text = "Выбрать папку";
            this.buttonAperakFolder.UseVisualStyleBackColor = true;
            this.buttonAperakFolder.Click += new System.EventHandler(this.AperakFolderClick);
            // 
            // textBoxProductsFolder
            // 
            this.textBoxProductsFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.textBoxProductsFolder.Location = new System.Drawing.Point(15, 118);
            this.textBoxProductsFolder.Name = "textBoxProductsFolder";
            this.textBoxProductsFolder.ReadOnly = true;
            this.textBoxProductsFolder.Size = new System.Drawing.Size(390, 20);
            this.textBoxProductsFolder.TabIndex = 6;
            // 
            // buttonProductsFolder
            // 
            this.buttonProductsFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonProductsFolder.Location = new System.Drawing.Point(411, 117);
            this.buttonProductsFolder.Name = "buttonProductsFolder";
            this.buttonProductsFolder.Size = new System.Drawing.Size(75, 23);
            this.buttonProductsFolder.TabIndex = 7;
            this.buttonProductsFolder.Text = "Выбрать папку";
            this.buttonProductsFolder.UseVisualStyleBackColor = true;
            this.buttonProductsFolder.Click += new System.EventHandler(this.ProductsFolderClick);
            // 
            // textBoxServicesFolder
            // 
            this.textBoxServicesFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.textBoxServicesFolder.Location = new System.Drawing.Point(15, 178);
            this.textBoxServicesFolder.Name = "textBoxServicesFolder";
            this.textBoxServicesFolder.ReadOnly = true;
            this.textBoxServicesFolder.Size = new System.Drawing.Size(390, 20);
            this.textBoxServicesFolder.TabIndex = 8;
            // 
            // buttonServicesFolder
            // 
            this.buttonServicesFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonServicesFolder.Location = new System.Drawing.Point(411, 177);
            this.buttonServicesFolder.Name = "buttonServicesFolder";
            this.buttonServicesFolder.Size = new System.Drawing.Size(75, 23);
            this.buttonServicesFolder.TabIndex = 9;
            this.buttonServicesFolder.Text = "Выбрать папку";
            this.buttonServicesFolder.UseVisualStyleBackColor = true;
            this.buttonServicesFolder.Click += new System.EventHandler(this.ServicesFolderClick);
            // 
            // labelProductsFolder
            // 
            this.labelProductsFolder.AutoSize = true;
            this.labelProductsFolder.Location = new System.Drawing.Point(15, 102);
            this.labelProductsFolder.Name = "labelProductsFolder";
            this.labelProductsFolder.Size = new System.Drawing.Size(163, 13);
            this.labelProductsFolder.TabIndex = 10;
            this.labelProductsFolder.Text = "ЭДО с поставщиками товаров";
            // 
            // labelServicesFolder
            // 
            this.labelServicesFolder.AutoSize = true;
            this.labelServicesFolder.Location = new System.Drawing.Point(15, 162);
            this.labelServicesFolder.Name = "labelServicesFolder";
            this.labelServicesFolder.Size = new System.Drawing.Size(149, 13);
            this.labelServicesFolder.TabIndex = 11;
            this.labelServicesFolder.Text = "ЭДО с поставщиками услуг";
            // 
            // groupBox1
            // 
            this.groupBox1.Location = new System.Drawing.Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(450, 236);
            this.groupBox1.TabIndex = 12;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Обработка входящих документов";
            // 
            // textBoxStatusFolder
            // 
            this.textBoxStatusFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.textBoxStatusFolder.Location = new System.Drawing.Point(15, 238);
            this.textBoxStatusFolder.Name = "textBoxStatusFolder";
            this.textBoxStatusFolder.ReadOnly = true;
            this.textBoxStatusFolder.Size = new System.Drawing.Size(390, 20);
            this.textBoxStatusFolder.TabIndex = 12;
            // 
            // labelStatus
            // 
            this.labelStatus.AutoSize = true;
            this.labelStatus.Location = new System.Drawing.Point(15, 222);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(175, 13);
            this.labelStatus.TabIndex = 13;
            this.labelStatus.Text = "Папка для статусных сообщений";
            // 
            // buttonStatusFolder
            // 
            this.buttonStatusFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonStatusFolder.Location = new System.Drawing.Point(411, 237);
            this.buttonStatusFolder.Name = "buttonStatusFolder";
            this.buttonStatusFolder.Size = new System.Drawing.Size(75, 23);
            this.buttonStatusFolder.TabIndex = 14;
            this.buttonStatusFolder.Text = "Выбрать папку";
            this.buttonStatusFolder.UseVisualStyleBackColor = true;
            this.buttonStatusFolder.Click += new System.EventHandler(this.StatusesFolder);
            // 
            // SettingControl
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.buttonStatusFolder);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.textBoxStatusFolder);
            this.Controls.Add(this.labelServicesFolder);
            this.Controls.Add(this.labelProductsFolder);
            this.Controls.Add(this.buttonServicesFolder);
            this.Controls.Add(this.textBoxServicesFolder);
            this.Controls.Add(this.buttonProductsFolder);
            this.Controls.Add(this.textBoxProductsFolder);
            this.Controls.Add(this.buttonAperakFolder);
            this.Controls.Add(this.textBoxAperakFolder);
            this.Controls.Add(this.labelAperakFolder);
            this.Controls.Add(this.checkBoxEnable);
            this.Name = "SettingControl";
            this.Size = new System.Drawing.Size(502, 457);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox checkBoxEnable;
        private System.Windows.Forms.Label labelAperakFolder;
        private System.Windows.Forms.TextBox textBoxAperakFolder;
        private System.Windows.Forms.Button buttonAperakFolder;
        private System.Windows.Forms.TextBox textBoxProductsFolder;
        private System.Windows.Forms.Button buttonProductsFolder;
        private System.Windows.Forms.TextBox textBoxServicesFolder;
        private System.Windows.Forms.Button buttonServicesFolder;
        private System.Windows.Forms.Label labelProductsFolder;
        private System.Windows.Forms.Label labelServicesFolder;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox textBoxStatusFolder;
        private System.Windows.Forms.Label labelStatus;
        private System.Windows.Forms.Button buttonStatusFolder;
    }
}
