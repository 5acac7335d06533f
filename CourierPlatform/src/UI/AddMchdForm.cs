/*
 * Collects the fields of one Mchd entry in a modal dialog and hands them back as an Mchd object
 * through GetSettings. The constructor takes the names already in use, builds the controls, then
 * binds the view-type combo box to two options. Switching that option enables only the inputs for
 * the chosen mode: file paths for File, access mode for Metadata. OK runs the required-field check
 * and then format and file validation, and closes with DialogResult.OK only when both pass; Cancel
 * closes with DialogResult.Cancel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Connector.Common.Settings;
using CourierPlatform.Config;
using CourierPlatform.UI.Custom;
using Syletro.Eds.Core;

namespace CourierPlatform.UI
{
    public class AddMchdForm: Form
    {
        /// <summary>
        /// Length the identifier must have exactly. A hyphenated GUID in 8-4-4-4-12 form has 36
        /// characters; the same GUID without hyphens has 32 and is rejected.
        /// </summary>
        private const int UuidLength = 36;
        
        /// <summary>
        /// Names already taken, checked in CheckRequiredFields so the new entry's name is unique.
        /// It is enumerated again on each OK click.
        /// </summary>
        private readonly IEnumerable<string> _names;

        /// <summary>
        /// Options for the view-type combo box; list order is dropdown order. Key becomes
        /// SelectedValue, Value is the displayed text.
        /// </summary>
        private readonly List<KeyValuePair<MchdViewType, string>> _viewTypes = new List<KeyValuePair<MchdViewType, string>>
        {
            new KeyValuePair<MchdViewType, string>(MchdViewType.File, "в виде файлов"),
            new KeyValuePair<MchdViewType, string>(MchdViewType.Metadata, "в виде метаданных")
        };

        /// <summary>
        /// Owns the two tooltips, so disposing it in Dispose releases them.
        /// </summary>
        private IContainer components;
        private Button buttonOK;
        private Button buttonCancel;
        private TextBox textBoxInternalRegistrationNumber;
        private NullableDateTimePicker nullableDateTimePickerInternalRegistrationDate;
        private NullableDateTimePicker nullableDateTimePickerStartDate;
        private Button buttonSignaturePath;
        private TextBox textBoxSignaturePath;
        private TextBox textBoxAccessMode;
        private TextBox textBoxUuid;
        private Label labelInternalRegistrationDate;
        private Label labelViewType;
        private Label labelInternalRegistrationNumber;
        private Label labelStartDate;
        private Label labelSignaturePath;
        private Label labelFilePath;
        private Label labelAccessMode;
        private Label labelUuid;
        private ComboBox comboBoxViewType;
        private Button buttonFilePath;
        private TextBox textBoxFilePath;
        private ToolTip toolTipSignaturePath;
        private ToolTip toolTipFilePath;
        private Label labelName;
        private TextBox textBoxName;

        /// <summary>
        /// InitializeComponent must run before Initialize, because Initialize sets properties on
        /// controls that InitializeComponent creates.
        /// </summary>
        public AddMchdForm(IEnumerable<string> names)
        {
            _names = names;
            InitializeComponent();
            Initialize();
        }

        /// <summary>
        /// Intended to be read after the dialog closed with OK. FileName keeps only the last path
        /// part, e.g. C:\docs\a.xml gives a.xml, and is empty when no file was chosen. The view
        /// type comes from the Key of the selected pair.
        /// </summary>
        public Mchd GetSettings() => new Mchd
        {
            Name = textBoxName.Text,
            Uuid = textBoxUuid.Text,
            AccessMode = textBoxAccessMode.Text,
            FileName = !string.IsNullOrEmpty(textBoxFilePath.Text)
                ? System.IO.Path.GetFileName(textBoxFilePath.Text)
                : string.Empty,
            FilePath = textBoxFilePath.Text,
            SignaturePath = textBoxSignaturePath.Text,
            StartDate = nullableDateTimePickerStartDate.GetValue(),
            InternalRegistrationNumber = textBoxInternalRegistrationNumber.Text,
            InternalRegistrationDate = nullableDateTimePickerInternalRegistrationDate.GetValue(),
            MchdViewType = (MchdViewType) comboBoxViewType.SelectedValue
        };

        /// <summary>
        /// The Cancel button also carries DialogResult.Cancel from the designer; this handler sets
        /// it again and closes.
        /// </summary>
        private void ButtonCancelClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void ButtonFilePathClick(object sender, EventArgs e)
        {
            var dialog = new OpenFileDialog();
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // Assigning the text raises TextChanged, which refreshes the file-path tooltip
                    // inside this try.
                    textBoxFilePath.Text = dialog.FileName;
                }
                catch (Exception ex)
                {
                    var errorMessage = "Не удалось получить наименование файла МЧД, путь к файлу: " + dialog.FileName + ".";
                    Logger.Error(errorMessage, ex, true);
                    MessageBox.Show(errorMessage, "Внимание!", MessageBoxButtons.OK);
                }
            }
        }

        private void ButtonOkClick(object sender, EventArgs e)
        {
            // The && means ValidateFields runs only when every required field is filled, so its
            // File.Exists checks never see an empty path in file mode.
            if (CheckRequiredFields() && ValidateFields())
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void ButtonSignaturePathClick(object sender, EventArgs e)
        {
            var dialog = new OpenFileDialog();
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                textBoxSignaturePath.Text = dialog.FileName;
            }
        }

        /// <summary>
        /// Lists all missing fields in one warning, except for name problems. An empty name is
        /// added to the list, but the reserved name or a duplicate shows its own warning and
        /// returns false at once, skipping the other checks.
        /// </summary>
        private bool CheckRequiredFields()
        {
            var result = true;
            var str = new StringBuilder();
            str.AppendLine("В настройках машиночитаемой доверенности требуется заполнить поля:");

            // The trimmed name is written back to the text box, so GetSettings returns the trimmed
            // value.
            var name = textBoxName.Text = textBoxName.Text.Trim();

            if (string.IsNullOrWhiteSpace(name))
            {
                str.AppendLine("Наименование");
                result = false;
            }
            else
            {
                if (name == "Не использовать")
                {
                    MessageBox.Show("Наименование 'Не использовать' нельзя использовать",
                        "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                // Exact, case-sensitive comparison: "Name" and "name" count as different.
                if (_names.Any(x => x == name))
                {
                    MessageBox.Show("Наименование должно быть уникальным",
                        "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }

            if (string.IsNullOrWhiteSpace(textBoxUuid.Text))
            {
                str.AppendLine("Идентификатор доверенности");
                result = false;
            }

            var currentMchdViewType = (MchdViewType) comboBoxViewType.SelectedValue;

            // Only the fields of the selected mode are required; the inputs of the other mode may
            // stay empty.
            if (currentMchdViewType == MchdViewType.File)
            {
                if (string.IsNullOrWhiteSpace(textBoxFilePath.Text))
                {
                    str.AppendLine("Доверенность в виде файла");
                    result = false;
                }

                if (string.IsNullOrWhiteSpace(textBoxSignaturePath.Text))
                {
                    str.AppendLine("Подпись к доверенности в виде файла");
                    result = false;
                }
            }
            else if (currentMchdViewType == MchdViewType.Metadata && string.IsNullOrWhiteSpace(textBoxAccessMode.Text))
            {
                str.AppendLine("Сведения об информационной системе");
                result = false;
            }

            if (nullableDateTimePickerStartDate.GetValue() == null)
            {
                str.AppendLine("Дата начала действия");
                result = false;
            }

            if (!result)
            {
                MessageBox.Show(str.ToString(), "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            return result;
        }

        /// <summary>
        /// The optional parameters allow a direct call with no arguments. Each input group is
        /// enabled only when its mode is selected.
        /// </summary>
        private void ComboBoxViewTypeSelectedIndexChanged(object sender = null, EventArgs e = null)
        {
            labelFilePath.Enabled = textBoxFilePath.Enabled = buttonFilePath.Enabled =
                labelSignaturePath.Enabled = textBoxSignaturePath.Enabled = buttonSignaturePath.Enabled =
                    (MchdViewType) comboBoxViewType.SelectedValue == MchdViewType.File;

            labelAccessMode.Enabled = textBoxAccessMode.Enabled =
                (MchdViewType) comboBoxViewType.SelectedValue == MchdViewType.Metadata;
        }

        /// <summary>
        /// Both path boxes are read-only and narrower than the others, so the tooltip shows the
        /// full path. This sets the initial tooltips; the TextChanged handlers keep them current.
        /// </summary>
        private void CreateTooltips()
        {
            toolTipFilePath.SetToolTip(textBoxFilePath, textBoxFilePath.Text);
            toolTipSignaturePath.SetToolTip(textBoxSignaturePath, textBoxSignaturePath.Text);
        }

        private void Initialize()
        {            
            // Replaces the DateTime.Today that InitializeComponent assigns to both pickers.
            nullableDateTimePickerStartDate.Value = DateTime.MinValue;
            nullableDateTimePickerInternalRegistrationDate.Value = DateTime.MinValue;
            // nameof yields "Value" and "Key" whatever the type arguments. Both members are set
            // before DataSource so the items bind with the right display text and value.
            comboBoxViewType.DisplayMember = nameof(KeyValuePair<int, string>.Value);
            comboBoxViewType.ValueMember = nameof(KeyValuePair<int, string>.Key);
            comboBoxViewType.DataSource = _viewTypes;
            CreateTooltips();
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
        /// Runs after CheckRequiredFields. The identifier length is counted on the raw text, so
        /// surrounding spaces count toward the 36. In Metadata mode the file paths are not checked.
        /// </summary>
        private bool ValidateFields()
        {
            var result = true;
            var str = new StringBuilder();

            if (textBoxUuid.Text.Length != UuidLength)
            {
                str.AppendLine($"Неверная длина идентификатора машиночитаемой доверенности - должна быть {UuidLength} символов.");
                result = false;
            }

            if ((MchdViewType) comboBoxViewType.SelectedValue == MchdViewType.File)
            {
                if (!System.IO.File.Exists(textBoxFilePath.Text))
                {
                    str.AppendLine("Доверенность в виде файла не найдена: " + textBoxFilePath.Text + ".");
                    result = false;
                }

                if (!System.IO.File.Exists(textBoxSignaturePath.Text))
                {
                    str.AppendLine("Подпись доверенности в виде файла не найдена: " + textBoxSignaturePath.Text + ".");
                    result = false;
                }
            }

            if (!result)
            {
                MessageBox.Show(str.ToString(), "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            return result;
        }

        /// <summary>
        /// Disposes the components container, which owns the tooltips, before the base form's
        /// disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and places every control and wires the click, TextChanged and
        /// SelectedIndexChanged handlers this class relies on.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddMchdForm));
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.textBoxInternalRegistrationNumber = new System.Windows.Forms.TextBox();
            this.nullableDateTimePickerInternalRegistrationDate = new global::CourierPlatform.UI.Custom.NullableDateTimePicker();
            this.nullableDateTimePickerStartDate = new global::CourierPlatform.UI.Custom.NullableDateTimePicker();
            this.buttonSignaturePath = new System.Windows.Forms.Button();
            this.textBoxSignaturePath = new System.Windows.Forms.TextBox();
            this.textBoxAccessMode = new System.Windows.Forms.TextBox();
            this.textBoxUuid = new System.Windows.Forms.TextBox();
            this.labelInternalRegistrationDate = new System.Windows.Forms.Label();
            this.labelViewType = new System.Windows.Forms.Label();
            this.labelInternalRegistrationNumber = new System.Windows.Forms.Label();
            this.labelStartDate = new System.Windows.Forms.Label();
            this.labelSignaturePath = new System.Windows.Forms.Label();
            this.labelFilePath = new System.Windows.Forms.Label();
            this.labelAccessMode = new System.Windows.Forms.Label();
            this.labelUuid = new System.Windows.Forms.Label();
            this.comboBoxViewType = new System.Windows.Forms.ComboBox();
            this.buttonFilePath = new System.Windows.Forms.Button();
            this.textBoxFilePath = new System.Windows.Forms.TextBox();
            this.toolTipSignaturePath = new System.Windows.Forms.ToolTip(this.components);
            this.toolTipFilePath = new System.Windows.Forms.ToolTip(this.components);
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.Location = new System.Drawing.Point(341, 294);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(87, 23);
            this.buttonOK.TabIndex = 7;
            this.buttonOK.Text = "ОК";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.ButtonOkClick);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(439, 294);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(87, 23);
            this.buttonCancel.TabIndex = 8;
            this.buttonCancel.Text = "Отмена";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.ButtonCancelClick);
            // 
            // textBoxInternalRegistrationNumber
            // 
            this.textBoxInternalRegistrationNumber.Location = new System.Drawing.Point(254, 226);
            this.textBoxInternalRegistrationNumber.Margin = new System.Windows.Forms.Padding(7, 10, 7, 10);
            this.textBoxInternalRegistrationNumber.Name = "textBoxInternalRegistrationNumber";
            this.textBoxInternalRegistrationNumber.Size = new System.Drawing.Size(271, 21);
            this.textBoxInternalRegistrationNumber.TabIndex = 104;
            // 
            // nullableDateTimePickerInternalRegistrationDate
            // 
            this.nullableDateTimePickerInternalRegistrationDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.nullableDateTimePickerInternalRegistrationDate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.nullableDateTimePickerInternalRegistrationDate.Location = new System.Drawing.Point(254, 256);
            this.nullableDateTimePickerInternalRegistrationDate.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.nullableDateTimePickerInternalRegistrationDate.Name = "nullableDateTimePickerInternalRegistrationDate";
            this.nullableDateTimePickerInternalRegistrationDate.Size = new System.Drawing.Size(271, 20);
            this.nullableDateTimePickerInternalRegistrationDate.TabIndex = 103;
            this.nullableDateTimePickerInternalRegistrationDate.Value = System.DateTime.Today;
            // 
            // nullableDateTimePickerStartDate
            // 
            this.nullableDateTimePickerStartDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.nullableDateTimePickerStartDate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.nullableDateTimePickerStartDate.Location = new System.Drawing.Point(254, 196);
            this.nullableDateTimePickerStartDate.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.nullableDateTimePickerStartDate.Name = "nullableDateTimePickerStartDate";
            this.nullableDateTimePickerStartDate.Size = new System.Drawing.Size(271, 20);
            this.nullableDateTimePickerStartDate.TabIndex = 102;
            this.nullableDateTimePickerStartDate.Value = System.DateTime.Today;
            // 
            // buttonSignaturePath
            // 
            this.buttonSignaturePath.Location = new System.Drawing.Point(445, 164);
            this.buttonSignaturePath.Margin = new System.Windows.Forms.Padding(7, 10, 7, 10);
            this.buttonSignaturePath.Name = "buttonSignaturePath";
            this.buttonSignaturePath.Size = new System.Drawing.Size(80, 23);
            this.buttonSignaturePath.TabIndex = 101;
            this.buttonSignaturePath.Text = "Выбрать";
            this.buttonSignaturePath.UseVisualStyleBackColor = true;
            this.buttonSignaturePath.Click += new System.EventHandler(this.ButtonSignaturePathClick);
            // 
            // textBoxSignaturePath
            // 
            this.textBoxSignaturePath.Location = new System.Drawing.Point(254, 166);
            this.textBoxSignaturePath.Margin = new System.Windows.Forms.Padding(7, 10, 7, 10);
            this.textBoxSignaturePath.Name = "textBoxSignaturePath";
            this.textBoxSignaturePath.ReadOnly = true;
            this.textBoxSignaturePath.Size = new System.Drawing.Size(183, 21);
            this.textBoxSignaturePath.TabIndex = 100;
            this.textBoxSignaturePath.TextChanged += new System.EventHandler(this.TextBoxSignaturePathTextChanged);
            // 
            // textBoxAccessMode
            // 
            this.textBoxAccessMode.Location = new System.Drawing.Point(254, 106);
            this.textBoxAccessMode.Margin = new System.Windows.Forms.Padding(7, 10, 7, 10);
            this.textBoxAccessMode.Name = "textBoxAccessMode";
            this.textBoxAccessMode.Size = new System.Drawing.Size(271, 21);
            this.textBoxAccessMode.TabIndex = 99;
            // 
            // textBoxUuid
            // 
            this.textBoxUuid.Location = new System.Drawing.Point(254, 76);
            this.textBoxUuid.Margin = new System.Windows.Forms.Padding(7, 10, 7, 10);
            this.textBoxUuid.Name = "textBoxUuid";
            this.textBoxUuid.Size = new System.Drawing.Size(271, 21);
            this.textBoxUuid.TabIndex = 98;
            // 
            // labelInternalRegistrationDate
            // 
            this.labelInternalRegistrationDate.AutoSize = true;
            this.labelInternalRegistrationDate.Location = new System.Drawing.Point(14, 259);
            this.labelInternalRegistrationDate.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelInternalRegistrationDate.Name = "labelInternalRegistrationDate";
            this.labelInternalRegistrationDate.Size = new System.Drawing.Size(183, 13);
            this.labelInternalRegistrationDate.TabIndex = 97;
            this.labelInternalRegistrationDate.Text = "Дата внутренней регистрации";
            // 
            // labelViewType
            // 
            this.labelViewType.AutoSize = true;
            this.labelViewType.Location = new System.Drawing.Point(14, 49);
            this.labelViewType.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelViewType.Name = "labelViewType";
            this.labelViewType.Size = new System.Drawing.Size(143, 13);
            this.labelViewType.TabIndex = 96;
            this.labelViewType.Text = "Способ представления";
            // 
            // labelInternalRegistrationNumber
            // 
            this.labelInternalRegistrationNumber.AutoSize = true;
            this.labelInternalRegistrationNumber.Location = new System.Drawing.Point(13, 229);
            this.labelInternalRegistrationNumber.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelInternalRegistrationNumber.Name = "labelInternalRegistrationNumber";
            this.labelInternalRegistrationNumber.Size = new System.Drawing.Size(222, 13);
            this.labelInternalRegistrationNumber.TabIndex = 95;
            this.labelInternalRegistrationNumber.Text = "Внутренний регистрационный номер";
            // 
            // labelStartDate
            // 
            this.labelStartDate.AutoSize = true;
            this.labelStartDate.Location = new System.Drawing.Point(13, 199);
            this.labelStartDate.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelStartDate.Name = "labelStartDate";
            this.labelStartDate.Size = new System.Drawing.Size(138, 13);
            this.labelStartDate.TabIndex = 94;
            this.labelStartDate.Text = "Дата начала действия";
            // 
            // labelSignaturePath
            // 
            this.labelSignaturePath.AutoSize = true;
            this.labelSignaturePath.Location = new System.Drawing.Point(13, 169);
            this.labelSignaturePath.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelSignaturePath.Name = "labelSignaturePath";
            this.labelSignaturePath.Size = new System.Drawing.Size(239, 13);
            this.labelSignaturePath.TabIndex = 93;
            this.labelSignaturePath.Text = "Подпись к доверенности в виде файла";
            // 
            // labelFilePath
            // 
            this.labelFilePath.AutoSize = true;
            this.labelFilePath.Location = new System.Drawing.Point(13, 139);
            this.labelFilePath.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelFilePath.Name = "labelFilePath";
            this.labelFilePath.Size = new System.Drawing.Size(174, 13);
            this.labelFilePath.TabIndex = 92;
            this.labelFilePath.Text = "Доверенность в виде файла";
            // 
            // labelAccessMode
            // 
            this.labelAccessMode.AutoSize = true;
            this.labelAccessMode.Location = new System.Drawing.Point(13, 109);
            this.labelAccessMode.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelAccessMode.Name = "labelAccessMode";
            this.labelAccessMode.Size = new System.Drawing.Size(238, 13);
            this.labelAccessMode.TabIndex = 91;
            this.labelAccessMode.Text = "Сведения об информационной системе";
            // 
            // labelUuid
            // 
            this.labelUuid.AutoSize = true;
            this.labelUuid.Location = new System.Drawing.Point(13, 79);
            this.labelUuid.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelUuid.Name = "labelUuid";
            this.labelUuid.Size = new System.Drawing.Size(184, 13);
            this.labelUuid.TabIndex = 90;
            this.labelUuid.Text = "Идентификатор доверенности";
            // 
            // comboBoxViewType
            // 
            this.comboBoxViewType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxViewType.FormattingEnabled = true;
            this.comboBoxViewType.Location = new System.Drawing.Point(254, 46);
            this.comboBoxViewType.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.comboBoxViewType.MaxDropDownItems = 2;
            this.comboBoxViewType.Name = "comboBoxViewType";
            this.comboBoxViewType.Size = new System.Drawing.Size(271, 21);
            this.comboBoxViewType.TabIndex = 89;
            this.comboBoxViewType.SelectedIndexChanged += new System.EventHandler(this.ComboBoxViewTypeSelectedIndexChanged);
            // 
            // buttonFilePath
            // 
            this.buttonFilePath.Location = new System.Drawing.Point(445, 134);
            this.buttonFilePath.Margin = new System.Windows.Forms.Padding(7, 10, 7, 10);
            this.buttonFilePath.Name = "buttonFilePath";
            this.buttonFilePath.Size = new System.Drawing.Size(80, 23);
            this.buttonFilePath.TabIndex = 88;
            this.buttonFilePath.Text = "Выбрать";
            this.buttonFilePath.UseVisualStyleBackColor = true;
            this.buttonFilePath.Click += new System.EventHandler(this.ButtonFilePathClick);
            // 
            // textBoxFilePath
            // 
            this.textBoxFilePath.Location = new System.Drawing.Point(254, 136);
            this.textBoxFilePath.Margin = new System.Windows.Forms.Padding(7, 10, 7, 10);
            this.textBoxFilePath.Name = "textBoxFilePath";
            this.textBoxFilePath.ReadOnly = true;
            this.textBoxFilePath.Size = new System.Drawing.Size(183, 21);
            this.textBoxFilePath.TabIndex = 87;
            this.textBoxFilePath.TextChanged += new System.EventHandler(this.TextBoxFilePathTextChanged);
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(14, 19);
            this.labelName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(92, 13);
            this.labelName.TabIndex = 105;
            this.labelName.Text = "Наименование";
            // 
            // textBoxName
            // 
            this.textBoxName.Location = new System.Drawing.Point(254, 16);
            this.textBoxName.Margin = new System.Windows.Forms.Padding(7, 10, 7, 10);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(271, 21);
            this.textBoxName.TabIndex = 106;
            // 
            // AddMchdForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(537, 329);
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.textBoxInternalRegistrationNumber);
            this.Controls.Add(this.nullableDateTimePickerInternalRegistrationDate);
            this.Controls.Add(this.nullableDateTimePickerStartDate);
            this.Controls.Add(this.buttonSignaturePath);
            this.Controls.Add(this.textBoxSignaturePath);
            this.Controls.Add(this.textBoxAccessMode);
            this.Controls.Add(this.textBoxUuid);
            this.Controls.Add(this.labelInternalRegistrationDate);
            this.Controls.Add(this.labelViewType);
            this.Controls.Add(this.labelInternalRegistrationNumber);
            this.Controls.Add(this.labelStartDate);
            this.Controls.Add(this.labelSignaturePath);
            this.Controls.Add(this.labelFilePath);
            this.Controls.Add(this.labelAccessMode);
            this.Controls.Add(this.labelUuid);
            this.Controls.Add(this.comboBoxViewType);
            this.Controls.Add(this.buttonFilePath);
            this.Controls.Add(this.textBoxFilePath);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddMchdForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Настройки добавления машиночитаемой доверенности";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
