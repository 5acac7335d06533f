/*
 * Edits the Fennorex module settings in a WinForms panel. Init stores a FennorexSettings object
 * and copies its flags and paths into two checkbox groups. The user toggles the groups and picks a
 * folder or file through dialogs, then GetSettings writes the control values back into that same
 * object. Each checkbox enables its browse button and label, while the path text boxes stay
 * read-only, so paths change only through the dialogs.
 */
namespace Connector.Modules.Fennorex.UI
{
    using System;
    using System.Windows.Forms;
    using Connector.Common;
    using Ninject;
    public class SettingControl : UserControl
    {
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Holds the object passed to Init; GetSettings mutates and returns that same instance, so
        /// the caller's object sees the edits. It stays null until Init runs.
        /// </summary>
        private FennorexSettings _setting;

        public SettingControl()
        {
            InitializeComponent();
            // FennorexModule.Kernel must already be set up before this control is created.
            FennorexModule.Kernel.Get<ISettingsDecorator>().InitSettings();
        }

        /// <summary>
        /// Must be called after Init, since it writes into _setting; with a null _setting this
        /// throws NullReferenceException.
        /// </summary>
        public FennorexSettings GetSettings()
        {
            _setting.EnableAperak = checkBoxEnableAperak.Checked;
            _setting.AperakPath = textBoxAperakPath.Text;

            _setting.EnableDownloadBySubscription = checkBoxEnableDowloadDocuments.Checked;
            _setting.GlnFilePath = textBoxGlnCitiesFilePath.Text;

            return _setting;
        }

        public void Init(FennorexSettings setting)
        {
            _setting = setting;
            LoadSettings();
        }

        /// <summary>
        /// Only the button and label are toggled; the text box stays disabled, so a stored path
        /// remains visible but cannot be typed over.
        /// </summary>
        void EnableAperakCheckedChanged(object sender, EventArgs e)
        {
            buttonAperakFolder.Enabled = checkBoxEnableAperak.Checked;
            labelAperak.Enabled = checkBoxEnableAperak.Checked;
        }

        void EnableDowloadDocumentsCheckedChanged(object sender, EventArgs e)
        {
            buttonGlnCitiesFile.Enabled = checkBoxEnableDowloadDocuments.Checked;
            lblGlnFilePath.Enabled = checkBoxEnableDowloadDocuments.Checked;
        }
        
        /// <summary>
        /// Setting Checked raises CheckedChanged only when the value differs. That is enough here
        /// because the designer starts the buttons and labels disabled, which already matches an
        /// unchecked box.
        /// </summary>
        void LoadSettings()
        {
            checkBoxEnableAperak.Checked = _setting.EnableAperak;
            textBoxAperakPath.Text = _setting.AperakPath;

            checkBoxEnableDowloadDocuments.Checked = _setting.EnableDownloadBySubscription;
            textBoxGlnCitiesFilePath.Text = _setting.GlnFilePath;
        }

        void SelectAperakFolderClick(object sender, EventArgs e)
        {
            var selectDirectoryDialog = new FolderBrowserDialog();
            // If the user cancels or the selection is empty, the previous path is kept.
            if (selectDirectoryDialog.ShowDialog() == DialogResult.OK &&
                !string.IsNullOrEmpty(selectDirectoryDialog.SelectedPath))
            {
                textBoxAperakPath.Text = selectDirectoryDialog.SelectedPath;
            }
        }

        void SelectGlnCitiesFileClick(object sender, EventArgs e)
        {
            var selectFileDialog = new OpenFileDialog();
            if (selectFileDialog.ShowDialog() == DialogResult.OK &&
                !string.IsNullOrEmpty(selectFileDialog.FileName))
            {
                textBoxGlnCitiesFilePath.Text = selectFileDialog.FileName;
            }
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// Designer layout wraps the setup in SuspendLayout and ResumeLayout so the layout is not
        /// recalculated after each property; the path boxes start disabled and read-only.
        /// </summary>
        private void InitializeComponent()
        {
            this.checkBoxEnableAperak = new System.Windows.Forms.CheckBox();
            this.checkBoxEnableDowloadDocuments = new System.Windows.Forms.CheckBox();
            this.labelAperak = new System.Windows.Forms.Label();
            this.lblDowloadDocumentsInfo1 = new System.Windows.Forms.Label();
            this.lblDowloadDocumentsInfo2 = new System.Windows.Forms.Label();
            this.lblGlnFilePath = new System.Windows.Forms.Label();
            this.buttonAperakFolder = new System.Windows.Forms.Button();
            this.textBoxAperakPath = new System.Windows.Forms.TextBox();
            this.buttonGlnCitiesFile = new System.Windows.Forms.Button();
            this.textBoxGlnCitiesFilePath = new System.Windows.Forms.TextBox();
            this.gbxAperak = new System.Windows.Forms.GroupBox();
            this.gbxDowloadDocuments = new System.Windows.Forms.GroupBox();
            this.gbxAperak.SuspendLayout();
            this.gbxDowloadDocuments.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBoxEnableAperak
            // 
            this.checkBoxEnableAperak.AutoSize = true;
            this.checkBoxEnableAperak.Location = new System.Drawing.Point(15, 25);
            this.checkBoxEnableAperak.Name = "checkBoxEnableAperak";
            this.checkBoxEnableAperak.Size = new System.Drawing.Size(97, 17);
            this.checkBoxEnableAperak.TabIndex = 0;
            this.checkBoxEnableAperak.Text = "Активировать";
            this.checkBoxEnableAperak.UseVisualStyleBackColor = true;
            this.checkBoxEnableAperak.CheckedChanged += new System.EventHandler(this.EnableAperakCheckedChanged);
            // 
            // checkBoxEnableDowloadDocuments
            // 
            this.checkBoxEnableDowloadDocuments.AutoSize = true;
            this.checkBoxEnableDowloadDocuments.Location = new System.Drawing.Point(15, 25);
            this.checkBoxEnableDowloadDocuments.Name = "checkBoxEnableDowloadDocuments";
            this.checkBoxEnableDowloadDocuments.Size = new System.Drawing.Size(297, 17);
            this.checkBoxEnableDowloadDocuments.TabIndex = 0;
            this.checkBoxEnableDowloadDocuments.Text = "Загрузка по подписке (с учетом gln грузополучателя)";
            this.checkBoxEnableDowloadDocuments.UseVisualStyleBackColor = true;
            this.checkBoxEnableDowloadDocuments.CheckedChanged += new System.EventHandler(this.EnableDowloadDocumentsCheckedChanged);
            // 
            // labelAperak
            // 
            this.labelAperak.AutoSize = true;
            this.labelAperak.Enabled = false;
            this.labelAperak.Location = new System.Drawing.Point(15, 48);
            this.labelAperak.Name = "labelAperak";
            this.labelAperak.Size = new System.Drawing.Size(131, 13);
            this.labelAperak.TabIndex = 8;
            this.labelAperak.Text = "Путь к файлам статусов";
            // 
            // lblDowloadDocumentsInfo1
            // 
            this.lblDowloadDocumentsInfo1.AutoSize = true;
            this.lblDowloadDocumentsInfo1.Enabled = false;
            this.lblDowloadDocumentsInfo1.Location = new System.Drawing.Point(34, 42);
            this.lblDowloadDocumentsInfo1.Name = "lblDowloadDocumentsInfo1";
            this.lblDowloadDocumentsInfo1.Size = new System.Drawing.Size(392, 13);
            this.lblDowloadDocumentsInfo1.TabIndex = 8;
            this.lblDowloadDocumentsInfo1.Text = "Базовая версия [Загрузка=>Загрузка документов=>Загрузка по подписке]";
            // 
            // lblDowloadDocumentsInfo2
            // 
            this.lblDowloadDocumentsInfo2.AutoSize = true;
            this.lblDowloadDocumentsInfo2.Enabled = false;
            this.lblDowloadDocumentsInfo2.Location = new System.Drawing.Point(34, 55);
            this.lblDowloadDocumentsInfo2.Name = "lblDowloadDocumentsInfo2";
            this.lblDowloadDocumentsInfo2.Size = new System.Drawing.Size(348, 13);
            this.lblDowloadDocumentsInfo2.TabIndex = 8;
            this.lblDowloadDocumentsInfo2.Text = "должна быть отключена, настройки базовой версии используются";
            // 
            // lblGlnFilePath
            // 
            this.lblGlnFilePath.AutoSize = true;
            this.lblGlnFilePath.Enabled = false;
            this.lblGlnFilePath.Location = new System.Drawing.Point(15, 82);
            this.lblGlnFilePath.Name = "lblGlnFilePath";
            this.lblGlnFilePath.Size = new System.Drawing.Size(216, 13);
            this.lblGlnFilePath.TabIndex = 8;
            this.lblGlnFilePath.Text = "Путь к файлу соответствия gln и городов";
            // 
            // buttonAperakFolder
            // 
            this.buttonAperakFolder.Enabled = false;
            this.buttonAperakFolder.Location = new System.Drawing.Point(357, 65);
            this.buttonAperakFolder.Name = "buttonAperakFolder";
            this.buttonAperakFolder.Size = new System.Drawing.Size(75, 23);
            this.buttonAperakFolder.TabIndex = 7;
            this.buttonAperakFolder.Text = "Выбрать";
            this.buttonAperakFolder.UseVisualStyleBackColor = true;
            this.buttonAperakFolder.Click += new System.EventHandler(this.SelectAperakFolderClick);
            // 
            // textBoxAperakPath
            // 
            this.textBoxAperakPath.BackColor = System.Drawing.SystemColors.Control;
            this.textBoxAperakPath.Enabled = false;
            this.textBoxAperakPath.Location = new System.Drawing.Point(15, 67);
            this.textBoxAperakPath.Name = "textBoxAperakPath";
            this.textBoxAperakPath.ReadOnly = true;
            this.textBoxAperakPath.Size = new System.Drawing.Size(338, 20);
            this.textBoxAperakPath.TabIndex = 6;
            // 
            // buttonGlnCitiesFile
            // 
            this.buttonGlnCitiesFile.Enabled = false;
            this.buttonGlnCitiesFile.Location = new System.Drawing.Point(357, 99);
            this.buttonGlnCitiesFile.Name = "buttonGlnCitiesFile";
            this.buttonGlnCitiesFile.Size = new System.Drawing.Size(75, 23);
            this.buttonGlnCitiesFile.TabIndex = 7;
            this.buttonGlnCitiesFile.Text = "Выбрать";
            this.buttonGlnCitiesFile.UseVisualStyleBackColor = true;
            this.buttonGlnCitiesFile.Click += new System.EventHandler(this.SelectGlnCitiesFileClick);
            // 
            // textBoxGlnCitiesFilePath
            // 
            this.textBoxGlnCitiesFilePath.BackColor = System.Drawing.SystemColors.Control;
            this.textBoxGlnCitiesFilePath.Enabled = false;
            this.textBoxGlnCitiesFilePath.Location = new System.Drawing.Point(15, 101);
            this.textBoxGlnCitiesFilePath.Name = "textBoxGlnCitiesFilePath";
            this.textBoxGlnCitiesFilePath.ReadOnly = true;
            this.textBoxGlnCitiesFilePath.Size = new System.Drawing.Size(338, 20);
            this.textBoxGlnCitiesFilePath.TabIndex = 6;
            // 
            // gbxAperak
            // 
            this.gbxAperak.Controls.Add(this.checkBoxEnableAperak);
            this.gbxAperak.Controls.Add(this.labelAperak);
            this.gbxAperak.Controls.Add(this.buttonAperakFolder);
            this.gbxAperak.Controls.Add(this.textBoxAperakPath);
            this.gbxAperak.Location = new System.Drawing.Point(3, 14);
            this.gbxAperak.Name = "gbxAperak";
            this.gbxAperak.Size = new System.Drawing.Size(579, 115);
            this.gbxAperak.TabIndex = 4;
            this.gbxAperak.TabStop = false;
            this.gbxAperak.Text = "Настройки для APERAK";
            // 
            // gbxDowloadDocuments
            // 
            this.gbxDowloadDocuments.Controls.Add(this.checkBoxEnableDowloadDocuments);
            this.gbxDowloadDocuments.Controls.Add(this.lblDowloadDocumentsInfo1);
            this.gbxDowloadDocuments.Controls.Add(this.lblDowloadDocumentsInfo2);
            this.gbxDowloadDocuments.Controls.Add(this.lblGlnFilePath);
            this.gbxDowloadDocuments.Controls.Add(this.buttonGlnCitiesFile);
            this.gbxDowloadDocuments.Controls.Add(this.textBoxGlnCitiesFilePath);
            this.gbxDowloadDocuments.Location = new System.Drawing.Point(3, 145);
            this.gbxDowloadDocuments.Name = "gbxDowloadDocuments";
            this.gbxDowloadDocuments.Size = new System.Drawing.Size(579, 148);
            this.gbxDowloadDocuments.TabIndex = 5;
            this.gbxDowloadDocuments.TabStop = false;
            this.gbxDowloadDocuments.Text = "Загрузка документов";
            // 
            // SettingControl
            // 
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.gbxAperak);
            this.Controls.Add(this.gbxDowloadDocuments);
            this.Name = "SettingControl";
            this.Size = new System.Drawing.Size(455, 482);
            this.gbxAperak.ResumeLayout(false);
            this.gbxAperak.PerformLayout();
            this.gbxDowloadDocuments.ResumeLayout(false);
            this.gbxDowloadDocuments.PerformLayout();
            this.ResumeLayout(false);
        }
        private System.Windows.Forms.CheckBox checkBoxEnableAperak;
        private System.Windows.Forms.GroupBox gbxAperak;
        private System.Windows.Forms.Label labelAperak;
        private System.Windows.Forms.TextBox textBoxAperakPath;
        private System.Windows.Forms.Button buttonAperakFolder;
        private System.Windows.Forms.GroupBox gbxDowloadDocuments;
        private System.Windows.Forms.CheckBox checkBoxEnableDowloadDocuments;
        private System.Windows.Forms.Label lblDowloadDocumentsInfo1;
        private System.Windows.Forms.Label lblDowloadDocumentsInfo2;
        private System.Windows.Forms.Label lblGlnFilePath;
        private System.Windows.Forms.TextBox textBoxGlnCitiesFilePath;
        private System.Windows.Forms.Button buttonGlnCitiesFile;
    }
}
