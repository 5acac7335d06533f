namespace Connector.Modules.Tele2Module.UI
{
  partial class SettingControl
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

    #region Component Designer generated code

    private void InitializeComponent()
    {
      this.chbEnable = new System.Windows.Forms.CheckBox();
      this.btnSelectRejectFolder = new System.Windows.Forms.Button();
      this.txtRejectPath = new System.Windows.Forms.TextBox();
      this.lblRejectPath = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // chbEnable
      // 
      this.chbEnable.AutoSize = true;
      this.chbEnable.Location = new System.Drawing.Point(15, 15);
      this.chbEnable.Name = "chbEnable";
      this.chbEnable.Size = new System.Drawing.Size(97, 17);
      this.chbEnable.TabIndex = 0;
      this.chbEnable.Text = "Активировать";
      this.chbEnable.UseVisualStyleBackColor = true;
      // 
      // btnSelectRejectFolder
      // 
      this.btnSelectRejectFolder.Location = new System.Drawing.Point(357, 62);
      this.btnSelectRejectFolder.Name = "btnSelectRejectFolder";
      this.btnSelectRejectFolder.Size = new System.Drawing.Size(75, 23);
      this.btnSelectRejectFolder.TabIndex = 5;
      this.btnSelectRejectFolder.Text = "Выбрать";
      this.btnSelectRejectFolder.UseVisualStyleBackColor = true;
      this.btnSelectRejectFolder.Click += new System.EventHandler(this.btnSelectRejectFolder_Click);
      // 
      // txtRejectPath
      // 
      this.txtRejectPath.BackColor = System.Drawing.SystemColors.Control;
      this.txtRejectPath.Location = new System.Drawing.Point(15, 64);
      this.txtRejectPath.Name = "txtRejectPath";
      this.txtRejectPath.ReadOnly = true;
      this.txtRejectPath.Size = new System.Drawing.Size(338, 20);
      this.txtRejectPath.TabIndex = 3;
      this.txtRejectPath.TextChanged += new System.EventHandler(this.txtRejectPath_TextChanged);
      // 
      // lblRejectPath
      // 
      this.lblRejectPath.AutoSize = true;
      this.lblRejectPath.Location = new System.Drawing.Point(15, 45);
      this.lblRejectPath.Name = "lblRejectPath";
      this.lblRejectPath.Size = new System.Drawing.Size(86, 13);
      this.lblRejectPath.TabIndex = 4;
      this.lblRejectPath.Text = "Путь к файлам ";
      this.lblRejectPath.Click += new System.EventHandler(this.lblRejectPath_Click);
      // 
      // SettingControl
      // 
      this.Controls.Add(this.btnSelectRejectFolder);
      this.Controls.Add(this.txtRejectPath);
      this.Controls.Add(this.lblRejectPath);
      this.Controls.Add(this.chbEnable);
      this.Name = "SettingControl";
      this.Size = new System.Drawing.Size(455, 482);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.CheckBox chbEnable;
    private System.Windows.Forms.Button btnSelectRejectFolder;
    private System.Windows.Forms.TextBox txtRejectPath;
    private System.Windows.Forms.Label lblRejectPath;
  }
}
