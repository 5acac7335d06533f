/*
 * Dialog that picks the server from a fixed list of stands and the exchange interval in minutes.
 * It shows ApiUrl and ExchangePeriod of the passed settings object and, when OK is clicked, writes
 * both back into that same object; Cancel leaves it as it was, and the form itself does not
 * persist the values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CourierPlatform.Settings;

namespace CourierPlatform.UI
{
    /// <summary>
    /// Выбор сервера СФЕРА Курьер и интервала обмена; значения записываются в переданные настройки по "ОК".
    /// </summary>
    public class ConnectionSettingsForm : Form
    {
        /// <summary>
        /// Same bounds as the scheduler clamp; they also limit the NumericUpDown.
        /// </summary>
        public const int MinExchangePeriod = 5;
        public const int MaxExchangePeriod = 120;

        /// <summary>
        /// The combo's values are the stand URLs defined on CourierSettings.
        /// </summary>
        private static readonly List<ApiStand> ApiStands = new List<ApiStand>
        {
            new ApiStand { Text = CourierSettings.PromApiStandName, Value = CourierSettings.PromApiStandUrl },
            new ApiStand { Text = CourierSettings.PromVcApiStandName, Value = CourierSettings.PromVcApiStandUrl },
            new ApiStand { Text = CourierSettings.TestApiStandName, Value = CourierSettings.TestApiStandUrl },
            new ApiStand { Text = CourierSettings.NTestApiStandName, Value = CourierSettings.NTestApiStandUrl },
            new ApiStand { Text = CourierSettings.Demo1ApiStandName, Value = CourierSettings.Demo1ApiStandUrl },
            new ApiStand { Text = CourierSettings.Demo2ApiStandName, Value = CourierSettings.Demo2ApiStandUrl }
        };

        private readonly ICourierSettings _courierSettings;
        private readonly ComboBox _comboBoxApiStand = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(170, 12), Width = 250 };
        /// <summary>
        /// Minimum and Maximum are set before Value is assigned, because NumericUpDown throws on a
        /// value outside its range; hence the clamp below.
        /// </summary>
        private readonly NumericUpDown _numericExchangePeriod = new NumericUpDown { Minimum = MinExchangePeriod, Maximum = MaxExchangePeriod, Location = new Point(170, 45), Width = 80 };

        public ConnectionSettingsForm(ICourierSettings courierSettings)
        {
            _courierSettings = courierSettings;
            Text = "Настройки соединения";
            ClientSize = new Size(440, 120);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            _comboBoxApiStand.DisplayMember = nameof(ApiStand.Text);
            _comboBoxApiStand.ValueMember = nameof(ApiStand.Value);
            _comboBoxApiStand.DataSource = ApiStands;
            // Selected on Load, when the data-bound combo has its items; an ApiUrl not in the list
            // falls back to the first stand.
            Load += (s, e) => _comboBoxApiStand.SelectedItem = ApiStands.FirstOrDefault(x => x.Value == courierSettings.ApiUrl) ?? ApiStands[0];
            // Example: a stored period of 0 shows 5, 240 shows 120.
            _numericExchangePeriod.Value = ConvertExchangePeriodToRange(courierSettings.ExchangePeriod);
            var buttonOk = new Button { Text = "ОК", Location = new Point(250, 82), DialogResult = DialogResult.OK };
            // The Click handler runs first, then the button's DialogResult closes the form.
            buttonOk.Click += (s, e) => SaveSettings();
            var buttonCancel = new Button { Text = "Отмена", Location = new Point(340, 82), DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[]
            {
                new Label { Text = "Сервер СФЕРА Курьер", Location = new Point(12, 15), AutoSize = true }, _comboBoxApiStand,
                new Label { Text = "Интервал обмена (мин)", Location = new Point(12, 47), AutoSize = true }, _numericExchangePeriod,
                buttonOk, buttonCancel
            });
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
        }

        /// <summary>
        /// Интервал обмена в допустимых пределах.
        /// </summary>
        public static int ConvertExchangePeriodToRange(int exchangePeriod) => Math.Min(Math.Max(exchangePeriod, MinExchangePeriod), MaxExchangePeriod);

        private void SaveSettings()
        {
            // SelectedValue is the URL of the chosen stand through ValueMember.
            _courierSettings.ApiUrl = (string)_comboBoxApiStand.SelectedValue;
            _courierSettings.ExchangePeriod = (int)_numericExchangePeriod.Value;
        }
    }
}
