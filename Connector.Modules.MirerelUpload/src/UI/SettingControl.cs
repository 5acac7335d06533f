/*
 * Settings panel with an enable checkbox and a folder path that the user can change only through a
 * folder dialog. Init copies EnableProcess and AgreementFilePath into the controls. GetSettings
 * returns a new MirerelUploadSettings built from their current values, and the path is taken as
 * shown, without trimming.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Connector.Modules.MirerelUpload.UI
{
    public class SettingControl : UserControl
    {
        private readonly CheckBox _checkBoxEnable = new CheckBox { Text = "Активировать", Location = new Point(15, 15), AutoSize = true };
        private readonly Label _labelPath = new Label { Text = "Каталог (файлы берутся из подкаталога Out\\Agreement)", Location = new Point(15, 48), AutoSize = true };
        /// <summary>
        /// The box is read-only, so SelectFolderClick is the only way the user can change the path.
        /// </summary>
        private readonly TextBox _textBoxPath = new TextBox { Location = new Point(15, 68), Size = new Size(400, 20), ReadOnly = true };
        private readonly Button _buttonPath = new Button { Text = "Выбрать", Location = new Point(425, 67), Size = new Size(75, 22) };

        public SettingControl()
        {
            Controls.AddRange(new Control[] { _checkBoxEnable, _labelPath, _textBoxPath, _buttonPath });
            Size = new Size(520, 110);
            _buttonPath.Click += SelectFolderClick;
        }

        public void Init(MirerelUploadSettings settings)
        {
            _checkBoxEnable.Checked = settings.EnableProcess;
            _textBoxPath.Text = settings.AgreementFilePath;
        }

        public MirerelUploadSettings GetSettings() => new MirerelUploadSettings
        {
            EnableProcess = _checkBoxEnable.Checked,
            AgreementFilePath = _textBoxPath.Text
        };

        private void SelectFolderClick(object sender, EventArgs e)
        {
            using (var dialog = new FolderBrowserDialog())
            {
                // Cancelling the dialog leaves the previously shown path unchanged.
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    _textBoxPath.Text = dialog.SelectedPath;
                }
            }
        }
    }
}
