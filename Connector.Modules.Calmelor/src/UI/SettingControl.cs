using System;
using System.Text;


using System.Windows.Forms;
using Connector.Common;
using Connector.Modules.Calmelor.Core;

namespace Connector.Modules.Calmelor.UI
{
	public partial class SettingControl : UserControl
	{
        /// <summary>
        /// Used only to open the counterparty filter form.
        /// </summary>
        private readonly IClientWrapper _clientWrapper;
        private CalmelorSettings _settings;

		public SettingControl(IClientWrapper clientWrapper)
		{
			_clientWrapper = clientWrapper;
			InitializeComponent();
		}

		/// <summary>
		/// Получить созданные сведения из формы.
		/// </summary>
		/// <returns>Настройки модуля</returns>
		public CalmelorSettings GetSettings()
		{
			// Основные
			_settings.EnableProcess = enableProcess.Checked;
			// Загрузка
			_settings.ProcessInDocuments = enableInDocuments.Checked;
			_settings.InTicketsFolder = SelectedInTicketFolder.Text;
			// Mask text is stored only here, so edits in the mask boxes reach _settings only when
			// GetSettings is called.
			_settings.InTicketsFileNameMask = Helper.SaveFileNameMask(inTicketsArchiveMaskTextBox.Text);
			_settings.InDocumentFolder = SelectedInDocumentFolder.Text;
			_settings.InDocumentFileNameMask = Helper.SaveFileNameMask(inDocsArchiveMaskTextBox.Text);
			// Выгрузка
			_settings.ProcessInTickets = enableInTickets.Checked;
			_settings.ProcessOutTickets = enableOutTickets.Checked;
			_settings.OutTicketsFolder = SelectedOutTicketFolder.Text;
			_settings.OutTicketsFileNameMask = Helper.SaveFileNameMask(outTicketsArchiveMaskTextBox.Text);
			// Returns the same object given to Init, with the form values copied into it, not a
			// new settings instance.
			return _settings;
		}

		/// <summary>
		/// Инициализировать его.
		/// Загрузить сведения об объекте и построить представление.
		/// </summary>
		/// <param name="setting">Сведения по модулю</param>
		public void Init(CalmelorSettings setting)
		{
			// Must run before any checkbox handler or GetSettings, since they all write into
			// _settings and it stays null until this call.
			_settings = setting;
			// Assigning Checked here raises CheckedChanged when the value changes, and those
			// handlers write the flags back into _settings and set which folder and mask controls
			// are enabled.
			LoadSettings();
		}

		/// <summary>
		/// Обработка события клика по флагов загрузки документов.
		/// </summary>
		/// <param name="sender">Объект управления, создавший событие</param>
		/// <param name="e">Аргументы события</param>
		private void EnableInDocumentsCheckedChanged(object sender, EventArgs e)
		{
			_settings.ProcessInDocuments = enableInDocuments.Checked;
			// The folder box, its button and the mask box follow the download flag.
			SelectedInDocumentFolder.Enabled = _settings.ProcessInDocuments;
			ButtonInDocumentFolder.Enabled = _settings.ProcessInDocuments;
			inDocsArchiveMaskTextBox.Enabled = _settings.ProcessInDocuments;
		}

		/// <summary>
		/// Обработка события клика по флагов загрузки входящих квитанций.
		/// </summary>
		/// <param name="sender">Объект управления, создавший событие</param>
		/// <param name="e">Аргументы события</param>
		private void EnableInTicketsCheckedChanged(object sender, EventArgs e)
		{
			_settings.ProcessInTickets = enableInTickets.Checked;
			SelectedInTicketFolder.Enabled = _settings.ProcessInTickets;
			ButtonInTicketFolder.Enabled = _settings.ProcessInTickets;
			inTicketsArchiveMaskTextBox.Enabled = _settings.ProcessInTickets;
		}

		/// <summary>
		/// Обработка события клика по флагов выгрузки исходящих квитанций.
		/// </summary>
		/// <param name="sender">Объект управления, создавший событие</param>
		/// <param name="e">Аргументы события</param>
		private void EnableOutTicketsCheckedChanged(object sender, EventArgs e)
		{
			_settings.ProcessOutTickets = enableOutTickets.Checked;
			SelectedOutTicketFolder.Enabled = _settings.ProcessOutTickets;
			ButtonOutTicketFolder.Enabled = _settings.ProcessOutTickets;
			outTicketsArchiveMaskTextBox.Enabled = _settings.ProcessOutTickets;
		}

		/// <summary>
		/// Обработка события клика по флагу активации обмена.
		/// </summary>
		/// <param name="sender">Объект управления, создавший событие</param>
		/// <param name="e">Аргументы события</param>
		private void EnableProcessCheckedChanged(object sender, EventArgs e)
		{
			_settings.EnableProcess = enableProcess.Checked;
			// Disabling a group box disables every control inside it. The inner checkboxes keep
			// their Checked values, so their sections return as before when exchange is switched
			// back on.
			incomingGroupBox.Enabled = _settings.EnableProcess;
			OutcomingGroupBox.Enabled = _settings.EnableProcess;
		}

		/// <summary>
		/// Событие клика по кнопке фильтра.
		/// </summary>
		/// <param name="sender">Объект управления, создавший событие</param>
		/// <param name="e">Аргументы события</param>
		private void FilterButtonClick(object sender, EventArgs e)
		{
			using (var form = new ContragentFilterForm(_clientWrapper, _settings))
			{
				if (form.ShowDialog() == DialogResult.OK)
				{
					// Persists the whole _settings object as it stands now. This includes flags
					// and folders already written by the checkbox and folder handlers, but not
					// typed folder paths or masks, which wait for GetSettings.
					Helper.SaveSettings(_settings, _clientWrapper);
				}
			}
		}

		/// <summary>
		/// Событие клика по кнопке фильтра.
		/// </summary>
		/// <param name="sender">Объект управления, создавший событие</param>
		/// <param name="e">Аргументы события</param>
		private void FilterDocumentTypesButtonClick(object sender, EventArgs e)
		{
			using (var form = new DownloadDocumentFilterForm(_settings))
			{
				if (form.ShowDialog() == DialogResult.OK)
				{
					Helper.SaveSettings(_settings, _clientWrapper);
				}
			}
		}

		/// <summary>
		/// Подключить сведения к объекту представления.
		/// </summary>
		private void LoadSettings()
		{
			// Основные
			enableProcess.Checked = _settings.EnableProcess;
			// Загрузка
			enableInDocuments.Checked = _settings.ProcessInDocuments;
			// A null folder shows as an empty box, and GetSettings then writes back an empty
			// string rather than null.
			SelectedInDocumentFolder.Text = _settings.InDocumentFolder;
			// A null mask is passed to Helper.LoadFileNameMask as an empty string.
			inDocsArchiveMaskTextBox.Text = Helper.LoadFileNameMask(_settings.InDocumentFileNameMask ?? string.Empty);
			SelectedInTicketFolder.Text = _settings.InTicketsFolder;
			inTicketsArchiveMaskTextBox.Text = Helper.LoadFileNameMask(_settings.InTicketsFileNameMask ?? string.Empty);
			enableInTickets.Checked = _settings.ProcessInTickets;
			// Выгрузка
			enableOutTickets.Checked = _settings.ProcessOutTickets;
			SelectedOutTicketFolder.Text = _settings.OutTicketsFolder;
			outTicketsArchiveMaskTextBox.Text = Helper.LoadFileNameMask(_settings.OutTicketsFileNameMask ?? string.Empty);

			// Set directly because CheckedChanged runs only when the value changes. With
			// EnableProcess false the checkbox stays unchecked, its handler never runs, and the
			// group boxes would otherwise keep their state.
			incomingGroupBox.Enabled = _settings.EnableProcess;
			OutcomingGroupBox.Enabled = _settings.EnableProcess;
		}

		/// <summary>
		/// Событие клика по кнопке открытия входящих документов.
		/// </summary>
		/// <param name="sender">Объект управления, создавший событие</param>
		/// <param name="e">Аргументы события</param>
		private void SelectIncomingDocumentFolderClick(object sender, EventArgs e)
		{
			using (var fs = new FolderBrowserDialog())
			{
				// Cancelling the dialog leaves both the setting and the box unchanged.
				if (fs.ShowDialog() != DialogResult.OK)
				{ return; }
				// Written to the settings at once, so a filter save that follows keeps the new
				// folder.
				_settings.InDocumentFolder = fs.SelectedPath;
				SelectedInDocumentFolder.Text = _settings.InDocumentFolder;
			}
		}

		/// <summary>
		/// Событие клика по кнопке открытия папки с квитанциями.
		/// </summary>
		/// <param name="sender">Объект управления, создавший событие</param>
		/// <param name="e">Аргументы события</param>
		private void SelectIncomingFolderClick(object sender, EventArgs e)
		{
			using (var fs = new FolderBrowserDialog())
			{
				if (fs.ShowDialog() != DialogResult.OK)
				{ return; }
				_settings.InTicketsFolder = fs.SelectedPath;
				SelectedInTicketFolder.Text = _settings.InTicketsFolder;
			}
		}

		/// <summary>
		/// Событие клика по кнопке выбора папки с исходящими документами.
		/// </summary>
		/// <param name="sender">Объект управления, создавший событие</param>
		/// <param name="e">Аргументы события</param>
		private void SelectOutcomingFolderClick(object sender, EventArgs e)
		{
			using (var fs = new FolderBrowserDialog())
			{
				if (fs.ShowDialog() != DialogResult.OK)
				{ return; }
				_settings.OutTicketsFolder = fs.SelectedPath;
				SelectedOutTicketFolder.Text = _settings.OutTicketsFolder;
			}
		}

		/// <summary>
		/// Событие ввода мыши на поле ввода маски файла вложения.
		/// Устанавливает всплывающую подсказку при наведении мыши на поле ввода.
		/// </summary>
		/// <param name="sender">Объект управления, создавший событие</param>
		/// <param name="e">Аргументы события</param>
		private void TextBoxSaveFileMaskMouseEnter(object sender, EventArgs e)
		{
			var sb = new StringBuilder();
			// The placeholders are listed only in these hints; the labels show just the "{id} +"
			// prefix. If a placeholder index changes meaning, this text has to change with it.
			sb.AppendLine("Id документа + ");
			sb.AppendLine("{0} - Дата создания документа в системе");
			sb.AppendLine("{1} - Номер документа");
			sb.AppendLine("{2} - Наименование отправителя/получателя документа.");
			sb.AppendLine("{3} - Дата документа в формате дд.мм.гггг");
			sb.AppendLine("{4} - Месяц создания документа");
			sb.AppendLine("{5} - ИНН отправителя документа");
			sb.AppendLine("{6} - ИНН получателя документа");
			sb.AppendLine("{7} - Тип документа");
			sb.AppendLine("{8} - Код типа документа");
			// Show displays the hint at once. The ticket mask boxes instead use SetToolTip, which
			// shows after the usual hover delay.
			toolTipFileMask.Show(sb.ToString(), inDocsArchiveMaskTextBox);
		}

		/// <summary>
		/// Событие ухода мыши с поля ввода маски файла вложения.
		/// При уходе с поля ввода убирает всплывающую подсказку.
		/// </summary>
		/// <param name="sender">Объект управления, создавший событие</param>
		/// <param name="e">Аргументы события</param>
		private void TextBoxSaveFileMaskMouseLeave(object sender, EventArgs e)
		{
			// Each mask box has its own ToolTip component, so RemoveAll clears only this box's
			// hint. The hint is rebuilt on the next mouse enter.
			toolTipFileMask.RemoveAll();
		}

		/// <summary>
		/// Событие ввода мыши на поле ввода маски квитации на входящий документ.
		/// Устанавливает всплывающую подсказку при наведении мыши на поле ввода.
		/// </summary>
		/// <param name="sender">Объект управления, создавший событие</param>
		/// <param name="e">Аргументы события</param>
		private void TextBoxSaveTicketIncomingDocumentMaskMouseEnter(object sender, EventArgs e)
		{
			var sb = new StringBuilder();
			sb.AppendLine("Id квитанции + ");
			sb.AppendLine("{0} - Дата создания");
			sb.AppendLine("{1} - Идентификатор документа");
			sb.AppendLine("{2} - Направление квитанции");
			sb.AppendLine("{3} - Тип транспортного документа");
			sb.AppendLine("{4} - Расширенный тип документа");
			toolTipTicketMask.SetToolTip(inTicketsArchiveMaskTextBox, sb.ToString());
		}

		/// <summary>
		/// Событие ухода мыши с поля ввода маски квитации на входящий документ.
		/// При уходе с поля ввода убирает всплывающую подсказку.
		/// </summary>
		/// <param name="sender">Объект управления, создавший событие</param>
		/// <param name="e">Аргументы события</param>
		private void TextBoxSaveTicketIncomingDocumentMaskMouseLeave(object sender, EventArgs e)
		{
			toolTipTicketMask.RemoveAll();
		}

		/// <summary>
		/// Событие ввода мыши на поле ввода маски квитации на исходящий документ.
		/// Устанавливает всплывающую подсказку при наведении мыши на поле ввода.
		/// </summary>
		/// <param name="sender">Объект управления, создавший событие</param>
		/// <param name="e">Аргументы события</param>
		private void TextBoxSaveTicketOutcomingDocumentMaskMouseEnter(object sender, EventArgs e)
		{
			// Same text as the incoming ticket hint, kept in a separate ToolTip so leaving one box
			// does not clear the other.
			var sb = new StringBuilder();
			sb.AppendLine("Id квитанции + ");
			sb.AppendLine("{0} - Дата создания");
			sb.AppendLine("{1} - Идентификатор документа");
			sb.AppendLine("{2} - Направление квитанции");
			sb.AppendLine("{3} - Тип транспортного документа");
			sb.AppendLine("{4} - Расширенный тип документа");
			toolTipOutcomingDocumentTicketMask.SetToolTip(outTicketsArchiveMaskTextBox, sb.ToString());
		}

		/// <summary>
		/// Событие ухода мыши с поля ввода маски квитации на исходящий документ.
		/// При уходе с поля ввода убирает всплывающую подсказку.
		/// </summary>
		/// <param name="sender">Объект управления, создавший событие</param>
		/// <param name="e">Аргументы события</param>
		private void TextBoxSaveTicketOutcomingDocumentMaskMouseLeave(object sender, EventArgs e)
		{
			toolTipOutcomingDocumentTicketMask.RemoveAll();
		}

	}
}
