/*
 * Settings panel with an enable checkbox and a subscription token box. Init copies a
 * MirerelSettings object into the controls, and GetSettings builds a new object from their current
 * values. The host calls Init before showing the panel and GetSettings when it saves.
 */
using System.Drawing;
using System.Windows.Forms;
using Connector.Common;

namespace Connector.Modules.MirerelSubscription.UI
{
    /// <summary>
    /// Контрол настроек модуля.
    /// </summary>
    public class SettingControl : UserControl
    {
        private readonly CheckBox _checkBoxEnable = new CheckBox { Text = "Активировать", Location = new Point(15, 15), AutoSize = true };
        private readonly Label _labelToken = new Label { Text = "Токен подписки", Location = new Point(15, 48), AutoSize = true };
        private readonly TextBox _textBoxToken = new TextBox { Location = new Point(15, 68), Size = new Size(400, 20) };

        public SettingControl(IClientWrapper clientWrapper)
        {
            Controls.AddRange(new Control[] { _checkBoxEnable, _labelToken, _textBoxToken });
            Size = new Size(440, 105);
        }

        public void Init(MirerelSettings settings)
        {
            _checkBoxEnable.Checked = settings.EnableProcess;
            _textBoxToken.Text = settings.SubscriptionToken;
        }

        /// <summary>
        /// The token is trimmed, so spaces typed or pasted around it are not saved.
        /// </summary>
        public MirerelSettings GetSettings() => new MirerelSettings
        {
            EnableProcess = _checkBoxEnable.Checked,
            SubscriptionToken = _textBoxToken.Text.Trim(),
        };
    }
}
