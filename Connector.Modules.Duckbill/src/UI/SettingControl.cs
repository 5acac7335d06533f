/*
 * Edits a DuckbillSettings object in a WinForms panel: Init keeps the object and loads its two
 * values into the controls, and GetSettings copies the controls back into that same object. Init
 * must be called before GetSettings, since _setting stays null until then.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Connector.Modules.Duckbill.UI
{
    public class SettingControl : UserControl
    {
        private DuckbillSettings _setting;
        private IContainer components;
        private CheckBox checkBoxEnable;
        private Label labelCatalogAperak;
        private TextBox textBoxAperakFolder;
        private Button ButtonAperakFolder;

        public SettingControl()
        {
            InitializeComponent();
        }

        public DuckbillSettings GetSettings()
        {
            // Writes into the instance given to Init, so the caller's object changes too.
            _setting.EnableProcess = checkBoxEnable.Checked;
            _setting.AperakFolder = textBoxAperakFolder.Text;

            return _setting;
        }

        public void Init(DuckbillSettings setting)
        {
            _setting = setting;

            LoadSettings();
        }

        private void CheckBoxEnableCheckedChanged(object sender, EventArgs e)
        {
            // Also fires when LoadSettings sets Checked to true, which enables the folder controls
            // that the designer leaves disabled.
            textBoxAperakFolder.Enabled = checkBoxEnable.Checked;
            ButtonAperakFolder.Enabled = checkBoxEnable.Checked;
        }

        private void LoadSettings()
        {
            checkBoxEnable.Checked = _setting.EnableProcess;
            textBoxAperakFolder.Text = _setting.AperakFolder;
        }

        private void SelectAperakFolder(object sender, EventArgs e)
        {
            using (var dialog = new FolderBrowserDialog())
            {
                // On cancel the previous path stays.
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    // The text box is read-only, so in the UI this dialog is the only way to
                    // change the path.
                    textBoxAperakFolder.Text = dialog.SelectedPath;
                }
            }
        }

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
            this.checkBoxEnable = new System.Windows.Forms.CheckBox();
            this.labelCatalogAperak = new System.Windows.Forms.Label();
            this.textBoxAperakFolder = new System.Windows.Forms.TextBox();
            this.ButtonAperakFolder = new System.Windows.Forms.Button();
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
            // labelCatalogAperak
            // 
            this.labelCatalogAperak.AutoSize = true;
            this.labelCatalogAperak.Location = new System.Drawing.Point(12, 56);
            this.labelCatalogAperak.Name = "labelCatalogAperak";
            this.labelCatalogAperak.Size = new System.Drawing.Size(115, 13);
            this.labelCatalogAperak.TabIndex = 31;
            this.labelCatalogAperak.Text = "Каталог для APERAK";
            // 
            // textBoxAperakFolder
            // 
            this.textBoxAperakFolder.Enabled = false;
            this.textBoxAperakFolder.Location = new System.Drawing.Point(165, 53);
            this.textBoxAperakFolder.Name = "textBoxAperakFolder";
            this.textBoxAperakFolder.ReadOnly = true;
            this.textBoxAperakFolder.Size = new System.Drawing.Size(194, 20);
            this.textBoxAperakFolder.TabIndex = 32;
            // 
            // ButtonAperakFolder
            // 
            this.ButtonAperakFolder.Enabled = false;
            this.ButtonAperakFolder.Location = new System.Drawing.Point(365, 52);
            this.ButtonAperakFolder.Name = "ButtonAperakFolder";
            this.ButtonAperakFolder.Size = new System.Drawing.Size(75, 21);
            this.ButtonAperakFolder.TabIndex = 33;
            this.ButtonAperakFolder.Text = "Выбрать";
            this.ButtonAperakFolder.UseVisualStyleBackColor = true;
            this.ButtonAperakFolder.Click += new System.EventHandler(this.SelectAperakFolder);
            // 
            // SettingControl
            // 
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.ButtonAperakFolder);
            this.Controls.Add(this.textBoxAperakFolder);
            this.Controls.Add(this.labelCatalogAperak);
            this.Controls.Add(this.checkBoxEnable);
            this.Name = "SettingControl";
            this.Size = new System.Drawing.Size(455, 482);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
