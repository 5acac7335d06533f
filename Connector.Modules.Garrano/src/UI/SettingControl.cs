/*
 * WinForms editor for a GarranoSettings object. Init stores the object and shows its values in the
 * checkbox and the read-only folder box. The folder button writes the chosen path straight into
 * the stored object. GetSettings copies the controls back into that same object and returns it.
 * Init must run before GetSettings or the folder button, because both use the stored object.
 */
using JetBrains.Annotations;
using Ninject;
using Ninject.Infrastructure.Language;
using System;
using System.Windows.Forms;
using Connector.Common;

namespace Connector.Modules.Garrano.UI
{
    [UsedImplicitly]
    public partial class SettingControl : UserControl
    {
        private GarranoSettings _setting;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public SettingControl()
        {
            InitializeComponent();

            // Relies on OnLoad having set GarranoModule.Kernel already. A null kernel makes this
            // constructor fail.
            var settingDecorator = GarranoModule.Kernel.Get<ISettingsDecorator>();
            settingDecorator.InitSettings();
        }

        #region Public methods

        public GarranoSettings GetSettings()
        {
            // Changes the object passed to Init in place, so the caller's reference sees the new
            // values.
            _setting.EnableProcess = checkBoxEnable.Checked;
            _setting.AperakFolder = textBoxAperakFolder.Text;

            return _setting;
        }

        public void Init(GarranoSettings setting)
        {
            _setting = setting;

            LoadSettings();
        }

        #endregion

        #region Private methods

        private void LoadSettings()
        {
            checkBoxEnable.Checked = _setting.EnableProcess;
            textBoxAperakFolder.Text = _setting.AperakFolder;
        }

        private void SelectFolderClick(object sender, EventArgs e)
        {
            // Cancelling the dialog leaves both the stored folder and the text box unchanged.
            var fbd = new FolderBrowserDialog();
            if (fbd.ShowDialog() == DialogResult.OK)
            {
                _setting.AperakFolder = fbd.SelectedPath;
                textBoxAperakFolder.Text = _setting.AperakFolder;
            }
        }

        #endregion
    }
}
