using System;
using System.Windows.Forms;
using Connector.Common.Settings;
using CourierPlatform.Core.Interfaces;
using Syletro.Eds.Api;

namespace CourierPlatform.UI
{
	public sealed partial class AddOrEditAccountForm : Form
	{
		private readonly IAccountCreator _accountCreator;
		private readonly bool _isUpdate;

		private TabControl tabControl;
		private TabPage tabPageLogin;
		private TabPage tabPageApiKey;
		private TextBox textBoxCode;
		private Label labelCode;
		private CheckBox checkBoxShowPassword;
		private TextBox textBoxPassword;
		private Label labelPassword;
		private TextBox textBoxLogin;
		private Label labelLogin;
		private TextBox textBoxApiKey;
		private Label labelApiKey;
		private Label labelResult;
		private TextBox textBoxResult;
		private Button buttonAddOrEditAccount;
		private Button buttonCancel;

		/// <summary>
		/// Параметры учётной записи СФЕРА Курьер.
		/// </summary>
		public Account AccountConfigurations { get; private set; }
		
		/// <summary>
		/// Форма для входа на информационную панель СФЕРА Курьер.
		/// </summary>
		/// <param name="accountCreator">Интерфейс создания учётной записи с проверками.</param>
		/// <param name="account">Учётная запись, которая редактируется. <see langword="null"/> (по умолчанию), если добавляется новая учетная запись.</param>
		/// <param name="reasonForEdit">Причина, по которой редактируется учетная запись. Только в случае, если редактируемый аккаунт требует аутентификации по коду и был заблокирован.</param>
		public AddOrEditAccountForm(IAccountCreator accountCreator, Account account = null, string reasonForEdit = null)
		{
			_accountCreator = accountCreator;
			InitializeComponent();

			if (account != null)
			{
				Text = "Изменение параметров учётной записи";
				buttonAddOrEditAccount.Text = "Изменить";

				textBoxLogin.Text = account.Login;
				// запрещаем редактировать логин
				textBoxLogin.ReadOnly = true;

				// A null reason leaves the result box empty.
				textBoxResult.Text = reasonForEdit;
				
				// удаляем неиспользуемую вкладку с Api-Key
				tabControl.TabPages.Remove(tabPageApiKey);
				
				_isUpdate = true;
			}
			else
			{
				Text = "Добавление учётной записи";
				buttonAddOrEditAccount.Text = "Добавить";
			}
		}
		
		private void AddOrEditAccountClick(object sender, EventArgs e)
		{
			// The dialog closes with OK only after the account was created; on failure it stays
			// open and shows the message, so the user can correct input and retry.
			if (Authentication(out var message))
			{
				DialogResult = DialogResult.OK;
			}
			else
			{
				textBoxResult.Text = message;
			}
		}

		/// <summary>
		/// Параметры авторизации.
		/// </summary>
		/// <param name="message">Сообщение для пользователя.</param>
		/// <returns>Успешна или нет авторизация.</returns>
		private bool Authentication(out string message)
		{
			// Stays false on every path that sets only a message, so the caller keeps
			// AccountConfigurations unchanged.
			var success = false;
			try
			{
				var login = textBoxLogin.Text.Trim();
				var password = textBoxPassword.Text.Trim();
				var code = textBoxCode.Text.Trim();

				// The login, password and code are read before the tab check but are used only on
				// the login tab.
				if (tabControl.SelectedTab == tabPageApiKey)
				{
					var apiKey = textBoxApiKey.Text.Trim();
					if (string.IsNullOrEmpty(apiKey))
					{
						message = "Не введён Api-Key.";
					}
					else
					{
						// The API-key path sends empty login, password and code and always passes
						// false for the update flag, because the API-key tab exists only when
						// adding an account.
						if (_accountCreator.TryCreateOrUpdate(string.Empty, string.Empty, string.Empty, false, apiKey, out message, out var newAccount))
						{
							AccountConfigurations = newAccount;
							success = true;
						}
					}
				}
				else if (string.IsNullOrEmpty(login))
				{
					message = "Не введён логин.";
				}
				else if (string.IsNullOrEmpty(password))
				{
					message = "Не введён пароль.";
				}
				else
				{
					if (_accountCreator.TryCreateOrUpdate(login, password, code, _isUpdate, string.Empty, out message, out var newAccount))
					{
						AccountConfigurations = newAccount;
						success = true;
					}
				}
			}
			// Нарушено ограничение количества авторизаций - сервер сообщит об этом при попытке аутентификация по логину и паролю.
			catch (ClientException ex) when (ex.ErrorNumber == "ER-15000" && ex.HttpStatusCode == 503)
			{
				var addOrUpdate = _isUpdate ? "изменить" : "добавить";

				Logger.Write($"Ошибка 503 (сервис временно недоступен) при попытке {addOrUpdate} учетную запись СФЕРА Курьер.");
				message = $"Невозможно {addOrUpdate} учетную запись, сервис СФЕРА Курьер временно недоступен.";
			}
			catch (Exception ex)
			{
				var addOrUpdate = _isUpdate ? "изменении" : "добавлении";
				Logger.Error($"Ошибка при {addOrUpdate} учетной записи.", ex, true);
				message = $"Ошибка при {addOrUpdate} учетной записи. {ex.Message}";
			}

			return success;
		}

		private void CancelClick(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		private void ShowPasswordCheckedChanged(object sender, EventArgs e)
		{
			// A checked box shows the password as plain text; unchecked masks it again.
			textBoxPassword.UseSystemPasswordChar = !checkBoxShowPassword.Checked;
		}
	}
}
