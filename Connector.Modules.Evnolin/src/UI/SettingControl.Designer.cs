using Connector.Common;
using Connector.Common.UpdAcceptInfo;
using Connector.Modules.Evnolin.Core;
using Connector.Modules.Evnolin.UI.Settings;
using Ninject;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Connector.Modules.Evnolin.UI
{
    /// <summary>
    /// Контрол настроек модуля Evnolin.
    /// </summary>
    public partial class SettingControl : UserControl
    {
        #region Fields

        /// <summary>
        /// Настройки модуля.
        /// </summary>
        private EvnolinSettings _setting;

        #endregion

        #region Constructors

        /// <summary>
        ///     Настройки УПД (UI).
        /// </summary>
        public SettingControl()
        {
            InitializeComponent();
            EvnolinModule.Kernel.Get<ISettingsDecorator>().InitSettings();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Получение настроек из контрола.
        /// </summary>
        /// <returns></returns>
        public EvnolinSettings GetSettings()
        {
            _setting.EnableProcess = checkBoxEnable.Checked;
            _setting.AperakFolder = textBoxAperakFolder.Text;

            _setting.Upd.Signer.Authority = textBoxUpdAuthority.Text;
            _setting.Upd.Signer.OrgAuthority = textBoxUpdAuthorityOrg.Text;
            _setting.Upd.Signer.AuthorityScope = comboBoxUpdAuthorityScope.SelectedValue.ToString();
            _setting.Upd.Signer.Status = comboBoxUpdSignerStatus.SelectedValue.ToString();

            return _setting;
        }

        /// <inheritdoc />
        public void Init(EvnolinSettings setting)
        {
            _setting = setting;

            LoadSettings();
        }

        #endregion

        #region Events Handling

        /// <summary>
        /// Обработка события CheckedChanged ЧекБокса EnableSetting.
        /// </summary>
        private void CheckBoxEnableCheckedChanged(object sender, EventArgs e)
        {
            bool enable = checkBoxEnable.Checked;
            textBoxAperakFolder.Enabled = enable;
            buttonAperakFolder.Enabled = enable;

            comboBoxUpdAuthorityScope.Enabled = enable;
            comboBoxUpdSignerStatus.Enabled = enable;

            textBoxUpdAuthority.Enabled = enable;
        }

        private void LoadSettings()
        {
            checkBoxEnable.Checked = _setting.EnableProcess;
            textBoxAperakFolder.Text = _setting.AperakFolder;

            textBoxUpdAuthority.Text = _setting.Upd.Signer.Authority;
            textBoxUpdAuthorityOrg.Text = _setting.Upd.Signer.OrgAuthority;

            Helper.BindEnumToCombobox<SignerRole>(comboBoxUpdAuthorityScope, _setting.Upd.Signer.AuthorityScope, _supportedUpdAuthorityScope);
            Helper.BindEnumToCombobox<SignerStatus>(comboBoxUpdSignerStatus, _setting.Upd.Signer.Status, _supportedUpdSignerStatus);
        }

        /// <summary>
        /// Выбор каталога для свойства AperakFolder.
        /// Клик на кнопке.
        /// </summary>
        private void SelectAperakFolder(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    textBoxAperakFolder.Text = dialog.SelectedPath;
                }
            }
        }

        /// <summary>
        /// Обработка события DrawItem комбобокса ComboBoxUpdSignerStatus.
        /// </summary>
        private void ComboBoxUpdSignerStatusDrawItem(object sender, DrawItemEventArgs e)
        {
            string text = e.Index >= 0 ? comboBoxUpdSignerStatus.GetItemText(comboBoxUpdSignerStatus.Items[e.Index]) : string.Empty;
            e.DrawBackground();
            using (SolidBrush brush = new SolidBrush(e.ForeColor))
            {
                e.Graphics.DrawString(text, e.Font, brush, e.Bounds);
            }

            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                if (text.Length > Math.Round(Convert.ToDecimal(comboBoxUpdSignerStatus.Size.Width / 8)))
                {
                    toolTip1.Show(text, comboBoxUpdSignerStatus, e.Bounds.Right, e.Bounds.Bottom);
                }
            }
            else
            {
                toolTip1.Hide(comboBoxUpdSignerStatus);
            }
        }

        #endregion
    }
}
