/*
 * Settings panel for agreement upload: a checkbox that maps to EnableUploadAgreement, and a folder
 * path that maps to SourceFilePath. The path box is read-only and is filled from a folder dialog.
 * Init loads a NordavoSettings object into the controls, and GetSettings builds a fresh one from
 * their current state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Connector.Modules.Nordavo.UI
{
    /// <summary>
    /// Контрол настроек модуля.
    /// </summary>
    public class SettingControl : UserControl
    {
        private readonly CheckBox _checkBoxEnable = new CheckBox { Text = "Загружать соглашения", Location = new Point(15, 15), AutoSize = true };
        private readonly Label _labelPath = new Label { Text = "Папка с таблицей контрагентов и шаблоном (.htm)", Location = new Point(15, 48), AutoSize = true };
        /// <summary>
        /// Read-only, so the path can come only from Init or from the folder dialog.
        /// </summary>
        private readonly TextBox _textBoxPath = new TextBox { Location = new Point(15, 68), Size = new Size(400, 20), ReadOnly = true };
        private readonly Button _buttonPath = new Button { Text = "Выбрать", Location = new Point(425, 67), Size = new Size(75, 22) };

        public SettingControl()
        {
            Controls.AddRange(new Control[] { _checkBoxEnable, _labelPath, _textBoxPath, _buttonPath });
            Size = new Size(520, 105);
            _buttonPath.Click += SelectFolderClick;
        }

        public void Init(NordavoSettings settings)
        {
            _checkBoxEnable.Checked = settings.EnableUploadAgreement;
            _textBoxPath.Text = settings.SourceFilePath;
        }

        public NordavoSettings GetSettings() => new NordavoSettings
        {
            EnableUploadAgreement = _checkBoxEnable.Checked,
            SourceFilePath = _textBoxPath.Text,
        };

        private void SelectFolderClick(object sender, EventArgs e)
        {
            using (var dialog = new FolderBrowserDialog())
            {
                // The path is replaced only when the user confirms the dialog with OK. Cancel or
                // close keeps the old value.
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    _textBoxPath.Text = dialog.SelectedPath;
                }
            }
        }
    }
}
