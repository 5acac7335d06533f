/*
 * Edits a WelrariaSettings object through a Windows Forms panel. Init stores the object and copies
 * its values into the controls, and GetSettings writes the controls back into that same object and
 * returns it. One checkbox enables or disables both group boxes of ticket and incoming-document
 * options. Folder paths can only be set through a folder browser dialog, since their text boxes
 * are read-only. Both name masks are stored with a "{id}" prefix that the form hides on load and
 * adds back on save, and hovering over a mask box shows a tooltip listing the placeholders it
 * accepts.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;

namespace Connector.Modules.Welraria.UI
{
	public class SettingControl : UserControl
	{
		/// <summary>
		/// Settings instance handed to Init; GetSettings writes straight into it, so Init must run
		/// before GetSettings.
		/// </summary>
		private WelrariaSettings _settings;

		private IContainer _components;

		private CheckBox chbEnableDownload;
		private TextBox tbTicketPath;
		private Label lblDownloadPath;
		private Button btnSelectTicketFolder;
		private GroupBox gbxAutodownload;
		private Label label1;
		private TextBox tbTicketMask;
		private ToolTip ttTicketMask;
		private TextBox tbCatalogueMask;
		private Label CatalogueMaskLabel;
		private ToolTip ttCatalogueMask;
		private GroupBox groupBoxDowloadDocuments;
		private Button btnSelectDocumentFolder;
		private Label label2;
		private TextBox tbDocumentPath;
		private TextBox tbDocumentMask;
		private Label label8;
		private ToolTip toolTipFileMask;
		private IContainer components;

		public SettingControl()
		{
			InitializeComponent();
		}

		public void Init(WelrariaSettings settings)
		{
			_settings = settings;

			LoadSettings();
			// Called by hand because setting Checked in LoadSettings raises CheckedChanged only
			// when the value changes; with EnableProcess false and the checkbox still unchecked,
			// both groups would stay enabled.
			ChbEnableDownloadCheckedChanged(null, null);
		}

		/// <summary>
		/// Returns the same object passed to Init, updated in place, not a new instance.
		/// </summary>
		public WelrariaSettings GetSettings()
		{
			_settings.EnableProcess = chbEnableDownload.Checked;
			_settings.TicketPath = tbTicketPath.Text;
			// The user edits only the part after "{id}", so an empty box is saved as "{id}" alone.
			_settings.TicketMask = SaveTicketNameMask(tbTicketMask.Text);
			_settings.CatalogMask = tbCatalogueMask.Text;

			_settings.DocumentPath = tbDocumentPath.Text;
			_settings.DocumentMask = SaveFileNameMask(tbDocumentMask.Text);
			return _settings;
		}

		private void LoadSettings()
		{
			chbEnableDownload.Checked = _settings.EnableProcess;
			tbTicketPath.Text = _settings.TicketPath;
			tbTicketMask.Text = LoadTicketNameMask(_settings.TicketMask);
			tbCatalogueMask.Text = _settings.CatalogMask;

			tbDocumentPath.Text = _settings.DocumentPath;
			tbDocumentMask.Text = LoadFileNameMask(_settings.DocumentMask);
		}

		private void BtnSelectDownloadFolderClick(object sender, EventArgs e)
		{
			using (var fbd = new FolderBrowserDialog())
			{
				var result = fbd.ShowDialog();

				// Cancelling the dialog leaves the current path as it was.
				if (result == DialogResult.OK)
				{
					tbTicketPath.Text = fbd.SelectedPath;
				}
			}
		}

		private void ChbEnableDownloadCheckedChanged(object sender, EventArgs e)
		{
			// Both groups follow the one checkbox, so each option can be edited only while
			// processing is enabled.
			gbxAutodownload.Enabled = chbEnableDownload.Checked;
			groupBoxDowloadDocuments.Enabled = chbEnableDownload.Checked;
		}

		private void TbSaveTicketMaskMouseEnter(object sender, EventArgs e)
		{
			var stringBuilder = new StringBuilder();
			stringBuilder.AppendLine("Id квитанции + ");
			stringBuilder.AppendLine("{0} - Дата создания");
			stringBuilder.AppendLine("{1} - Идентификатор документа");
			stringBuilder.AppendLine("{2} - Направление квитанции");
			stringBuilder.AppendLine("{3} - Тип транспортного документа");
			stringBuilder.AppendLine("{4} - Расширенный тип документа");
			// The tooltip is anchored to the mask box and stays up until MouseLeave clears it.
			ttTicketMask.Show(stringBuilder.ToString(), tbTicketMask);
		}

		private void TbSaveTicketMaskMouseLeave(object sender, EventArgs e)
		{
			ttTicketMask.RemoveAll();
		}

		private string SaveTicketNameMask(string ticketNameMask)
		{
			// Example: a typed mask "_{0}_{2}" is stored as "{id}_{0}_{2}".
			return "{id}" + ticketNameMask;
		}

		private string LoadTicketNameMask(string downloadTicketNameMask)
		{
			// Null becomes an empty box, and a mask without the prefix is shown unchanged, so a
			// load followed by a save adds "{id}" even where it was missing.
			if (downloadTicketNameMask != null)
			{
				if (!downloadTicketNameMask.StartsWith("{id}", StringComparison.CurrentCulture))
				{
					return downloadTicketNameMask;
				}

				// Removes exactly the four characters of "{id}", so "{id}_{0}" loads as "_{0}".
				return downloadTicketNameMask.Remove(0, 4);
			}

			return string.Empty;
		}

		private void CatalogueMaskTextBox_MouseEnter(object sender, EventArgs e)
		{
			var stringBuilder = new StringBuilder();
			stringBuilder.AppendLine("{InnReceiver} - ИНН получателя");
			ttCatalogueMask.Show(stringBuilder.ToString(), tbCatalogueMask);
		}

		private void CatalogueMaskTextBox_MouseLeave(object sender, EventArgs e)
		{
			ttCatalogueMask.RemoveAll();
		}

		private void BtnSelectDownloadFileFolder_Click(object sender, EventArgs e)
		{
			using (var fbd = new FolderBrowserDialog())
			{
				var result = fbd.ShowDialog();

				if (result == DialogResult.OK)
				{
					tbDocumentPath.Text = fbd.SelectedPath;
				}
			}
		}

		private void TextBoxSaveFileMaskMouseEnter(object sender, EventArgs e)
		{
			var stringBuilder = new StringBuilder();
			stringBuilder.AppendLine("Id документа + ");
			stringBuilder.AppendLine("{0} - Дата создания документа в системе");
			stringBuilder.AppendLine("{1} - Номер документа");
			stringBuilder.AppendLine("{2} - Наименование отправителя/получателя документа.");
			stringBuilder.AppendLine("{3} - Дата документа в формате дд.мм.гггг");
			stringBuilder.AppendLine("{4} - Месяц создания документа");
			stringBuilder.AppendLine("{5} - ИНН отправителя документа");
			stringBuilder.AppendLine("{6} - ИНН получателя документа");
			stringBuilder.AppendLine("{7} - Тип документа");
			stringBuilder.AppendLine("{8} - Код типа документа");
			toolTipFileMask.Show(stringBuilder.ToString(), tbDocumentMask);
		}

		private void TextBoxSaveFileMaskMouseLeave(object sender, EventArgs e)
		{
			toolTipFileMask.RemoveAll();
		}

		/// <summary>
		/// Same prefixing as SaveTicketNameMask, applied to the document mask.
		/// </summary>
		private string SaveFileNameMask(string documentNameMask)
		{
			return "{id}" + documentNameMask;
		}

		private string LoadFileNameMask(string downloadFileNameMask)
		{
			if (downloadFileNameMask != null)
			{
				if (!downloadFileNameMask.StartsWith("{id}", StringComparison.CurrentCulture))
				{
					return downloadFileNameMask;
				}

				return downloadFileNameMask.Remove(0, 4);
			}

			return string.Empty;
		}

		/// <summary> 
		/// Освободить все используемые ресурсы.
		/// </summary>
		/// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (_components != null))
			{
				_components.Dispose();
			}
			// This container owns the three tooltips created in InitializeComponent, so disposing
			// it releases them.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Код, автоматически созданный конструктором компонентов

		/// <summary> 
		/// Требуемый метод для поддержки конструктора — не изменяйте 
		/// содержимое этого метода с помощью редактора кода.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			chbEnableDownload = new CheckBox();
			tbTicketPath = new TextBox();
			lblDownloadPath = new Label();
			btnSelectTicketFolder = new Button();
			gbxAutodownload = new GroupBox();
			tbCatalogueMask = new TextBox();
			CatalogueMaskLabel = new Label();
			tbTicketMask = new TextBox();
			label1 = new Label();
			ttTicketMask = new ToolTip(components);
			ttCatalogueMask = new ToolTip(components);
			groupBoxDowloadDocuments = new GroupBox();
			btnSelectDocumentFolder = new Button();
			label2 = new Label();
			tbDocumentPath = new TextBox();
			tbDocumentMask = new TextBox();
			label8 = new Label();
			toolTipFileMask = new ToolTip(components);
			gbxAutodownload.SuspendLayout();
			groupBoxDowloadDocuments.SuspendLayout();
			SuspendLayout();
			// 
			// chbEnableDownload
			// 
			chbEnableDownload.AutoSize = true;
			chbEnableDownload.Location = new System.Drawing.Point(15, 15);
			chbEnableDownload.Name = "chbEnableDownload";
			chbEnableDownload.Size = new System.Drawing.Size(97, 17);
			chbEnableDownload.TabIndex = 0;
			chbEnableDownload.Text = "Активировать";
			chbEnableDownload.UseVisualStyleBackColor = true;
			chbEnableDownload.CheckedChanged += ChbEnableDownloadCheckedChanged;

			// 
			// tbTicketPath
			// 
			tbTicketPath.BackColor = System.Drawing.SystemColors.Control;
			tbTicketPath.Location = new System.Drawing.Point(63, 26);
			tbTicketPath.Name = "tbTicketPath";
			tbTicketPath.ReadOnly = true;
			tbTicketPath.Size = new System.Drawing.Size(438, 20);
			tbTicketPath.TabIndex = 1;
			// 
			// lblDownloadPath
			// 
			lblDownloadPath.AutoSize = true;
			lblDownloadPath.Location = new System.Drawing.Point(6, 29);
			lblDownloadPath.Name = "lblDownloadPath";
			lblDownloadPath.Size = new System.Drawing.Size(48, 13);
			lblDownloadPath.TabIndex = 2;
			lblDownloadPath.Text = "Каталог";
			// 
			// btnSelectTicketFolder
			// 
			btnSelectTicketFolder.Location = new System.Drawing.Point(504, 24);
			btnSelectTicketFolder.Name = "btnSelectTicketFolder";
			btnSelectTicketFolder.Size = new System.Drawing.Size(68, 23);
			btnSelectTicketFolder.TabIndex = 2;
			btnSelectTicketFolder.Text = "Выбрать";
			btnSelectTicketFolder.UseVisualStyleBackColor = true;
			btnSelectTicketFolder.Click += BtnSelectDownloadFolderClick;
			// 
			// gbxAutodownload
			// 
			gbxAutodownload.Controls.Add(tbCatalogueMask);
			gbxAutodownload.Controls.Add(CatalogueMaskLabel);
			gbxAutodownload.Controls.Add(tbTicketMask);
			gbxAutodownload.Controls.Add(label1);
			gbxAutodownload.Controls.Add(lblDownloadPath);
			gbxAutodownload.Controls.Add(btnSelectTicketFolder);
			gbxAutodownload.Controls.Add(tbTicketPath);
			gbxAutodownload.Location = new System.Drawing.Point(3, 34);
			gbxAutodownload.Name = "gbxAutodownload";
			gbxAutodownload.Size = new System.Drawing.Size(579, 125);
			gbxAutodownload.TabIndex = 4;
			gbxAutodownload.TabStop = false;
			gbxAutodownload.Text = "Настройки загрузки квитанций";
			// 
			// tbCatalogueMask
			// 
			tbCatalogueMask.Location = new System.Drawing.Point(119, 89);
			tbCatalogueMask.Name = "tbCatalogueMask";
			tbCatalogueMask.Size = new System.Drawing.Size(453, 20);
			tbCatalogueMask.TabIndex = 6;
			tbCatalogueMask.MouseEnter += CatalogueMaskTextBox_MouseEnter;
			tbCatalogueMask.MouseLeave += CatalogueMaskTextBox_MouseLeave;
			// 
			// CatalogueMaskLabel
			// 
			CatalogueMaskLabel.AutoSize = true;
			CatalogueMaskLabel.Location = new System.Drawing.Point(6, 89);
			CatalogueMaskLabel.Name = "CatalogueMaskLabel";
			CatalogueMaskLabel.Size = new System.Drawing.Size(92, 13);
			CatalogueMaskLabel.TabIndex = 5;
			CatalogueMaskLabel.Text = "Маска каталога:";
			// 
			// tbTicketMask
			// 
			tbTicketMask.Location = new System.Drawing.Point(252, 56);
			tbTicketMask.Name = "tbTicketMask";
			tbTicketMask.Size = new System.Drawing.Size(320, 20);
			tbTicketMask.TabIndex = 3;
			tbTicketMask.MouseEnter += TbSaveTicketMaskMouseEnter;
			tbTicketMask.MouseLeave += TbSaveTicketMaskMouseLeave;
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.Location = new System.Drawing.Point(6, 59);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(197, 13);
			label1.TabIndex = 4;
			label1.Text = "Маска сохраняемой квитанции: {id} +";

			// 
			// groupBoxDowloadDocuments
			// 
			groupBoxDowloadDocuments.Controls.Add(btnSelectDocumentFolder);
			groupBoxDowloadDocuments.Controls.Add(label2);
			groupBoxDowloadDocuments.Controls.Add(tbDocumentPath);
			groupBoxDowloadDocuments.Controls.Add(tbDocumentMask);
			groupBoxDowloadDocuments.Controls.Add(label8);
			groupBoxDowloadDocuments.Location = new System.Drawing.Point(3, 165);
			groupBoxDowloadDocuments.Name = "groupBoxDowloadDocuments";
			groupBoxDowloadDocuments.Size = new System.Drawing.Size(579, 133);
			groupBoxDowloadDocuments.TabIndex = 5;
			groupBoxDowloadDocuments.TabStop = false;
			groupBoxDowloadDocuments.Text = "Настройка загрузки входящих документов";
			// 
			// btnSelectDocumentFolder
			// 
			btnSelectDocumentFolder.Location = new System.Drawing.Point(507, 23);
			btnSelectDocumentFolder.Name = "btnSelectDocumentFolder";
			btnSelectDocumentFolder.Size = new System.Drawing.Size(68, 23);
			btnSelectDocumentFolder.TabIndex = 8;
			btnSelectDocumentFolder.Text = "Выбрать";
			btnSelectDocumentFolder.UseVisualStyleBackColor = true;
			btnSelectDocumentFolder.Click += BtnSelectDownloadFileFolder_Click;
			// 
			// label2
			// 
			label2.AutoSize = true;
			label2.Location = new System.Drawing.Point(12, 28);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(48, 13);
			label2.TabIndex = 44;
			label2.Text = "Каталог";
			// 
			// tbDocumentPath
			// 
			tbDocumentPath.BackColor = System.Drawing.SystemColors.Control;
			tbDocumentPath.Location = new System.Drawing.Point(66, 25);
			tbDocumentPath.Name = "tbDocumentPath";
			tbDocumentPath.ReadOnly = true;
			tbDocumentPath.Size = new System.Drawing.Size(435, 20);
			tbDocumentPath.TabIndex = 7;
			// 
			// tbDocumentMask
			// 
			tbDocumentMask.Location = new System.Drawing.Point(252, 58);
			tbDocumentMask.Margin = new Padding(6, 10, 6, 10);
			tbDocumentMask.Name = "tbDocumentMask";
			tbDocumentMask.Size = new System.Drawing.Size(323, 20);
			tbDocumentMask.TabIndex = 43;
			tbDocumentMask.MouseEnter += TextBoxSaveFileMaskMouseEnter;
			tbDocumentMask.MouseLeave += TextBoxSaveFileMaskMouseLeave;
			// 
			// label8
			// 
			label8.AutoSize = true;
			label8.Location = new System.Drawing.Point(6, 61);
			label8.Margin = new Padding(3);
			label8.Name = "label8";
			label8.Size = new System.Drawing.Size(203, 13);
			label8.TabIndex = 42;
			label8.Text = "Маска сохраняемого документа: {id} +";
			label8.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// SettingControl
			// 
			Controls.Add(groupBoxDowloadDocuments);
			Controls.Add(gbxAutodownload);
			Controls.Add(chbEnableDownload);
			Name = "SettingControl";
			Size = new System.Drawing.Size(585, 536);
			gbxAutodownload.ResumeLayout(false);
			gbxAutodownload.PerformLayout();
			groupBoxDowloadDocuments.ResumeLayout(false);
			groupBoxDowloadDocuments.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion
	}
}
