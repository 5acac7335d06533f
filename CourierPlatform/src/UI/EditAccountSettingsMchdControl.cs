/*
 * Edits a copy of the MchdSettings passed to the constructor: LoadConfigurations copies it into
 * the controls, CheckedSettingsChanged enables or disables controls from the checkboxes and the
 * view type, and GetSettings builds a new MchdSettings from what is on screen. Counterparty
 * settings are edited in a separate modal form, and their result is kept in _settings until
 * GetSettings returns it. The host should call
 * CheckRequiredFieldsAndValidateFieldsIfSettingsEnabled before using GetSettings, because
 * GetSettings itself checks nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Connector.Common;
using Connector.Common.Settings;
using CourierPlatform.UI.Custom;
using Syletro.Eds.Core;

namespace CourierPlatform.UI
{
    public partial class EditAccountSettingsMchdControl : UserControl
    {
        /// <summary>
        /// Raised only after the counterparty form closes with OK, so the host can react to that
        /// change (for example, by enabling its save button).
        /// </summary>
        public delegate void ButtonSaveEnabledEventHandler(object source, EventArgs args);
        public event ButtonSaveEnabledEventHandler ButtonSaveEnabled;

        private const int UuidLength = 36;
        /// <summary>
        /// The list order sets the combo indices: index 0 is File, which LoadConfigurations falls
        /// back to. Only these two values can be selected.
        /// </summary>
        private readonly List<KeyValuePair<MchdViewType, string>> _viewTypes = new List<KeyValuePair<MchdViewType, string>>()
        {
            new KeyValuePair<MchdViewType, string>(MchdViewType.File, "в виде файлов"),
            new KeyValuePair<MchdViewType, string>(MchdViewType.Metadata, "в виде метаданных")
        };

        private readonly IClientWrapper _clientWrapper;
        private readonly MchdSettings _settings;

        /// <summary>
        /// The control stores the value returned by DeepClone, not the caller's object. Edits made
        /// in the counterparty form therefore stay inside this control until GetSettings is called.
        /// </summary>
        public EditAccountSettingsMchdControl(MchdSettings settings, IClientWrapper clientWrapper)
        {
            _settings = settings.DeepClone();
            _clientWrapper = clientWrapper;
            InitializeComponent();
            Initialize();
        }

        /// <summary>
        /// Copies the counterparty checkbox into _settings before building the result. The returned
        /// object shares that same ContragentSettings instance, and Name is always empty. FileName
        /// keeps only the last path segment, so "dir\mchd.xml" gives "mchd.xml", and an empty path
        /// gives an empty name.
        /// </summary>
        public MchdSettings GetSettings()
        {
            _settings.ContragentSettings.Enabled = checkBoxContragentSettingEnable.Checked;
            return new MchdSettings
            {
                Enabled = checkBoxSettingsEnable.Checked,
                DefaultMchd = new DefaultMchd
                {
                    Name = string.Empty,
                    Enabled = checkBoxMchdEnable.Checked,
                    Uuid = textBoxUuid.Text,
                    AccessMode = textBoxAccessMode.Text,
                    //Извлечение имени файла( очищение имени пути).
                    FileName = !string.IsNullOrEmpty(textBoxFilePath.Text) ? Path.GetFileName(textBoxFilePath.Text) : string.Empty,
                    FilePath = textBoxFilePath.Text,
                    SignaturePath = textBoxSignaturePath.Text,
                    StartDate = nullableDateTimePickerStartDate.GetValue(),
                    InternalRegistrationNumber = textBoxInternalRegistrationNumber.Text,
                    InternalRegistrationDate = nullableDateTimePickerInternalRegistrationDate.GetValue(),
                    MchdViewType = (MchdViewType) comboBoxViewType.SelectedValue,
                },
                ContragentSettings = _settings.ContragentSettings
            };
        }

        /// <summary>
        /// The form receives the current counterparty settings. On Cancel, _settings is left
        /// unchanged and no event is raised.
        /// </summary>
        private void ButtonContragentSettingsClick(object sender, EventArgs e)
        {
            using (MchdSettingsForContragentsForm form = new MchdSettingsForContragentsForm(_settings.ContragentSettings, _clientWrapper))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // Replaces the whole counterparty settings object with the form's result,
                    // instead of merging the two.
                    _settings.ContragentSettings = form.ContragentMchdSettings;
                    ButtonSaveEnabled?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The text box is read-only, so this dialog is the only way to set the path. Setting the
        /// text also updates the tooltip through TextChanged.
        /// </summary>
        private void ButtonFilePathClick(object sender, EventArgs e)
        {
            var openFileDialog = new OpenFileDialog();

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    textBoxFilePath.Text = openFileDialog.FileName;
                }
                catch (Exception exception)
                {
                    var message = "Не удалось получить наименование файла МЧД, путь к файлу: " + openFileDialog.FileName + ".";
                    Logger.Error(message, exception, true);
                    MessageBox.Show(message, "Внимание!", MessageBoxButtons.OK);
                }
            }
        }

        private void ButtonSignaturePathClick(object sender, EventArgs e)
        {
            var openFileDialog = new OpenFileDialog();

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                textBoxSignaturePath.Text = openFileDialog.FileName;
            }
        }

        private void CheckBoxContragentSettingEnableCheckedChanged(object sender, EventArgs e)
        {
            buttonContragentSettings.Enabled = checkBoxContragentSettingEnable.Checked;
        }

        /// <summary>
        /// The defaults let Initialize call this without an event. It is also the handler for both
        /// enable checkboxes and for the view-type combo, so any of them re-runs the whole enable
        /// logic.
        /// </summary>
        private void CheckedSettingsChanged(object sender = null, EventArgs e = null)
        {
            // When the main checkbox is cleared, only the two group boxes are disabled. Inner
            // control states are left as they were and come back into effect when the box is
            // checked again.
            groupBoxDefaultMchdSettings.Enabled = groupBoxContrasgentSettings.Enabled = checkBoxSettingsEnable.Checked;
            if (checkBoxSettingsEnable.Checked)
            {
                panel.Enabled = checkBoxMchdEnable.Checked;

                if (checkBoxMchdEnable.Checked)
                {
                    // The File view uses the two path fields, and Metadata uses the
                    // information-system field. Each combo change switches which set can be
                    // edited, but values already typed are kept.
                    labelFilePath.Enabled = textBoxFilePath.Enabled = buttonFilePath.Enabled = labelSignaturePath.Enabled = buttonSignaturePath.Enabled
                        = textBoxSignaturePath.Enabled
                            = (MchdViewType)comboBoxViewType.SelectedValue == MchdViewType.File;

                    labelAccessMode.Enabled = textBoxAccessMode.Enabled
                            = (MchdViewType)comboBoxViewType.SelectedValue == MchdViewType.Metadata;
                }
                buttonContragentSettings.Enabled = checkBoxContragentSettingEnable.Checked;
            }
        }

        /// <summary>
        /// Collects every missing field into one message and shows one warning, instead of stopping
        /// at the first gap. The internal registration number and date are never required.
        /// </summary>
        private bool CheckRequiredFields()
        {
            bool result = true;
            var message = new StringBuilder();

            message.AppendLine("В настройках добавления машиночитаемой доверенности по умолчанию требуется заполнить поля:");
            if (string.IsNullOrWhiteSpace(textBoxUuid.Text))
            {
                message.AppendLine("Идентификатор доверенности");
                result = false;
            }


            MchdViewType selectedViewType = (MchdViewType)comboBoxViewType.SelectedValue;

            if (selectedViewType == MchdViewType.File)
            {
                if (string.IsNullOrWhiteSpace(textBoxFilePath.Text))
                {
                    message.AppendLine("Доверенность в виде файла");
                    result = false;
                }

                if (string.IsNullOrWhiteSpace(textBoxSignaturePath.Text))
                {
                    message.AppendLine("Подпись к доверенности в виде файла");
                    result = false;
                }
            }
            else if (selectedViewType == MchdViewType.Metadata)
            {
                if (string.IsNullOrWhiteSpace(textBoxAccessMode.Text))
                {
                    message.AppendLine("Сведения об информационной системе");
                    result = false;
                }
            }

            // The start date is required in both views. The picker's GetValue returns a nullable
            // value, and an empty value counts as missing.
            if (!nullableDateTimePickerStartDate.GetValue().HasValue)
            {
                message.AppendLine("Дата начала действия");
                result = false;
            }

            if (!result)
            {
                MessageBox.Show(message.ToString(), @"Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            return result;
        }

        private void CreateTooltips()
        {
            toolTipFilePath.SetToolTip(textBoxFilePath, textBoxFilePath.Text);
            toolTipSignaturePath.SetToolTip(textBoxSignaturePath, textBoxSignaturePath.Text);
        }

        /// <summary>
        /// The order matters. The combo is bound before LoadConfigurations assigns SelectedValue,
        /// and loading runs before the explicit CheckedSettingsChanged call. That call sets the
        /// final enable state after all controls have their values, whatever handlers fired during
        /// loading.
        /// </summary>
        private void Initialize()
        {
            nullableDateTimePickerStartDate.Value = DateTime.Today;
            nullableDateTimePickerInternalRegistrationDate.Value = DateTime.Today;

            // ValueMember is set after DataSource. If binding raises SelectedIndexChanged here,
            // CheckedSettingsChanged runs while checkBoxSettingsEnable is still unchecked, so it
            // does not reach the MchdViewType cast.
            comboBoxViewType.DataSource = _viewTypes;
            comboBoxViewType.DisplayMember = "Value";
            comboBoxViewType.ValueMember = "Key";

            LoadConfigurations();
            CheckedSettingsChanged();
            CreateTooltips();
        }

        /// <summary>
        /// Each Checked assignment can fire CheckedSettingsChanged partway through loading, with
        /// other fields not yet set. Initialize corrects the final state afterwards.
        /// </summary>
        private void LoadConfigurations()
        {
            checkBoxSettingsEnable.Checked = _settings.Enabled;
            checkBoxContragentSettingEnable.Checked = _settings.ContragentSettings.Enabled;

            var defaultMchd = _settings.DefaultMchd;

            checkBoxMchdEnable.Checked = defaultMchd.Enabled;

            textBoxUuid.Text = defaultMchd.Uuid;
            textBoxAccessMode.Text = defaultMchd.AccessMode;
            textBoxFilePath.Text = defaultMchd.FilePath;
            textBoxSignaturePath.Text = defaultMchd.SignaturePath;
            // A null date is passed to the picker as DateTime.MinValue. CheckRequiredFields then
            // relies on GetValue reporting whether a value is present.
            nullableDateTimePickerStartDate.Value = defaultMchd.StartDate ?? DateTime.MinValue;
            textBoxInternalRegistrationNumber.Text = defaultMchd.InternalRegistrationNumber;
            nullableDateTimePickerInternalRegistrationDate.Value = defaultMchd.InternalRegistrationDate ?? DateTime.MinValue;
            comboBoxViewType.SelectedValue = defaultMchd.MchdViewType;
            // A stored type the list does not offer (the default StatusMark) selects nothing; take the first.
            if (comboBoxViewType.SelectedIndex < 0)
                comboBoxViewType.SelectedIndex = 0;
        }

        private void TextBoxFilePathTextChanged(object sender, EventArgs e)
        {
            toolTipFilePath.SetToolTip(textBoxFilePath, textBoxFilePath.Text);
        }

        private void TextBoxSignaturePathTextChanged(object sender, EventArgs e)
        {
            toolTipSignaturePath.SetToolTip(textBoxSignaturePath, textBoxSignaturePath.Text);
        }

        /// <summary>
        /// Runs only after CheckRequiredFields has passed. It checks the content of the fields
        /// rather than their presence. Only the File view checks anything beyond the identifier
        /// length.
        /// </summary>
        private bool ValidateFields()
        {
            bool result = true;
            var message = new StringBuilder();

            // 36 is the length of a GUID in its 8-4-4-4-12 hyphenated form. Any other length,
            // including surrounding spaces, fails this check.
            if (textBoxUuid.Text.Length != UuidLength)
            {
                message.AppendLine(string.Format("Неверная длина идентификатора машиночитаемой доверенности - должна быть {0} символов.", UuidLength));
                result = false;
            }

            MchdViewType selectedViewType = (MchdViewType)comboBoxViewType.SelectedValue;

            if (selectedViewType == MchdViewType.File)
            {
                // File.Exists returns false for a missing file, an empty path, or an inaccessible
                // path, so each of these reports "not found".
                if (!File.Exists(textBoxFilePath.Text))
                {
                    message.AppendLine("Доверенность в виде файла не найдена: " + textBoxFilePath.Text + ".");
                    result = false;
                }

                if (!File.Exists(textBoxSignaturePath.Text))
                {
                    message.AppendLine("Подпись доверенности в виде файла не найдена: " + textBoxSignaturePath.Text + ".");
                    result = false;
                }
            }

            if (!result)
            {
                MessageBox.Show(message.ToString(), @"Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            return result;
        }

        /// <summary>
        /// Метод проверка заполнения полей при активе настроек, и валидации заполненных полей
        /// </summary>
        public bool CheckRequiredFieldsAndValidateFieldsIfSettingsEnabled()
        {
            // Short-circuits in this order. If either checkbox is off, the result is true with no
            // checks. ValidateFields runs only when CheckRequiredFields passes, so the user sees
            // at most one warning box per call.
            return !checkBoxSettingsEnable.Checked || !checkBoxMchdEnable.Checked || (CheckRequiredFields() && ValidateFields());
        }
    }
}
