/*
 * WinForms control for viewing and editing the module settings. The constructor builds the
 * controls, loads settings through Helper using the client wrapper, copies them into the controls
 * and then calls the decorator's InitSettings. GetSettings reads the current control state back
 * into a new settings object and carries over only FilePath from the loaded settings. Check-box
 * handlers enable or disable the related path boxes and folder buttons. Clicking the mask box
 * shows a tooltip that explains the placeholders.
 */
using Connector.Common;
using Connector.Modules.Belritro.Core;
using ILogger = Connector.Modules.Belritro.Core.ILogger;
using Connector.Modules.Belritro.Core.Upload;
using Connector.Modules.Belritro.Settings;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace Connector.Modules.Belritro.UI
{
    /// <summary>
    /// Элемент управления настройками модуля
    /// </summary>
    public class SettingControl : UserControl
    {
        private readonly ILogger _logger;
        /// <summary>
        /// Loaded once in the constructor. After that, only FilePath is read from it, by
        /// GetSettings.
        /// </summary>
        private readonly IBelritroSettings _setting;

        private IContainer components;
        private CheckBox checkBoxAperakEnabled;
        private Label labelAperak;
        private TextBox textBoxAperakPath;
        private Button buttonAperak;
        private GroupBox groupBoxAperak;
        private GroupBox groupBoxDivergenceAct;
        private TextBox textBoxDivergenceActPath;
        private CheckBox checkBoxDivergenceActEnabled;
        private Label labelDivergenceAct;
        private Button buttonDivergenceAct;
        private CheckBox checkBoxEnabled;
        private TextBox textBoxDivergenceActMask;
        private Label labelDivergenceActMask;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="SettingControl"/>.
        /// </summary>
        /// <param name="settingsDecorator"></param>
        /// <param name="logger">Логгер</param>
        /// <param name="clientWrapper">Клиент</param>
        public SettingControl(ISettingsDecorator settingsDecorator, ILogger logger, IClientWrapper clientWrapper)
        {
            // Must come before LoadSettings, because LoadSettings writes into controls that exist
            // only after this call.
            InitializeComponent();
            _logger = logger;

            _setting = Helper.LoadSettings(clientWrapper);
            // Setting Checked raises CheckedChanged only when the value actually changes. The
            // enable state of the path boxes and buttons therefore comes from whichever handlers
            // fire during LoadSettings.
            LoadSettings();

            settingsDecorator.InitSettings();
        }

        /// <summary>
        /// Возвращает настройки объекта
        /// </summary>
        public IBelritroSettings GetSettings() => new BelritroSettings() { FilePath = _setting.FilePath, BelritroFileSettings = GetFileSettings() };

        /// <summary>
        /// The path box is read-only, so once this enables it, the folder button is the only way to
        /// change the path.
        /// </summary>
        private void CheckBoxAperakEnableCheckedChanged(object sender, EventArgs e)
        {
            var enabled = checkBoxAperakEnabled.Checked;
            textBoxAperakPath.Enabled = enabled;
            buttonAperak.Enabled = enabled;
        }

        private void CheckBoxDivergenceActEnabledCheckedChanged(object sender, EventArgs e)
        {
            var enable = checkBoxDivergenceActEnabled.Checked;
            textBoxDivergenceActPath.Enabled = enable;
            buttonDivergenceAct.Enabled = enable;
        }

        /// <summary>
        /// Toggles both sections' check boxes, path boxes and buttons at once, whatever each
        /// section check box shows. The mask box is left as it is.
        /// </summary>
        private void CheckBoxEnabledCheckedChanged(object sender, EventArgs e)
        {
            var enabled = checkBoxEnabled.Checked;
            checkBoxAperakEnabled.Enabled = enabled;
            textBoxAperakPath.Enabled = enabled;
            buttonAperak.Enabled = enabled;

            checkBoxDivergenceActEnabled.Enabled = enabled;
            textBoxDivergenceActPath.Enabled = enabled;
            buttonDivergenceAct.Enabled = enabled;
        }

        /// <summary>
        /// Builds new objects from the controls on every call. Directories are kept even for
        /// unchecked sections, and the mask is taken exactly as typed.
        /// </summary>
        private BelritroFileSettings GetFileSettings() =>
            new BelritroFileSettings
            {
                Enabled = checkBoxEnabled.Checked,
                Aperak = new AperakSettings { Enabled = checkBoxAperakEnabled.Checked, Directory = textBoxAperakPath.Text },
                DivergenceAct = new DivergenceActSettings
                {
                    Enabled = checkBoxDivergenceActEnabled.Checked,
                    Directory = textBoxDivergenceActPath.Text,
                    Mask = textBoxDivergenceActMask.Text,
                }
            };

        /// <summary>
        /// Throws if BelritroFileSettings, Aperak or DivergenceAct is null. The property
        /// initializers prevent that only for objects built through their constructors.
        /// </summary>
        private void LoadSettings()
        {
            // The log line is written before any control is changed.
            _logger.Write($"Настройки модуля файл [{_setting.BelritroFileSettings}].");
            // Set before the section check boxes, so a section handler that fires afterwards
            // decides its own path box and button state.
            checkBoxEnabled.Checked = _setting.BelritroFileSettings.Enabled;

            checkBoxAperakEnabled.Checked = _setting.BelritroFileSettings.Aperak.Enabled;
            textBoxAperakPath.Text = _setting.BelritroFileSettings.Aperak.Directory;

            checkBoxDivergenceActEnabled.Checked = _setting.BelritroFileSettings.DivergenceAct.Enabled;
            textBoxDivergenceActPath.Text = _setting.BelritroFileSettings.DivergenceAct.Directory;
            textBoxDivergenceActMask.Text = _setting.BelritroFileSettings.DivergenceAct.Mask;
        }

        /// <summary>
        /// If the dialog is cancelled, the previous path stays. The using block disposes the dialog
        /// either way.
        /// </summary>
        private void SelectAperakFolder(object sender, EventArgs e)
        {
            using (var dialog = new FolderBrowserDialog())
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    textBoxAperakPath.Text = dialog.SelectedPath;
                }
            }
        }

        private void SelectDivergenceActFolder(object sender, EventArgs e)
        {
            using (var dialog = new FolderBrowserDialog())
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    textBoxDivergenceActPath.Text = dialog.SelectedPath;
                }
            }
        }

        /// <summary>
        /// Builds help text that lists each placeholder in braces with its meaning and, for dates,
        /// the format. It shows the text at offset (0, 20) from the box for VisibleTime
        /// milliseconds, 5000 ms here, and creates a new ToolTip on each click.
        /// </summary>
        private void TextBoxDivergenceActMaskMouseClick(object sender, EventArgs e)
        {
            // The cast relies on this handler being attached only to a TextBox.
            // InitializeComponent attaches it to the mask box.
            var box = (TextBox)sender;
            var sb = new StringBuilder();
            sb.AppendLine($"Маски должны быть разделены двумя нижними подчеркиваниями: {DivergenceActSettings.Delimiter}");
            sb.AppendLine(string.Empty);
            sb.AppendLine($"{{{NotStructMask.Inn}}} - ИНН получателя");
            sb.AppendLine($"{{{NotStructMask.Kpp}}} - КПП получателя");
            sb.AppendLine($"{{{NotStructMask.TypeCode}}} - Код типа документа");
            sb.AppendLine($"{{{NotStructMask.UpdNumber}}} - Номер УПД");
            sb.AppendLine($"{{{NotStructMask.UpdDate}}} - Дата УПД, формат - {DivergenceActSettings.FormatDate}");
            sb.AppendLine($"{{{NotStructMask.Number}}} - Номер документа");
            sb.AppendLine($"{{{NotStructMask.Date}}} - Дата документа, формат - {DivergenceActSettings.FormatDate}");
            sb.AppendLine($"{{{NotStructMask.Trash}}} - произвольные символы");
            sb.AppendLine(string.Empty);

            var tip = new ToolTip();
            tip.Show(sb.ToString(), box, 0, 20, DivergenceActSettings.VisibleTime);
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on an explicit dispose and only when it exists. The
            // base call handles the child controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls, places the master check box above the aperak and divergence-act
        /// group boxes and wires the handlers. Path boxes and folder buttons start disabled, and
        /// path boxes are read-only. Layout is suspended while the properties are set and resumed
        /// at the end.
        /// </summary>
        private void InitializeComponent()
        {
            checkBoxAperakEnabled = new CheckBox();
            labelAperak = new Label();
            textBoxAperakPath = new TextBox();
            buttonAperak = new Button();
            groupBoxAperak = new GroupBox();
            groupBoxDivergenceAct = new GroupBox();
            textBoxDivergenceActMask = new TextBox();
            labelDivergenceActMask = new Label();
            textBoxDivergenceActPath = new TextBox();
            checkBoxDivergenceActEnabled = new CheckBox();
            labelDivergenceAct = new Label();
            buttonDivergenceAct = new Button();
            checkBoxEnabled = new CheckBox();
            groupBoxAperak.SuspendLayout();
            groupBoxDivergenceAct.SuspendLayout();
            SuspendLayout();
            // 
            // checkBoxAperakEnabled
            // 
            checkBoxAperakEnabled.AutoSize = true;
            checkBoxAperakEnabled.Location = new Point(18, 25);
            checkBoxAperakEnabled.Name = "checkBoxAperakEnabled";
            checkBoxAperakEnabled.Size = new Size(97, 17);
            checkBoxAperakEnabled.TabIndex = 0;
            checkBoxAperakEnabled.Text = "Активировать";
            checkBoxAperakEnabled.UseVisualStyleBackColor = true;
            checkBoxAperakEnabled.CheckedChanged += CheckBoxAperakEnableCheckedChanged;
            // 
            // labelAperak
            // 
            labelAperak.AutoSize = true;
            labelAperak.Location = new Point(15, 58);
            labelAperak.Name = "labelAperak";
            labelAperak.Size = new Size(48, 13);
            labelAperak.TabIndex = 31;
            labelAperak.Text = "Каталог";
            // 
            // textBoxAperakPath
            // 
            textBoxAperakPath.Enabled = false;
            textBoxAperakPath.Location = new Point(69, 55);
            textBoxAperakPath.Name = "textBoxAperakPath";
            textBoxAperakPath.ReadOnly = true;
            textBoxAperakPath.Size = new Size(387, 20);
            textBoxAperakPath.TabIndex = 32;
            // 
            // buttonAperak
            // 
            buttonAperak.Enabled = false;
            buttonAperak.Location = new Point(462, 54);
            buttonAperak.Name = "buttonAperak";
            buttonAperak.Size = new Size(75, 22);
            buttonAperak.TabIndex = 33;
            buttonAperak.Text = "Выбрать";
            buttonAperak.UseVisualStyleBackColor = true;
            buttonAperak.Click += SelectAperakFolder;
            // 
            // groupBoxAperak
            // 
            groupBoxAperak.Controls.Add(textBoxAperakPath);
            groupBoxAperak.Controls.Add(checkBoxAperakEnabled);
            groupBoxAperak.Controls.Add(labelAperak);
            groupBoxAperak.Controls.Add(buttonAperak);
            groupBoxAperak.Location = new Point(15, 41);
            groupBoxAperak.Name = "groupBoxAperak";
            groupBoxAperak.Size = new Size(553, 89);
            groupBoxAperak.TabIndex = 48;
            groupBoxAperak.TabStop = false;
            groupBoxAperak.Text = "Настройки для апераков";
            // 
            // groupBoxDivergenceAct
            // 
            groupBoxDivergenceAct.Controls.Add(textBoxDivergenceActMask);
            groupBoxDivergenceAct.Controls.Add(labelDivergenceActMask);
            groupBoxDivergenceAct.Controls.Add(textBoxDivergenceActPath);
            groupBoxDivergenceAct.Controls.Add(checkBoxDivergenceActEnabled);
            groupBoxDivergenceAct.Controls.Add(labelDivergenceAct);
            groupBoxDivergenceAct.Controls.Add(buttonDivergenceAct);
            groupBoxDivergenceAct.Location = new Point(15, 149);
            groupBoxDivergenceAct.Name = "groupBoxDivergenceAct";
            groupBoxDivergenceAct.Size = new Size(553, 119);
            groupBoxDivergenceAct.TabIndex = 49;
            groupBoxDivergenceAct.TabStop = false;
            groupBoxDivergenceAct.Text = "Настройки ТОРГ-2";
            // 
            // textBoxDivergenceActMask
            // 
            textBoxDivergenceActMask.Location = new Point(137, 86);
            textBoxDivergenceActMask.Margin = new Padding(7, 10, 7, 10);
            textBoxDivergenceActMask.Name = "textBoxDivergenceActMask";
            textBoxDivergenceActMask.Size = new Size(400, 20);
            textBoxDivergenceActMask.TabIndex = 45;
            textBoxDivergenceActMask.MouseClick += TextBoxDivergenceActMaskMouseClick;
            // 
            // labelDivergenceActMask
            // 
            labelDivergenceActMask.AutoSize = true;
            labelDivergenceActMask.Location = new Point(16, 89);
            labelDivergenceActMask.Margin = new Padding(4, 3, 4, 3);
            labelDivergenceActMask.Name = "labelDivergenceActMask";
            labelDivergenceActMask.Size = new Size(110, 13);
            labelDivergenceActMask.TabIndex = 44;
            labelDivergenceActMask.Text = "Маска имени файла";
            labelDivergenceActMask.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // textBoxDivergenceActPath
            // 
            textBoxDivergenceActPath.Enabled = false;
            textBoxDivergenceActPath.Location = new Point(69, 55);
            textBoxDivergenceActPath.Name = "textBoxDivergenceActPath";
            textBoxDivergenceActPath.ReadOnly = true;
            textBoxDivergenceActPath.Size = new Size(387, 20);
            textBoxDivergenceActPath.TabIndex = 32;
            // 
            // checkBoxDivergenceActEnabled
            // 
            checkBoxDivergenceActEnabled.AutoSize = true;
            checkBoxDivergenceActEnabled.Location = new Point(18, 25);
            checkBoxDivergenceActEnabled.Name = "checkBoxDivergenceActEnabled";
            checkBoxDivergenceActEnabled.Size = new Size(97, 17);
            checkBoxDivergenceActEnabled.TabIndex = 0;
            checkBoxDivergenceActEnabled.Text = "Активировать";
            checkBoxDivergenceActEnabled.UseVisualStyleBackColor = true;
            checkBoxDivergenceActEnabled.CheckedChanged += CheckBoxDivergenceActEnabledCheckedChanged;
            // 
            // labelDivergenceAct
            // 
            labelDivergenceAct.AutoSize = true;
            labelDivergenceAct.Location = new Point(15, 58);
            labelDivergenceAct.Name = "labelDivergenceAct";
            labelDivergenceAct.Size = new Size(48, 13);
            labelDivergenceAct.TabIndex = 31;
            labelDivergenceAct.Text = "Каталог";
            // 
            // buttonDivergenceAct
            // 
            buttonDivergenceAct.Enabled = false;
            buttonDivergenceAct.Location = new Point(462, 54);
            buttonDivergenceAct.Name = "buttonDivergenceAct";
            buttonDivergenceAct.Size = new Size(75, 22);
            buttonDivergenceAct.TabIndex = 33;
            buttonDivergenceAct.Text = "Выбрать";
            buttonDivergenceAct.UseVisualStyleBackColor = true;
            buttonDivergenceAct.Click += SelectDivergenceActFolder;
            // 
            // checkBoxEnabled
            // 
            checkBoxEnabled.AutoSize = true;
            checkBoxEnabled.Location = new Point(15, 18);
            checkBoxEnabled.Name = "checkBoxEnabled";
            checkBoxEnabled.Size = new Size(97, 17);
            checkBoxEnabled.TabIndex = 34;
            checkBoxEnabled.Text = "Активировать";
            checkBoxEnabled.UseVisualStyleBackColor = true;
            checkBoxEnabled.CheckedChanged += CheckBoxEnabledCheckedChanged;
            // 
            // SettingControl
            // 
            BackColor = SystemColors.Window;
            Controls.Add(checkBoxEnabled);
            Controls.Add(groupBoxDivergenceAct);
            Controls.Add(groupBoxAperak);
            Name = "SettingControl";
            Size = new Size(588, 651);
            groupBoxAperak.ResumeLayout(false);
            groupBoxAperak.PerformLayout();
            groupBoxDivergenceAct.ResumeLayout(false);
            groupBoxDivergenceAct.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
