namespace Connector.Modules.PelroRo.UI
{
	partial class SettingControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TextBox txtAcceptPath;
		private System.Windows.Forms.TextBox txtRejectPath;
		private System.Windows.Forms.Button btnSelectAcceptFolder;
		private System.Windows.Forms.Button btnSelectRejectFolder;
		private System.Windows.Forms.CheckBox chbEnableProcess;
		private System.Windows.Forms.Label lblAcceptPath;
		private System.Windows.Forms.Label lblRejectPath;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.txtAcceptPath = new System.Windows.Forms.TextBox();
			this.txtRejectPath = new System.Windows.Forms.TextBox();
			this.btnSelectAcceptFolder = new System.Windows.Forms.Button();
			this.btnSelectRejectFolder = new System.Windows.Forms.Button();
			this.chbEnableProcess = new System.Windows.Forms.CheckBox();
			this.lblAcceptPath = new System.Windows.Forms.Label();
			this.lblRejectPath = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// txtAcceptPath
			// 
			this.txtAcceptPath.BackColor = System.Drawing.SystemColors.Control;
			this.txtAcceptPath.Enabled = false;
			this.txtAcceptPath.Location = new System.Drawing.Point(15, 67);
			this.txtAcceptPath.Name = "txtAcceptPath";
			this.txtAcceptPath.ReadOnly = true;
			this.txtAcceptPath.Size = new System.Drawing.Size(338, 20);
			this.txtAcceptPath.TabIndex = 1;
			// 
			// txtRejectPath
			// 
			this.txtRejectPath.BackColor = System.Drawing.SystemColors.Control;
			this.txtRejectPath.Enabled = false;
			this.txtRejectPath.Location = new System.Drawing.Point(15, 111);
			this.txtRejectPath.Name = "txtRejectPath";
			this.txtRejectPath.ReadOnly = true;
			this.txtRejectPath.Size = new System.Drawing.Size(338, 20);
			this.txtRejectPath.TabIndex = 3;
			// 
			// btnSelectAcceptFolder
			// 
			this.btnSelectAcceptFolder.Enabled = false;
			this.btnSelectAcceptFolder.Location = new System.Drawing.Point(357, 65);
			this.btnSelectAcceptFolder.Name = "btnSelectAcceptFolder";
			this.btnSelectAcceptFolder.Size = new System.Drawing.Size(75, 23);
			this.btnSelectAcceptFolder.TabIndex = 2;
			this.btnSelectAcceptFolder.Text = "Выбрать";
			this.btnSelectAcceptFolder.UseVisualStyleBackColor = true;
			this.btnSelectAcceptFolder.Click += new System.EventHandler(this.BtnSelectAcceptFolderClick);
			// 
			// btnSelectRejectFolder
			// 
			this.btnSelectRejectFolder.Enabled = false;
			this.btnSelectRejectFolder.Location = new System.Drawing.Point(357, 109);
			this.btnSelectRejectFolder.Name = "btnSelectRejectFolder";
			this.btnSelectRejectFolder.Size = new System.Drawing.Size(75, 23);
			this.btnSelectRejectFolder.TabIndex = 4;
			this.btnSelectRejectFolder.Text = "Выбрать";
			this.btnSelectRejectFolder.UseVisualStyleBackColor = true;
			this.btnSelectRejectFolder.Click += new System.EventHandler(this.BtnSelectRejectFolderClick);
			// 
			// chbEnableProcess
			// 
			this.chbEnableProcess.AutoSize = true;
			this.chbEnableProcess.Location = new System.Drawing.Point(15, 19);
			this.chbEnableProcess.Name = "chbEnableProcess";
			this.chbEnableProcess.Size = new System.Drawing.Size(97, 17);
			this.chbEnableProcess.TabIndex = 0;
			this.chbEnableProcess.Text = "Активировать";
			this.chbEnableProcess.UseVisualStyleBackColor = true;
			this.chbEnableProcess.CheckedChanged += new System.EventHandler(this.ChbEnableProcessCheckedChanged);
			// 
			// lblAcceptPath
			// 
			this.lblAcceptPath.AutoSize = true;
			this.lblAcceptPath.Enabled = false;
			this.lblAcceptPath.Location = new System.Drawing.Point(15, 48);
			this.lblAcceptPath.Name = "lblAcceptPath";
			this.lblAcceptPath.Size = new System.Drawing.Size(154, 13);
			this.lblAcceptPath.TabIndex = 5;
			this.lblAcceptPath.Text = "Путь к файлам для принятия";
			// 
			// lblRejectPath
			// 
			this.lblRejectPath.AutoSize = true;
			this.lblRejectPath.Enabled = false;
			this.lblRejectPath.Location = new System.Drawing.Point(15, 95);
			this.lblRejectPath.Name = "lblRejectPath";
			this.lblRejectPath.Size = new System.Drawing.Size(166, 13);
			this.lblRejectPath.TabIndex = 6;
			this.lblRejectPath.Text = "Путь к файлам для отклонения";
			// 
			// SettingControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lblRejectPath);
			this.Controls.Add(this.lblAcceptPath);
			this.Controls.Add(this.chbEnableProcess);
			this.Controls.Add(this.btnSelectRejectFolder);
			this.Controls.Add(this.btnSelectAcceptFolder);
			this.Controls.Add(this.txtRejectPath);
			this.Controls.Add(this.txtAcceptPath);
			this.Name = "SettingControl";
			this.Size = new System.Drawing.Size(474, 450);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
