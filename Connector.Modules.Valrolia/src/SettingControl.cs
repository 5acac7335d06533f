using System;
using System.Windows.Forms;
using Connector.Common;
using Connector.Modules.Valrolia;
using Connector.Modules.Valrolia.Core;
using Ninject;

namespace Connector.Modules.Valrolia
{
    /// <summary>
    /// Контрол настроек для Valrolia.
    /// </summary>
    public partial class SettingControl : UserControl
    {
        private ValroliaSettings _setting;

        public SettingControl()
        {
            InitializeComponent();

            // Needs ValroliaModule.Kernel to be set and ISettingsDecorator to be bound, because it
            // runs before any Init call.
            ValroliaModule.Kernel.Get<ISettingsDecorator>().InitSettings();
        }

        /// <summary>
        /// Инициализация параметров модуля.
        /// </summary>
        /// <param name="setting"></param>
        public void Init(ValroliaSettings setting)
        {
            // Init must come before GetSettings or the FTP check, since both use _setting.
            _setting = setting;
            
            LoadSettings();
        }

        /// <summary>
        /// Получить параметры из интерфейса.
        /// </summary>
        /// <returns></returns>
        public ValroliaSettings GetSettings()
        {
            // Writes into the same object passed to Init, so the caller's instance is changed as
            // well.
            _setting.EnableProcess = chbEnable.Checked;
            _setting.AperakFolderPath = txtRejectPath.Text;
            _setting.FtpMode = PassMode.Checked;
            _setting.FtpUserPassword = FtpUserPassword.Text;
            _setting.FtpAdress = FTPUrl.Text;
            _setting.FtpUserName = FtpUserName.Text;
            _setting.FtpFolderPath = FtpFolderPath.Text;

            return _setting;
        }

        /// <summary>
        /// Загрузить параметры в форму.
        /// </summary>
        private void LoadSettings()
        {
            chbEnable.Checked = _setting.EnableProcess;
            txtRejectPath.Text = _setting.AperakFolderPath;
            PassMode.Checked         = _setting.FtpMode;
            FtpUserPassword.Text     = _setting.FtpUserPassword;
            FTPUrl.Text              = _setting.FtpAdress;
            FtpUserName.Text         = _setting.FtpUserName;
            FtpFolderPath.Text         = _setting.FtpFolderPath;
        }

        private void CheckFTP_Click(object sender, EventArgs e)
        {
            // Uses the values currently entered in the form, which GetSettings writes into _setting.
            FtpCheckResult.Text = FtpWeb.CheckFtpConnection(GetSettings());
        }

        private void btnSelectRejectFolder_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();

            // On cancel the previous path is kept. The text box is read-only, so this dialog is
            // the only way to change it.
            if( dialog.ShowDialog() == DialogResult.OK )
            {
                txtRejectPath.Text = dialog.SelectedPath;
            }
        }
    }
}
