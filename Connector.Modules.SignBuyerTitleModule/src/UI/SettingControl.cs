/*
 * Edits a SignBuyerTitleSettings object in place. Init stores the object and copies its values
 * into the controls, the folder buttons write chosen paths straight into it, and GetSettings
 * copies the remaining control values back before returning that same object. Init must run before
 * GetSettings or a folder click, because both read the stored object. The folder buttons and day
 * counter are enabled only while the enable box is checked.
 */
namespace Connector.Modules.SignBuyerTitleModule.UI
{
    #region import

    using System;
    using System.Windows.Forms;

    #endregion

    /// <summary>
    /// Контрол настроек.
    /// </summary>
    public partial class SettingControl : UserControl
    {
        /// <summary>
        /// The instance passed to Init, not a copy, so any holder of it sees edits as they are
        /// made.
        /// </summary>
        private SignBuyerTitleSettings _setting;

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingControl"/> class.
        /// </summary>
        public SettingControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Получение текущих настроек.
        /// </summary>
        /// <returns>Настройки.</returns>
        public SignBuyerTitleSettings GetSettings()
        {
            // The path text boxes are disabled, so the paths copied back are only those set from
            // settings or chosen through a dialog.
            _setting.EnableProcess = this.checkBoxEnable.Checked;
            _setting.CardPath = this.textBoxFolderCardPath.Text;
            _setting.TitlePath = this.textBoxFolderTitlePath.Text;
            _setting.MaxDayAllow = (int) this.numericUpDownAllowDays.Value;

            return _setting;
        }
        
        /// <summary>
        /// Инициализация с заданными настройками.
        /// </summary>
        /// <param name="setting">Настройки.</param>
        public void Init(SignBuyerTitleSettings setting)
        {
            _setting = setting;

            LoadSettings();
        }

        private void LoadSettings()
        {
            // Assigning Checked fires CheckedChanged only when the value changes, so the enabled
            // states are also set directly below.
            this.checkBoxEnable.Checked = _setting.EnableProcess;
            bool enable = this.checkBoxEnable.Checked;
            this.numericUpDownAllowDays.Enabled = enable;
            this.buttonSelectFolderTitlePath.Enabled = enable;
            this.buttonSelectFolderCardPath.Enabled = enable;
            this.textBoxFolderCardPath.Text = _setting.CardPath;
            this.textBoxFolderTitlePath.Text = _setting.TitlePath;
            // NumericUpDown throws ArgumentOutOfRangeException when the value is outside
            // Minimum..Maximum, so a stored 0 is raised to Minimum here.
            this.numericUpDownAllowDays.Value = Math.Max(this.numericUpDownAllowDays.Minimum, Convert.ToDecimal(_setting.MaxDayAllow));
        }

        private void SelectFolderCardPathClick(object sender, EventArgs e)
        {
            var dialog = new FolderBrowserDialog();

            DialogResult result = dialog.ShowDialog();
            if (result != DialogResult.OK)
            {
                return;
            }

            // Rejects the folder already chosen for titles. Paths are compared as exact strings,
            // and an empty selection is never rejected.
            if (this._setting.TitlePath == dialog.SelectedPath && !string.IsNullOrEmpty(dialog.SelectedPath))
            {
                MessageBox.Show(
                    @"Для карты и титула должны быть выбраны разные пути!",
                    @"Ошибка!",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return;
            }

            // The setting is written at once, and GetSettings later copies the same text back from
            // the box.
            this._setting.CardPath = dialog.SelectedPath;
            this.textBoxFolderCardPath.Text = this._setting.CardPath;
        }

        private void SelectFolderTitlePathClick(object sender, EventArgs e)
        {
            var dialog = new FolderBrowserDialog();

            DialogResult result = dialog.ShowDialog();
            if (result != DialogResult.OK)
            {
                return;
            }

            // Same exact-string check as for the card folder, here against the card path.
            if (this._setting.CardPath == dialog.SelectedPath && !string.IsNullOrEmpty(dialog.SelectedPath))
            {
                MessageBox.Show(
                    @"Для карты и титула должны быть выбраны разные пути!",
                    @"Ошибка!",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return;
            }

            this._setting.TitlePath = dialog.SelectedPath;
            this.textBoxFolderTitlePath.Text = this._setting.TitlePath;
        }

        private void CheckBoxEnableCheckedChanged(object sender, EventArgs e)
        {
            // The text boxes are not touched here and stay disabled whatever the state of the box.
            this.numericUpDownAllowDays.Enabled = this.checkBoxEnable.Checked;
            this.buttonSelectFolderTitlePath.Enabled = this.checkBoxEnable.Checked;
            this.buttonSelectFolderCardPath.Enabled = this.checkBoxEnable.Checked;
        }
    }
}
