/*
 * Hosts the account list and connection summary for the courier exchange settings. The constructor
 * loads the settings, migrates them, then fills the grid and the two read-only text boxes. Button
 * and grid handlers open modal dialogs, change the shared _courierSettings, save it, and call
 * FillUi again so the grid matches the stored accounts. The account settings dialog hides the
 * parent window, and its Closed handler shows the parent again and refreshes. The grid's button
 * columns identify an account by its login and IdEdo cell values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Connector.Common;
using Connector.Common.Settings;
using CourierPlatform.Core.Interfaces;
using CourierPlatform.Properties;
using CourierPlatform.Resources;
using CourierPlatform.Settings;
using CourierPlatform.Settings.Migration;
using Syletro.Eds.Api;
using Ninject;
using NLog;

namespace CourierPlatform.UI {
    public sealed class MainControl : UserControl {
        private readonly IAccountCreator _accountCreator;

        private readonly IDownloadDocumentFactory _downloadDocumentFactory;

        /// <summary>
        /// Resolved from the static Ninject kernel, not passed into the constructor like the other
        /// services.
        /// </summary>
        private readonly ILicensesWorker _licenseWorker;

        /// <summary>
        /// Shared settings object: every handler changes it in place, then calls Save to persist
        /// the change.
        /// </summary>
        private readonly ICourierSettings _courierSettings;

        private readonly IClientWrapperFactory _clientWrapperFactory;

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.GroupBox groupBoxConnection;
        private System.Windows.Forms.GroupBox groupBoxAccounts;
        private System.Windows.Forms.Label labelApiServer;
        private System.Windows.Forms.Label labelExchangePeriod;
        private System.Windows.Forms.TextBox textBoxApiServer;
        private System.Windows.Forms.TextBox textBoxExchangePeriod;
        private System.Windows.Forms.Button buttonAddAccount;
        private System.Windows.Forms.Button buttonAddNewLicenseFile;
        private System.Windows.Forms.Button buttonConnectionSetting;
        private System.Windows.Forms.DataGridView dataGridAccounts;
        private System.Windows.Forms.DataGridViewCheckBoxColumn columnActivity;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnUser;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnInn;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnKpp;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnIdEdo;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnStartDate;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnStopDate;
        /// <summary>
        /// These two image columns act as per-row buttons. DataGridCellContentClick tells them
        /// apart by column Index.
        /// </summary>
        private System.Windows.Forms.DataGridViewImageColumn columnSetting;
        private System.Windows.Forms.DataGridViewImageColumn columnDelete;

        public MainControl(ICourierSettings courierSettings, IAccountCreator accountCreator, IDownloadDocumentFactory factoryDownloadDocument, IClientWrapperFactory clientWrapperFactory){
			// Logs the local time when this account list is opened.
			string dateTime = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss");
			Logger.Write("Дата и время открытия списка пользователей СФЕРА Курьер: " + dateTime + ".");

			Text = "СФЕРА Курьер";
			this.InitializeComponent();

			_licenseWorker = CourierPlatform.Kernel.Get<ILicensesWorker>();
			_courierSettings = courierSettings;
			_accountCreator = accountCreator;
			_downloadDocumentFactory = factoryDownloadDocument;
			_clientWrapperFactory = clientWrapperFactory;
			// Settings must be loaded before migration runs on them, and both must finish before
			// FillUi reads ApiUrl, ExchangePeriod and Accounts.
			_courierSettings.Load();
			var migrationWorker = new MigrationWorker(_courierSettings);
			// A failed migration is only reported to the log and a message box. The control still
			// opens with whatever settings are loaded.
			if (!migrationWorker.StartMigration())
			{
				Logger.Write("Не удалось полностью произвести миграцию настроек СФЕРА Курьер до актуальной версии настроек. Часть настроек предыдущей версии могла быть утрачена.");
				MessageBox.Show("Не удалось полностью произвести миграцию настроек СФЕРА Курьер до актуальной версии настроек. Часть настроек предыдущей версии могла быть утрачена.");
			}

			FillUi();
		}

        private void AddAccountClick(object sender, EventArgs e)
		{
			var account = new AddOrEditAccountForm(_accountCreator);
			// Cancelling the dialog returns without saving or refreshing. On OK the new account is
			// appended and saved, and then FillUi rebuilds the grid.
			using (account)
			{
				account.ShowDialog();
				if (account.DialogResult != DialogResult.OK)
				{
					return;
				}

				//Add
				_courierSettings.Accounts.Add(account.AccountConfigurations);
				_courierSettings.Save();
			}

			FillUi();
		}

        private void AddNewLicenseFileButtonClick(object sender, EventArgs e)
		{
			// Each result is a tuple: Item2 marks the license as added and Item3 holds the license
			// object. Entries with Item2 false, and license types other than the two matched
			// below, produce no message.
			foreach (var info in ComplexChallenge.AddLicenses(ExchangePlatform.Courier))
			{
				var message = "Добавлена лицензия на учётную запись: ";
				if (info.Item2)
				{
					switch (info.Item3)
					{
						case ILicenseCourierAccount _:
							message += "Платформа обмена = ELROTOR Courier; ";
							if (info.Item3 is ILicenseCourierAccount courierAccount)
							{
								message += "ИНН = " + courierAccount.INN + " ";
								message += "КПП = " + courierAccount.KPP + "; ";
								// Only the first work range is shown, so WorkRange must contain at
								// least one entry.
								message += "Диапазон работы = " + courierAccount.WorkRange[0].Item1.ToShortDateString() + " - " + courierAccount.WorkRange[0].Item2.ToShortDateString();
							}
							MessageBox.Show(message);
							break;
						case ILicenseEDIAccount _:
							message += "Платформа обмена = EDI; ";
							if (info.Item3 is ILicenseEDIAccount ediAccount)
							{
								message += "Login = " + ediAccount.Login + "; ";
								message += "Диапазон работы = " + ediAccount.WorkRange[0].Item1.ToShortDateString() + " - " + ediAccount.WorkRange[0].Item2.ToShortDateString();
							}
							MessageBox.Show(message, "Информационное окно");
							break;
					}
				}
			}
		}

        private void ConnectionSettingButtonClick(object sender, EventArgs e)
		{
			//открыть настройки
			using (ConnectionSettingsForm connectionSettingsForm = new ConnectionSettingsForm(_courierSettings))
			{
				connectionSettingsForm.ShowDialog();
				if (connectionSettingsForm.DialogResult != DialogResult.OK)
				{
					return;
				}
				// Maps known API addresses to display names for the read-only server box. An
				// address not listed leaves the previous text unchanged.
				switch (_courierSettings.ApiUrl)
				{
					case "https://courier-api.provider.example/":
						{
							textBoxApiServer.Text = "Промышленный стенд";
							break;
						}
					case "https://courier-api-vc.provider.example/":
						{
							textBoxApiServer.Text = "Промышленный стенд(vc)";
							break;
						}
					case "https://courier-demo.provider.example/api/":
						{
							textBoxApiServer.Text = "Демонстрационный стенд";
							break;
						}
					case "https://courier-test-api.provider.example/":
						{
							textBoxApiServer.Text = "Тестовый стенд";
							break;
						}
					case "https://courier-api-ntest.provider.example/":
						{
							textBoxApiServer.Text = "Нагрузочное тестирование";
							break;
						}
				}
				// The stored ExchangePeriod is converted by ConnectionSettingsForm before display,
				// matching the "(min)" label.
				textBoxExchangePeriod.Text = ConnectionSettingsForm.ConvertExchangePeriodToRange(_courierSettings.ExchangePeriod).ToString();
				_courierSettings.Save();
			}
		}

        private void DataGridCellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			// Row index -1 is the header row. Because && binds tighter than ||, this returns for
			// header clicks and for any column other than the settings or delete image columns.
			if (e.RowIndex < 0 || e.ColumnIndex != columnSetting.Index && e.ColumnIndex != columnDelete.Index)
			{
				return;
			}
			//Настроить
			var key = dataGridAccounts.Rows[e.RowIndex].Cells[columnUser.Name].Value.ToString();
			// The IdEdo cell is filled only for accounts with an INN, so it can be null here. The
			// account lookups compare it with == against Account.IdEdo.
			var idEdo = dataGridAccounts.Rows[e.RowIndex].Cells[columnIdEdo.Name].Value?.ToString();
			if (e.ColumnIndex == columnSetting.Index)
			{
				ShowSettingDialog(key, idEdo);
			}
			else
			{
				//удаление строки данных у пользователя
				if (e.ColumnIndex != columnDelete.Index)
					return;
				const MessageBoxButtons mb = MessageBoxButtons.YesNo;
				//если пользователь нажал «Да»
				if (MessageBox.Show("Вы уверены, что хотите удалить аккаунт?", "Подтверждение", mb, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
				{
					DeleteUserSetting(key, idEdo);
				}
			}
		}

        private void DeleteUserSetting(string userLogin, string code)
		{
			// Finds the account by the same login and IdEdo pair shown in the grid, removes it,
			// refreshes the grid, then saves.
			var account = _courierSettings.Accounts.Find(u => u.Login == userLogin && u.IdEdo == code);
			_courierSettings.Accounts.Remove(account);
			FillUi();
			_courierSettings.Save();
		}

        /// <summary>
        /// Runs when the account settings dialog closes: it re-shows the window hidden in
        /// ShowSettingDialog and rebuilds the grid from the settings.
        /// </summary>
        private void DlgClosed(object sender, EventArgs e)
		{
			Parent.Show();
			FillUi();
		}

        private void DlgSaveSettingsEvent()
		{
			_courierSettings.Save();
		}

        /// <summary>
        /// Reopens the account dialog with a reason text. On OK only the password is copied back
        /// into the existing account object before saving.
        /// </summary>
        private void EditAccount(Account accountCfg, string reasonForEdit)
		{

			using (AddOrEditAccountForm account = new AddOrEditAccountForm(_accountCreator, accountCfg, reasonForEdit))
			{
				account.ShowDialog();
				if (account.DialogResult != DialogResult.OK)
				{
					return;
				}
				accountCfg.Password = account.AccountConfigurations.Password;
				_courierSettings.Save();
			}
		}

        private void FillDataGrid()
		{
			// Rebuilds the grid from scratch, one row per stored account, so row order follows the
			// Accounts list order.
			dataGridAccounts.Rows.Clear();
			foreach (var userCfg in _courierSettings.Accounts)
			{
				var addedIndex = dataGridAccounts.Rows.Add();
				DataGridViewRow userRow = dataGridAccounts.Rows[addedIndex];
				userRow.Cells[columnUser.Name].Value = userCfg.Login;
				var inn = userCfg.Inn;
				// Without an INN, no license lookup is made and the IdEdo cell stays empty.
				if (string.IsNullOrEmpty(inn))
				{
					userRow.Cells[columnInn.Name].Value = "Не определён";
					userRow.Cells[columnKpp.Name].Value = "Не определён";
					userRow.Cells[columnStartDate.Name].Value = "Не определено";
					userRow.Cells[columnStopDate.Name].Value = "Не определено";
				}
				else
				{
					userRow.Cells[columnInn.Name].Value = inn;
					userRow.Cells[columnIdEdo.Name].Value = userCfg.IdEdo;
					var kpp = userCfg.Kpp;
					userRow.Cells[columnKpp.Name].Value = string.IsNullOrEmpty(kpp) ? "Не определён" : kpp;
					// License dates come from the first work range of the matching license. A null
					// result shows an invalid-license marker in both date cells.
					var courierAccount = _licenseWorker.GetCourierAccount(userCfg.Inn, userCfg.Kpp);
					if (courierAccount != null)
					{
						userRow.Cells[columnStartDate.Name].Value = courierAccount.WorkRange[0].Item1.ToString("dd.MM.yyyy");
						userRow.Cells[columnStopDate.Name].Value = courierAccount.WorkRange[0].Item2.ToString("dd.MM.yyyy");
					}
					else
					{
						userRow.Cells[columnStartDate.Name].Value = "Лицензия не валидна";
						userRow.Cells[columnStopDate.Name].Value = "Лицензия не валидна";
					}
				}
				//Значки «Настроить» и «Удалить»
				userRow.Cells[columnSetting.Name].ToolTipText = "Настроить";
				userRow.Cells[columnDelete.Name].ToolTipText = "Удалить";
				// The 5-pixel padding on each side shrinks the icons inside the 40-pixel image
				// columns.
				userRow.Cells[columnSetting.Name].Style.Padding = new Padding(5, 5, 5, 5);
				userRow.Cells[columnDelete.Name].Style.Padding = new Padding(5, 5, 5, 5);
			}
		}

        private void FillUi()
		{
			FillDataGrid();
			// Same address-to-name mapping as after the connection dialog, plus one extra demo
			// address.
			switch (_courierSettings.ApiUrl)
			{
				case "https://courier-api.provider.example/":
					{
						textBoxApiServer.Text = "Промышленный стенд";
						break;
					}
				case "https://courier-api-vc.provider.example/":
					{
						textBoxApiServer.Text = "Промышленный стенд(vc)";
						break;
					}
				case "https://courier-demo.provider.example/api/":
					{
						textBoxApiServer.Text = "Демонстрационный стенд";
						break;
					}
				case "https://courier-demo-api.provider.example/":
					{
						textBoxApiServer.Text = "Демонстрационный стенд *";
						break;
					}
				case "https://courier-test-api.provider.example/":
					{
						textBoxApiServer.Text = "Тестовый стенд";
						break;
					}
				case "https://courier-api-ntest.provider.example/":
					{
						textBoxApiServer.Text = "Нагрузочное тестирование";
						break;
					}
			}
			textBoxExchangePeriod.Text = ConnectionSettingsForm.ConvertExchangePeriodToRange(_courierSettings.ExchangePeriod).ToString();
		}

		/// <summary>
		/// Просмотр диалога с настройками пользователя
		/// </summary>
		private void ShowSettingDialog(string userLogin, string idEdo)
		{
			// The wait cursor covers client wrapper creation, which may contact the server. It is
			// reset to the default just before the dialog opens.
			Cursor.Current = Cursors.WaitCursor;
			var account = _courierSettings.Accounts.Find(u => u.Login == userLogin && u.IdEdo == idEdo);
			if (account == null)
			{
				Logger.Write("Невозможно отобразить окно настроек пользователя, пользователь не определен.");
				MessageBox.Show("Невозможно отобразить окно настроек пользователя, пользователь не определен.");
				return;
			}

			try
			{
				// GetClientWrapper runs before the dialog is shown, so a ClientException from it
				// skips Parent.Hide and leaves the parent visible.
				using (EditAccountSettingsForm editAccountSettings = new EditAccountSettingsForm(account, _courierSettings, _accountCreator, _clientWrapperFactory.GetClientWrapper(account), _downloadDocumentFactory))
				{
					// Saving inside the dialog persists the shared settings through this control.
					// Closing the dialog re-shows the parent and refreshes the grid.
					editAccountSettings.SaveSettingsEvent += DlgSaveSettingsEvent;
					editAccountSettings.Closed += DlgClosed;
					Cursor.Current = Cursors.Default;
					Parent.Hide();
					
					editAccountSettings.ShowDialog();
				}
			}
#pragma warning disable CS0168, CS0618
			catch (ClientException clientException) when (
				clientException.ErrorNumber == "ER-15001" &&
				clientException.HttpStatusCode == 401)
			{
				// Error ER-15001 with HTTP 401 means the credentials were rejected, so the user is
				// sent back to edit the login data with this explanation. Other ClientException
				// combinations not matched by these filters fall to the general handler.
				EditAccount(account, "Логин и пароль заданы неверно, или пользователь зарегистрирован в более чем одной организации (филиальная структура), и требуется указание ИдЭдо компании.");
			}
			catch (ClientException clientException) when (
				clientException.ErrorNumber == "ER-15001" &&
				clientException.HttpStatusCode == 404)
			{
				Logger.Write("Ошибка 404 (запрашиваемый ресурс не найден) при попытке отобразить окно настроек пользователя СФЕРА Курьер.");
				MessageBox.Show("Невозможно отобразить окно настроек пользователя, запрашиваемый ресурс не найден.");
			}
			catch (ClientException clientException) when (
				clientException.ErrorNumber == "ER-15000" &&
				clientException.HttpStatusCode == 503)
			{
				Logger.Write("Ошибка 503 (сервис временно недоступен) при попытке отобразить окно настроек пользователя СФЕРА Курьер.");
				MessageBox.Show("Невозможно отобразить окно настроек пользователя, сервис СФЕРА Курьер временно недоступен.");
			}
			catch (Exception ex)
			{
				// Any other exception, including ClientExceptions not matched above, is logged and
				// shown using only its message.
				Logger.Write(ex.Message);
				MessageBox.Show(ex.Message);
			}
#pragma warning restore CS0168, CS0618
		}
        /// <summary>
        /// Disposes the designer container when one exists, then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

        /// <summary>
        /// Builds the layout and wires the click handlers. The AddRange order sets column indexes:
        /// the settings column is index 7 and delete is index 8, and the activity column is hidden.
        /// Layout is suspended while controls are added and resumed at the end, so it is calculated
        /// once.
        /// </summary>
        private void InitializeComponent()
		{
			this.textBoxApiServer = new System.Windows.Forms.TextBox();
			this.buttonConnectionSetting = new System.Windows.Forms.Button();
			this.labelApiServer = new System.Windows.Forms.Label();
			this.groupBoxConnection = new System.Windows.Forms.GroupBox();
			this.textBoxExchangePeriod = new System.Windows.Forms.TextBox();
			this.labelExchangePeriod = new System.Windows.Forms.Label();
			this.buttonAddAccount = new System.Windows.Forms.Button();
			this.buttonAddNewLicenseFile = new System.Windows.Forms.Button();
			this.dataGridAccounts = new System.Windows.Forms.DataGridView();
			this.groupBoxAccounts = new System.Windows.Forms.GroupBox();
			this.columnActivity = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.columnUser = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.columnInn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.columnKpp = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.columnIdEdo = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.columnStartDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.columnStopDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.columnSetting = new System.Windows.Forms.DataGridViewImageColumn();
			this.columnDelete = new System.Windows.Forms.DataGridViewImageColumn();
			this.groupBoxConnection.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridAccounts)).BeginInit();
			this.groupBoxAccounts.SuspendLayout();
			this.SuspendLayout();
			// 
			// textBoxApiServer
			// 
			this.textBoxApiServer.Location = new System.Drawing.Point(233, 30);
			this.textBoxApiServer.Name = "textBoxApiServer";
			this.textBoxApiServer.ReadOnly = true;
			this.textBoxApiServer.Size = new System.Drawing.Size(241, 21);
			this.textBoxApiServer.TabIndex = 1;
			// 
			// buttonConnectionSetting
			// 
			this.buttonConnectionSetting.Location = new System.Drawing.Point(606, 61);
			this.buttonConnectionSetting.Name = "buttonConnectionSetting";
			this.buttonConnectionSetting.Size = new System.Drawing.Size(218, 23);
			this.buttonConnectionSetting.TabIndex = 6;
			this.buttonConnectionSetting.Text = "Настроить";
			this.buttonConnectionSetting.UseVisualStyleBackColor = true;
			this.buttonConnectionSetting.Click += new System.EventHandler(this.ConnectionSettingButtonClick);
			// 
			// labelApiServer
			// 
			this.labelApiServer.AutoSize = true;
			this.labelApiServer.Location = new System.Drawing.Point(7, 33);
			this.labelApiServer.Name = "labelApiServer";
			this.labelApiServer.Size = new System.Drawing.Size(142, 13);
			this.labelApiServer.TabIndex = 0;
			this.labelApiServer.Text = "Сервер СФЕРА Курьер";
			// 
			// groupBoxConnection
			// 
			this.groupBoxConnection.Controls.Add(this.textBoxExchangePeriod);
			this.groupBoxConnection.Controls.Add(this.labelExchangePeriod);
			this.groupBoxConnection.Controls.Add(this.textBoxApiServer);
			this.groupBoxConnection.Controls.Add(this.buttonConnectionSetting);
			this.groupBoxConnection.Controls.Add(this.labelApiServer);
			this.groupBoxConnection.Location = new System.Drawing.Point(10, 247);
			this.groupBoxConnection.Name = "groupBoxConnection";
			this.groupBoxConnection.Size = new System.Drawing.Size(830, 99);
			this.groupBoxConnection.TabIndex = 6;
			this.groupBoxConnection.TabStop = false;
			this.groupBoxConnection.Text = "Настройки соединения";
			// 
			// textBoxExchangePeriod
			// 
			this.textBoxExchangePeriod.Location = new System.Drawing.Point(233, 63);
			this.textBoxExchangePeriod.Name = "textBoxExchangePeriod";
			this.textBoxExchangePeriod.ReadOnly = true;
			this.textBoxExchangePeriod.Size = new System.Drawing.Size(241, 21);
			this.textBoxExchangePeriod.TabIndex = 8;
			// 
			// labelExchangePeriod
			// 
			this.labelExchangePeriod.AutoSize = true;
			this.labelExchangePeriod.Location = new System.Drawing.Point(7, 66);
			this.labelExchangePeriod.Name = "labelExchangePeriod";
			this.labelExchangePeriod.Size = new System.Drawing.Size(97, 13);
			this.labelExchangePeriod.TabIndex = 7;
			this.labelExchangePeriod.Text = "Интервал обмена (мин)";
			// 
			// buttonAddAccount
			// 
			this.buttonAddAccount.Location = new System.Drawing.Point(233, 201);
			this.buttonAddAccount.Name = "buttonAddAccount";
			this.buttonAddAccount.Size = new System.Drawing.Size(199, 23);
			this.buttonAddAccount.TabIndex = 2;
			this.buttonAddAccount.Text = "Добавить учётную запись";
			this.buttonAddAccount.UseVisualStyleBackColor = true;
			this.buttonAddAccount.Click += new System.EventHandler(this.AddAccountClick);
			// 
			// buttonAddNewLicenseFile
			// 
			this.buttonAddNewLicenseFile.Location = new System.Drawing.Point(7, 201);
			this.buttonAddNewLicenseFile.Name = "buttonAddNewLicenseFile";
			this.buttonAddNewLicenseFile.Size = new System.Drawing.Size(219, 23);
			this.buttonAddNewLicenseFile.TabIndex = 1;
			this.buttonAddNewLicenseFile.Text = "Добавить лицензионный файл";
			this.buttonAddNewLicenseFile.UseVisualStyleBackColor = true;
			this.buttonAddNewLicenseFile.Click += new System.EventHandler(this.AddNewLicenseFileButtonClick);
			// 
			// dataGridAccounts
			// 
			this.dataGridAccounts.AllowUserToAddRows = false;
			this.dataGridAccounts.AllowUserToDeleteRows = false;
			this.dataGridAccounts.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.dataGridAccounts.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
			this.dataGridAccounts.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridAccounts.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.columnActivity,
            this.columnUser,
            this.columnInn,
            this.columnKpp,
            this.columnIdEdo,
            this.columnStartDate,
            this.columnStopDate,
            this.columnSetting,
            this.columnDelete});
			this.dataGridAccounts.Location = new System.Drawing.Point(7, 19);
			this.dataGridAccounts.Name = "dataGridAccounts";
			this.dataGridAccounts.RowHeadersVisible = false;
			this.dataGridAccounts.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.dataGridAccounts.Size = new System.Drawing.Size(816, 176);
			this.dataGridAccounts.TabIndex = 0;
			this.dataGridAccounts.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridCellContentClick);
			// 
			// groupBoxAccounts
			// 
			this.groupBoxAccounts.Controls.Add(this.buttonAddAccount);
			this.groupBoxAccounts.Controls.Add(this.buttonAddNewLicenseFile);
			this.groupBoxAccounts.Controls.Add(this.dataGridAccounts);
			this.groupBoxAccounts.Location = new System.Drawing.Point(10, 9);
			this.groupBoxAccounts.Name = "groupBoxAccounts";
			this.groupBoxAccounts.Size = new System.Drawing.Size(830, 232);
			this.groupBoxAccounts.TabIndex = 5;
			this.groupBoxAccounts.TabStop = false;
			this.groupBoxAccounts.Text = "Пользователи СФЕРА Курьер";
			// 
			// columnActivity
			// 
			this.columnActivity.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.columnActivity.Frozen = true;
			this.columnActivity.HeaderText = "Активировать";
			this.columnActivity.Name = "columnActivity";
			this.columnActivity.ReadOnly = true;
			this.columnActivity.Visible = false;
			this.columnActivity.Width = 109;
			// 
			// columnUser
			// 
			this.columnUser.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.columnUser.Frozen = true;
			this.columnUser.HeaderText = "Логин учётной записи";
			this.columnUser.Name = "columnUser";
			this.columnUser.ReadOnly = true;
			this.columnUser.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.columnUser.Width = 108;
			// 
			// columnInn
			// 
			this.columnInn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.columnInn.HeaderText = "ИНН";
			this.columnInn.Name = "columnInn";
			this.columnInn.ReadOnly = true;
			this.columnInn.Width = 108;
			// 
			// columnKpp
			// 
			this.columnKpp.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.columnKpp.HeaderText = "КПП";
			this.columnKpp.Name = "columnKpp";
			this.columnKpp.ReadOnly = true;
			this.columnKpp.Width = 108;
			// 
			// columnIdEdo
			// 
			this.columnIdEdo.HeaderText = "ИдЭдо компании";
			this.columnIdEdo.Name = "columnIdEdo";
			// 
			// columnStartDate
			// 
			this.columnStartDate.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.columnStartDate.HeaderText = "Начало действия лицензии";
			this.columnStartDate.Name = "columnStartDate";
			this.columnStartDate.ReadOnly = true;
			this.columnStartDate.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.columnStartDate.Width = 111;
			// 
			// columnStopDate
			// 
			this.columnStopDate.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.columnStopDate.HeaderText = "Окончание действия лицензии";
			this.columnStopDate.Name = "columnStopDate";
			this.columnStopDate.ReadOnly = true;
			this.columnStopDate.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.columnStopDate.Width = 112;
			// 
			// columnSetting
			// 
			this.columnSetting.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.columnSetting.Description = "Редактировать";
			this.columnSetting.HeaderText = "";
			this.columnSetting.Image = global::CourierPlatform.Properties.Resources.edit_icon;
			this.columnSetting.MinimumWidth = 40;
			this.columnSetting.Name = "columnSetting";
			this.columnSetting.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.columnSetting.Width = 40;
			// 
			// columnDelete
			// 
			this.columnDelete.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.columnDelete.Description = "Удалить";
			this.columnDelete.HeaderText = "";
			this.columnDelete.Image = global::CourierPlatform.Properties.Resources.delete_icon;
			this.columnDelete.MinimumWidth = 40;
			this.columnDelete.Name = "columnDelete";
			this.columnDelete.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.columnDelete.Width = 40;
			// 
			// MainControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBoxConnection);
			this.Controls.Add(this.groupBoxAccounts);
			this.Font = new System.Drawing.Font("Verdana", 8.25F);
			this.Name = "MainControl";
			this.Size = new System.Drawing.Size(850, 358);
			this.groupBoxConnection.ResumeLayout(false);
			this.groupBoxConnection.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridAccounts)).EndInit();
			this.groupBoxAccounts.ResumeLayout(false);
			this.ResumeLayout(false);

		}
    }
}
