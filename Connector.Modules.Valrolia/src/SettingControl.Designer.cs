namespace Connector.Modules.Valrolia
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.chbEnable = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.FtpFolderPath = new System.Windows.Forms.TextBox();
            this.labelFtpPath = new System.Windows.Forms.Label();
            this.PassMode = new System.Windows.Forms.CheckBox();
            this.FtpUserPassword = new System.Windows.Forms.TextBox();
            this.FtpUserName = new System.Windows.Forms.TextBox();
            this.FTPUrl = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.FtpCheckResult = new System.Windows.Forms.Label();
            this.CheckFTP = new System.Windows.Forms.Button();
            this.btnSelectRejectFolder = new System.Windows.Forms.Button();
            this.txtRejectPath = new System.Windows.Forms.TextBox();
            this.lblRejectPath = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // chbEnable
            // 
            this.chbEnable.AutoSize = true;
            this.chbEnable.Location = new System.Drawing.Point(15, 15);
            this.chbEnable.Name = "chbEnable";
            this.chbEnable.Size = new System.Drawing.Size(107, 17);
            this.chbEnable.TabIndex = 0;
            this.chbEnable.Text = "Активировать";
            this.chbEnable.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.FtpFolderPath);
            this.groupBox1.Controls.Add(this.labelFtpPath);
            this.groupBox1.Controls.Add(this.PassMode);
            this.groupBox1.Controls.Add(this.FtpUserPassword);
            this.groupBox1.Controls.Add(this.FtpUserName);
            this.groupBox1.Controls.Add(this.FTPUrl);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.FtpCheckResult);
            this.groupBox1.Controls.Add(this.CheckFTP);
            this.groupBox1.Location = new System.Drawing.Point(15, 38);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(416, 224);
            this.groupBox1.TabIndex = 10;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Настройка FTP для получения файлов CheckReport";
            // 
            // FtpFolderPath
            // 
            this.FtpFolderPath.Location = new System.Drawing.Point(158, 97);
            this.FtpFolderPath.Name = "FtpFolderPath";
            this.FtpFolderPath.Size = new System.Drawing.Size(247, 21);
            this.FtpFolderPath.TabIndex = 20;
            // 
            // labelFtpPath
            // 
            this.labelFtpPath.AutoSize = true;
            this.labelFtpPath.Location = new System.Drawing.Point(11, 100);
            this.labelFtpPath.Name = "labelFtpPath";
            this.labelFtpPath.Size = new System.Drawing.Size(143, 13);
            this.labelFtpPath.TabIndex = 19;
            this.labelFtpPath.Text = "Путь к каталогу на FTP";
            // 
            // PassMode
            // 
            this.PassMode.AutoSize = true;
            this.PassMode.Location = new System.Drawing.Point(143, 132);
            this.PassMode.Name = "PassMode";
            this.PassMode.Size = new System.Drawing.Size(131, 17);
            this.PassMode.TabIndex = 18;
            this.PassMode.Text = "Пассивный режим";
            this.PassMode.UseVisualStyleBackColor = true;
            // 
            // FtpUserPassword
            // 
            this.FtpUserPassword.Location = new System.Drawing.Point(158, 71);
            this.FtpUserPassword.Name = "FtpUserPassword";
            this.FtpUserPassword.Size = new System.Drawing.Size(247, 21);
            this.FtpUserPassword.TabIndex = 17;
            // 
            // FtpUserName
            // 
            this.FtpUserName.Location = new System.Drawing.Point(158, 46);
            this.FtpUserName.Name = "FtpUserName";
            this.FtpUserName.Size = new System.Drawing.Size(247, 21);
            this.FtpUserName.TabIndex = 16;
            // 
            // FTPUrl
            // 
            this.FTPUrl.Location = new System.Drawing.Point(158, 21);
            this.FTPUrl.Name = "FTPUrl";
            this.FTPUrl.Size = new System.Drawing.Size(247, 21);
            this.FTPUrl.TabIndex = 15;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(11, 74);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(135, 13);
            this.label3.TabIndex = 14;
            this.label3.Text = "Пароль пользователя";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(11, 49);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(114, 13);
            this.label2.TabIndex = 13;
            this.label2.Text = "Имя пользователя";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(11, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(67, 13);
            this.label1.TabIndex = 12;
            this.label1.Text = "Адрес FTP";
            // 
            // FtpCheckResult
            // 
            this.FtpCheckResult.AllowDrop = true;
            this.FtpCheckResult.AutoSize = true;
            this.FtpCheckResult.Location = new System.Drawing.Point(11, 196);
            this.FtpCheckResult.Name = "FtpCheckResult";
            this.FtpCheckResult.Size = new System.Drawing.Size(129, 13);
            this.FtpCheckResult.TabIndex = 11;
            this.FtpCheckResult.Text = "Результат проверки.";
            // 
            // CheckFTP
            // 
            this.CheckFTP.Location = new System.Drawing.Point(14, 155);
            this.CheckFTP.Name = "CheckFTP";
            this.CheckFTP.Size = new System.Drawing.Size(280, 23);
            this.CheckFTP.TabIndex = 10;
            this.CheckFTP.Text = "Проверить подключение к FTP серверу";
            this.CheckFTP.UseVisualStyleBackColor = true;
            this.CheckFTP.Click += new System.EventHandler(this.CheckFTP_Click);
            // 
            // btnSelectRejectFolder
            // 
            this.btnSelectRejectFolder.Location = new System.Drawing.Point(355, 282);
            this.btnSelectRejectFolder.Name = "btnSelectRejectFolder";
            this.btnSelectRejectFolder.Size = new System.Drawing.Size(75, 23);
            this.btnSelectRejectFolder.TabIndex = 13;
            this.btnSelectRejectFolder.Text = "Выбрать";
            this.btnSelectRejectFolder.UseVisualStyleBackColor = true;
            this.btnSelectRejectFolder.Click += new System.EventHandler(this.btnSelectRejectFolder_Click);
            // 
            // txtRejectPath
            // 
            this.txtRejectPath.BackColor = System.Drawing.SystemColors.Control;
            this.txtRejectPath.Location = new System.Drawing.Point(13, 284);
            this.txtRejectPath.Name = "txtRejectPath";
            this.txtRejectPath.ReadOnly = true;
            this.txtRejectPath.Size = new System.Drawing.Size(338, 21);
            this.txtRejectPath.TabIndex = 11;
            // 
            // lblRejectPath
            // 
            this.lblRejectPath.AutoSize = true;
            this.lblRejectPath.Location = new System.Drawing.Point(13, 265);
            this.lblRejectPath.Name = "lblRejectPath";
            this.lblRejectPath.Size = new System.Drawing.Size(153, 13);
            this.lblRejectPath.TabIndex = 12;
            this.lblRejectPath.Text = "Путь сохранения аперак";
            // 
            // SettingControl
            // 
            this.Controls.Add(this.btnSelectRejectFolder);
            this.Controls.Add(this.txtRejectPath);
            this.Controls.Add(this.lblRejectPath);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.chbEnable);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Name = "SettingControl";
            this.Size = new System.Drawing.Size(444, 472);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox chbEnable;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox PassMode;
        private System.Windows.Forms.TextBox FtpUserPassword;
        private System.Windows.Forms.TextBox FtpUserName;
        private System.Windows.Forms.TextBox FTPUrl;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label FtpCheckResult;
        private System.Windows.Forms.Button CheckFTP;
        private System.Windows.Forms.Button btnSelectRejectFolder;
        private System.Windows.Forms.TextBox txtRejectPath;
        private System.Windows.Forms.Label lblRejectPath;
        private System.Windows.Forms.TextBox FtpFolderPath;
        private System.Windows.Forms.Label labelFtpPath;
    }
}
