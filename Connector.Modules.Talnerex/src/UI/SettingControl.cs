/*
 * A WinForms panel for editing TalnerexSettings: Init copies the settings into the checkbox and
 * text boxes, and GetSettings writes the edited values back into that same object and returns it.
 * The mask is stored with a leading "{id}" that the text box hides, removed on load and added back
 * on save. The folder path and the mask can be edited only while the checkbox is checked. Init
 * must run before GetSettings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Connector.Common;

namespace Connector.Modules.Talnerex.UI
{
    /// <summary>
    /// Класс отображения модуля загрузки отчетов для компании Хейнекен.
    /// </summary>
    public class SettingControl : UserControl
    {
        /// <summary>
        /// Stays null until Init assigns the settings object.
        /// </summary>
        private TalnerexSettings _setting = null;
        private IClientWrapper _clientWrapper;

        private IContainer components;
        private CheckBox chbEnableDownload;
        private TextBox txtDownloadPath;
        private Label lblDownloadPath;
        private Button btnSelectDownloadFolder;
        private GroupBox gbxAutodownload;
        private Label label1;
        private TextBox txtSaveTicketMask;
        private ToolTip ttTicketMask;

        public SettingControl(IClientWrapper clientWrapper)
        {
            InitializeComponent();
            _clientWrapper = clientWrapper;
        }

        /// <summary>
        /// Инициализация параметров контрола.
        /// </summary>
        /// <param name="setting"></param>
        public void Init(TalnerexSettings setting)
        {
            _setting = setting;
            LoadSettings();
            // Setting Checked raises CheckedChanged only if the value actually changes, so when it
            // stays false the group box state is synchronized here directly.
            chbEnableDownload_CheckedChanged(null , null);
        }

        public TalnerexSettings GetSettings()
        {
            // This mutates the object passed to Init, so every holder of that reference sees the
            // edits.
            _setting.EnableProcess = chbEnableDownload.Checked;

            _setting.DownLoadFilePath = txtDownloadPath.Text;

            // Example: text box "_{1}" is stored as "{id}_{1}".
            _setting.TicketNameMask = SaveTicketNameMask(txtSaveTicketMask.Text);

            return _setting;
        }

        private void LoadSettings()
        {
            chbEnableDownload.Checked = _setting.EnableProcess;

            txtDownloadPath.Text = _setting.DownLoadFilePath;

            txtSaveTicketMask.Text = LoadTicketNameMask(_setting.TicketNameMask);
        }

        private void btnSelectDownloadFolder_Click(object sender, EventArgs e)
        {
            var dlg = new FolderBrowserDialog();
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // The path box is read-only, so this dialog is the only way to change the folder.
                txtDownloadPath.Text = dlg.SelectedPath;
            }
        }

        private void chbEnableDownload_CheckedChanged(object sender, EventArgs e)
        {
            gbxAutodownload.Enabled = chbEnableDownload.Checked;
        }

        /// <summary>
        /// The tooltip lists the placeholders that BuildFileNameString replaces.
        /// </summary>
        private void tbSaveTicketMask_MouseEnter(object sender, EventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Id квитанции + ");
            sb.AppendLine("{0} - Дата создания");
            sb.AppendLine("{1} - Идентификатор документа");
            sb.AppendLine("{2} - Направление квитанции");
            sb.AppendLine("{3} - Тип транспортного документа");
            sb.AppendLine("{4} - Расширенный тип документа");
            ttTicketMask.Show(sb.ToString(), txtSaveTicketMask);
        }

        private void tbSaveTicketMask_MouseLeave(object sender, EventArgs e)
        {
            // RemoveAll hides the tooltip shown on mouse enter.
            ttTicketMask.RemoveAll();
        }

        /// <summary>
        /// Получить значение маски квитанции для сохранения в файл.
        /// </summary>
        private string SaveTicketNameMask(string ticketNameMask)
        {
            //Префикс для всех файлов.
            return "{id}" + ticketNameMask;
        }

        /// <summary>
        /// Загрузить значение маски квитанции из файла.
        /// </summary>
        private string LoadTicketNameMask(string downloadTicketNameMask)
        {
            // A null mask is shown as an empty text box.
            if (downloadTicketNameMask != null)
            {
                //Префикс для всех файлов.
                if (!downloadTicketNameMask.StartsWith("{id}"))
                    return downloadTicketNameMask;
                // Remove(0, 4) drops exactly the four characters of "{id}"; for example,
                // "{id}_{0}" is shown as "_{0}". A stored mask without the prefix is shown
                // unchanged and gains the prefix on save.
                return downloadTicketNameMask.Remove(0, 4);
            }
            else
                return string.Empty;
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
        /// Designer layout: it wires the checkbox, the button and the mask hover handlers, and
        /// makes the path box read-only.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.chbEnableDownload = new CheckBox();
            this.txtDownloadPath = new TextBox();
            this.lblDownloadPath = new Label();
            this.btnSelectDownloadFolder = new Button();
            this.gbxAutodownload = new GroupBox();
            this.txtSaveTicketMask = new TextBox();
            this.label1 = new Label();
            this.ttTicketMask = new ToolTip(this.components);
            this.gbxAutodownload.SuspendLayout();
            this.SuspendLayout();
            // 
            // chbEnableDownload
            // 
            this.chbEnableDownload.AutoSize = true;
            this.chbEnableDownload.Location = new Point(15, 15);
            this.chbEnableDownload.Name = "chbEnableDownload";
            this.chbEnableDownload.Size = new Size(97, 17);
            this.chbEnableDownload.TabIndex = 0;
            this.chbEnableDownload.Text = "Активировать";
            this.chbEnableDownload.UseVisualStyleBackColor = true;
            this.chbEnableDownload.CheckedChanged += new EventHandler(this.chbEnableDownload_CheckedChanged);
            // 
            // txtDownloadPath
            // 
            this.txtDownloadPath.BackColor = SystemColors.Control;
            this.txtDownloadPath.Location = new Point(63, 26);
            this.txtDownloadPath.Name = "txtDownloadPath";
            this.txtDownloadPath.ReadOnly = true;
            this.txtDownloadPath.Size = new Size(345, 20);
            this.txtDownloadPath.TabIndex = 1;
            // 
            // lblDownloadPath
            // 
            this.lblDownloadPath.AutoSize = true;
            this.lblDownloadPath.Location = new Point(6, 29);
            this.lblDownloadPath.Name = "lblDownloadPath";
            this.lblDownloadPath.Size = new Size(48, 13);
            this.lblDownloadPath.TabIndex = 2;
            this.lblDownloadPath.Text = "Каталог";
            // 
            // btnSelectDownloadFolder
            // 
            this.btnSelectDownloadFolder.Location = new Point(419, 24);
            this.btnSelectDownloadFolder.Name = "btnSelectDownloadFolder";
            this.btnSelectDownloadFolder.Size = new Size(68, 23);
            this.btnSelectDownloadFolder.TabIndex = 2;
            this.btnSelectDownloadFolder.Text = "Выбрать";
            this.btnSelectDownloadFolder.UseVisualStyleBackColor = true;
            this.btnSelectDownloadFolder.Click += new EventHandler(this.btnSelectDownloadFolder_Click);
            // 
            // gbxAutodownload
            // 
            this.gbxAutodownload.Controls.Add(this.txtSaveTicketMask);
            this.gbxAutodownload.Controls.Add(this.label1);
            this.gbxAutodownload.Controls.Add(this.lblDownloadPath);
            this.gbxAutodownload.Controls.Add(this.btnSelectDownloadFolder);
            this.gbxAutodownload.Controls.Add(this.txtDownloadPath);
            this.gbxAutodownload.Location = new Point(3, 34);
            this.gbxAutodownload.Name = "gbxAutodownload";
            this.gbxAutodownload.Size = new Size(497, 91);
            this.gbxAutodownload.TabIndex = 4;
            this.gbxAutodownload.TabStop = false;
            this.gbxAutodownload.Text = "Настройки загрузки квитанций";
            // 
            // txtSaveTicketMask
            // 
            this.txtSaveTicketMask.Location = new Point(243, 56);
            this.txtSaveTicketMask.Name = "txtSaveTicketMask";
            this.txtSaveTicketMask.Size = new Size(244, 20);
            this.txtSaveTicketMask.TabIndex = 3;
            this.txtSaveTicketMask.MouseEnter += new EventHandler(this.tbSaveTicketMask_MouseEnter);
            this.txtSaveTicketMask.MouseLeave += new EventHandler(this.tbSaveTicketMask_MouseLeave);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(6, 59);
            this.label1.Name = "label1";
            this.label1.Size = new Size(197, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Маска сохраняемой квитанции: {id} +";
            // 
            // SettingControl
            // 
            this.Controls.Add(this.gbxAutodownload);
            this.Controls.Add(this.chbEnableDownload);
            this.Name = "SettingControl";
            this.Size = new Size(504, 536);
            this.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 204);
            this.gbxAutodownload.ResumeLayout(false);
            this.gbxAutodownload.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
