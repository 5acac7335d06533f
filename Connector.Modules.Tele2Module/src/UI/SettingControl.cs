/*
 * Settings panel that edits an enable flag and the card folder path. Init copies a Tele2Settings
 * into the check box and text box, and GetSettings writes the controls back into that same object,
 * so Init must come first. The constructor also reads the proxy from the shared connector settings
 * through the Ninject kernel.
 */
using System;
using System.Windows.Forms;
using Connector.Common;
using Connector.Common.Settings;
using Ninject;

namespace Connector.Modules.Tele2Module.UI
{
  public partial class SettingControl : UserControl
  {
    private Tele2Settings _setting;
    private Proxy _proxy;
    private IClientWrapper _clientWrapper;

    public SettingControl(IClientWrapper clientWrapper)
    {
      InitializeComponent();
      _clientWrapper = clientWrapper;

      // Fails if Tele2Module.Kernel was never set by OnLoad.
      var decorator = Tele2Module.Kernel.Get<ISettingsDecorator>();
      decorator.InitSettings();
      var settings = decorator.Settings as ConnectorSettings;
      if (settings != null) _proxy = settings.Proxy;
    }

    public void Init(Tele2Settings setting)
    {
      _setting = setting;
      LoadSettings();
    }

    public Tele2Settings GetSettings()
    {
      // Mutates and returns the instance given to Init rather than a new object.
      _setting.EnableProcess = chbEnable.Checked;
      _setting.TicketPath = txtRejectPath.Text;

      return _setting;
    }

    private void LoadSettings()
    {
      chbEnable.Checked = _setting.EnableProcess;
      txtRejectPath.Text = _setting.TicketPath;
    }

    private void btnSelectRejectFolder_Click(object sender, EventArgs e)
    {
      // The text box is read-only, so this dialog is the only way to change the path.
      var fbd = new FolderBrowserDialog();
      if (fbd.ShowDialog() == DialogResult.OK)
      {
        txtRejectPath.Text = fbd.SelectedPath;
      }
    }

    private void txtRejectPath_TextChanged(object sender, EventArgs e)
    {

    }

    private void lblRejectPath_Click(object sender, EventArgs e)
    {

    }
  }
}
