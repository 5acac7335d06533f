/*
 * UI tests for the Courier settings screens, run against the shared CourierEnvironment kernel.
 * Each test starts and ends with no CourierSettings.xml beside the assembly and with the settings
 * reloaded. The tests reach private handlers and fields by reflection. Modal dialogs are handled
 * by WhenShown callbacks, which must be registered before the call that opens the dialog. One test
 * edits a document-type filter through the nested dialogs and checks it by reading the file again.
 * The other checks the reason shown when a saved password is rejected.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Connector.Common;
using Connector.Common.Settings;
using CourierPlatform.Core.Interfaces;
using CourierPlatform.Settings;
using CourierPlatform.UI;
using Ninject;
using Xunit;

namespace Connector.Tests
{
	/// <summary>
	/// The Courier settings screens, driven through their own handlers, with an account already in CourierSettings.xml.
	/// </summary>
	public class CourierScreensTests : IDisposable
	{
		/// <summary>
		/// The file sits beside the CourierSettings assembly, and the tests delete it before and
		/// after each run.
		/// </summary>
		private readonly string _file = Path.Combine(Path.GetDirectoryName(typeof(CourierSettings).Assembly.Location), CourierSettings.FileName);
		private readonly IKernel _kernel = CourierEnvironment.Kernel;
		private readonly ICourierSettings _settings;

		public CourierScreensTests()
		{
			_settings = _kernel.Get<ICourierSettings>();
			// ApiUrl is read before the file is deleted and the settings reloaded, and it is put
			// back afterwards, so the address set by the environment survives the reload.
			var apiUrl = _settings.ApiUrl;
			File.Delete(_file);
			_settings.Load();
			_settings.ApiUrl = apiUrl;
		}

		public void Dispose()
		{
			File.Delete(_file);
			_settings.Accounts.Clear();
		}

		/// <summary>
		/// Saves the account to the file and loads it again. The test then works on the instance
		/// read back from disk, not on the one it built.
		/// </summary>
		private Account SaveAccount(string password)
		{
			var account = CourierEnvironment.Account(CourierEnvironment.Buyer, CourierEnvironment.Buyer);
			account.SetPassword(password);
			_settings.Accounts.Clear();
			_settings.Accounts.Add(account);
			_settings.Save();
			_settings.Load();
			return _settings.Accounts.Single();
		}

		/// <summary>Runs act on the first shown form of type T (from inside its modal loop).</summary>
		private static void WhenShown<T>(Action<T> act) where T : Form
		{
			// The WinForms timer ticks on the UI thread, so it keeps firing inside a ShowDialog
			// modal loop. It checks every 100 ms for a visible form of type T and is disposed
			// before act runs, so act runs only once.
			var timer = new Timer { Interval = 100 };
			timer.Tick += (s, e) =>
			{
				var form = Application.OpenForms.OfType<T>().FirstOrDefault(x => x.Visible);
				if (form == null)
					return;
				timer.Dispose();
				act(form);
			};
			timer.Start();
		}

		/// <summary>
		/// Both helpers look up non-public instance members by name. If a member is renamed, the
		/// lookup gives null and the call throws NullReferenceException.
		/// </summary>
		private static object Call(object target, string method, params object[] args) =>
			target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);

		private static object Field(object target, string name) => target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);

		[Fact]
		public void A_document_type_filter_edited_for_processing_is_saved_into_the_account_settings()
		{
			var account = SaveAccount(CourierEnvironment.Buyer);
			WhenShown<FilterSettingsForm>(form =>
			{
				WhenShown<DocumentFilterForm>(dialog =>
				{
					// Sets the UPD_SF row: the first cell turns the type on, and the third gets
					// the preset key whose value is 2 days. The test later expects DaysBefore to
					// be 2.
					var row = ((DataGridView)Field(dialog, "_grid")).Rows.Cast<DataGridViewRow>().Single(x => (string)x.Tag == "UPD_SF");
					row.Cells[0].Value = true;
					row.Cells[2].Value = CommonHelper.DaysBeforePresets.Single(x => x.Value == 2).Key;
					((CheckBox)Field(dialog, "_checkBoxEnabled")).Checked = true;
					dialog.AcceptButton.PerformClick();
				});
				// ButtonDocumentFilterClick opens DocumentFilterForm modally. The inner WhenShown,
				// registered just before, fills the form and accepts it, and ButtonOkClick then
				// closes the filter form.
				Call(form, "ButtonDocumentFilterClick", null, EventArgs.Empty);
				Call(form, "ButtonOkClick", null, EventArgs.Empty);
			});
			using (var wrapper = _kernel.Get<IClientWrapperFactory>().GetClientWrapper(account))
			using (var edit = new EditAccountSettingsForm(account, _settings, _kernel.Get<IAccountCreator>(), wrapper, _kernel.Get<IDownloadDocumentFactory>()))
			{
				edit.SaveSettingsEvent += _settings.Save;
				edit.Shown += (s, e) =>
				{
					var page = edit.Controls.OfType<TabControl>().Single().TabPages.Cast<TabPage>().Single(x => x.Text == "Обработка");
					// Clicking the only button on the Обработка page opens FilterSettingsForm,
					// which the outer WhenShown is waiting for.
					Call(page.Controls[0].Controls.OfType<Button>().Single(), "OnClick", EventArgs.Empty);
					// Save must return true. Because SaveSettingsEvent is wired to _settings.Save,
					// this also writes the file read back below.
					Assert.True(edit.Save());
					edit.Close();
				};
				edit.ShowDialog();
			}

			// A fresh CourierSettings loads from disk, so the assertions check what was saved to
			// the file and not the objects in memory.
			var saved = new CourierSettings();
			saved.Load();
			var filter = saved.Accounts.Single().Sign.Filters.DocumentTypeFilter;
			Assert.True(filter.Enabled);
			Assert.Equal(2, filter.DocumentTypeRules.Single(x => x.Code == "UPD_SF").DaysBefore);
		}

		[Fact]
		public void A_rejected_password_opens_the_account_editor_with_the_reason()
		{
			// The account is saved with the password "wrong", and the connection attempt is
			// expected to reject it.
			var account = SaveAccount("wrong");
			string reason = null;
			WhenShown<AddOrEditAccountForm>(form =>
			{
				reason = ((TextBox)Field(form, "textBoxResult")).Text;
				form.Close();
			});
			// ShowSettingDialog receives the login and IdEdo. The WhenShown callback registered
			// above copies the text from AddOrEditAccountForm's result box and closes the form,
			// and the reason is checked afterwards.
			using (var control = new MainControl(_settings, _kernel.Get<IAccountCreator>(), _kernel.Get<IDownloadDocumentFactory>(), _kernel.Get<IClientWrapperFactory>()))
				Call(control, "ShowSettingDialog", account.Login, account.IdEdo);

			Assert.StartsWith("Логин и пароль заданы неверно", reason);
		}
	}
}
