/*
 * Settings panel for deferred signing: an enable checkbox, a read-only folder path set through a
 * folder dialog, and a wait in days from 0 to 365. The constructor fills the controls itself from
 * the settings stored for the account's connector login. GetSettings builds a new settings object
 * from whatever the controls show at that moment.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Connector.Common;
using Connector.Modules.Valrolia.Deferred.Core;
using Connector.Modules.Valrolia.Deferred.Settings;

namespace Connector.Modules.Valrolia.Deferred.UI
{
    /// <summary>
    /// Контрол настроек модуля.
    /// </summary>
    public class SettingControl : UserControl
    {
        private readonly CheckBox _checkBoxEnable = new CheckBox { Text = "Активировать", Location = new Point(15, 15), AutoSize = true };
        private readonly Label _labelPath = new Label { Text = "Папка для карточек документов", Location = new Point(15, 48), AutoSize = true };
        private readonly TextBox _textBoxPath = new TextBox { Location = new Point(15, 68), Size = new Size(400, 20), ReadOnly = true };
        private readonly Button _buttonPath = new Button { Text = "Выбрать", Location = new Point(425, 67), Size = new Size(75, 22) };
        private readonly Label _labelWaitDays = new Label { Text = "Отложить подписание на (дней)", Location = new Point(15, 103), AutoSize = true };
        private readonly NumericUpDown _numericWaitDays = new NumericUpDown { Location = new Point(230, 101), Size = new Size(60, 20), Maximum = 365 };

        public SettingControl(IClientWrapper clientWrapper)
        {
            Controls.AddRange(new Control[] { _checkBoxEnable, _labelPath, _textBoxPath, _buttonPath, _labelWaitDays, _numericWaitDays });
            Size = new Size(520, 140);
            _buttonPath.Click += SelectFolderClick;

            // Settings are loaded once, at construction, for the ConnectorLogin in the wrapper's
            // account configuration.
            var settings = Helper.LoadSettings(clientWrapper.AccountConfigurations.ConnectorLogin);
            _checkBoxEnable.Checked = settings.EnableProcess;
            _textBoxPath.Text = settings.SelectedPath;
            // Setting NumericUpDown.Value outside Minimum (0 by default) and Maximum throws, so
            // the stored value is clamped first. For example, 400 becomes 365 and -5 becomes 0.
            _numericWaitDays.Value = Math.Max(0, Math.Min(settings.WaitDays, (int)_numericWaitDays.Maximum));
        }

        /// <summary>
        /// The explicit cast from decimal drops any fractional part of the spinner value.
        /// </summary>
        public IValroliaDeferredSettings GetSettings() => new ValroliaDeferredSettings
        {
            EnableProcess = _checkBoxEnable.Checked,
            SelectedPath = _textBoxPath.Text,
            WaitDays = (int)_numericWaitDays.Value,
        };

        private void SelectFolderClick(object sender, EventArgs e)
        {
            using (var dialog = new FolderBrowserDialog())
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    _textBoxPath.Text = dialog.SelectedPath;
                }
            }
        }
    }
}
