/*
 * Edits a PelroRoSettings object through a checkbox and two read-only folder paths chosen by
 * dialog. Init keeps the object and fills the controls; GetSettings writes them back into that
 * same object, so Init must be called first.
 */
using System;
using System.Windows.Forms;

namespace Connector.Modules.PelroRo.UI
{
	public partial class SettingControl : UserControl
	{
		private PelroRoSettings _setting;

		public SettingControl()
		{
			InitializeComponent();
		}

		public void Init(PelroRoSettings setting)
		{
			_setting = setting;
			LoadSettings();
		}

		public PelroRoSettings GetSettings()
		{
			_setting.EnableProcess = chbEnableProcess.Checked;
			_setting.AperakAcceptFolder = txtAcceptPath.Text;
			_setting.AperakRejectFolder = txtRejectPath.Text;

			return _setting;
		}

		private void LoadSettings()
		{
			// Loading true raises CheckedChanged and enables the path controls; loading false
			// leaves them disabled as the designer starts them.
			chbEnableProcess.Checked = _setting.EnableProcess;

			txtAcceptPath.Text = _setting.AperakAcceptFolder;
			txtRejectPath.Text = _setting.AperakRejectFolder;
		}

		private void BtnSelectAcceptFolderClick(object sender, EventArgs e)
		{
			var browser = new FolderBrowserDialog();

			// On cancel the previous path stays.
			if (browser.ShowDialog() == DialogResult.OK)
			{
				txtAcceptPath.Text = browser.SelectedPath;
			}
		}

		private void BtnSelectRejectFolderClick(object sender, EventArgs e)
		{
			var browser = new FolderBrowserDialog();
			if (browser.ShowDialog() == DialogResult.OK)
			{
				txtRejectPath.Text = browser.SelectedPath;
			}
		}

		private void ChbEnableProcessCheckedChanged(object sender, EventArgs e)
		{
			// The checkbox alone gates all six path controls.
			lblAcceptPath.Enabled =
				btnSelectRejectFolder.Enabled =
				txtAcceptPath.Enabled =
				btnSelectAcceptFolder.Enabled =
				lblRejectPath.Enabled =
				txtRejectPath.Enabled = chbEnableProcess.Checked;
		}
	}
}
