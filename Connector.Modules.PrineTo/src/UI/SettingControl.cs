/*
 * Lets a user edit a settings object. Init stores the caller's object and copies its values into
 * the controls. Each folder button opens a folder picker and writes the chosen path into both the
 * object and a read-only text box. GetSettings copies the control values back into that same
 * object and returns it. The Activate check box enables or disables every folder box and button.
 * Init must run before GetSettings or any folder button, since those read the stored object.
 */
using System;
using System.Windows.Forms;

namespace Connector.Modules.PrineTo.UI
{
    public partial class SettingControl : UserControl
    {
        /// <summary>
        /// Set only by Init and held by reference, so edits made through this field reach the
        /// caller's object.
        /// </summary>
        private PrineToSettings _setting;

        public SettingControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Получить значения настроек
        /// </summary>
        public PrineToSettings GetSettings()
        {
            // Writes into the object given to Init rather than a new one, so the caller sees the
            // change even without using the return value.
            _setting.EnableProcess = checkBoxEnable.Checked;
            _setting.AperakFolder = textBoxAperakFolder.Text;
            _setting.ProductsFolder = textBoxProductsFolder.Text;
            _setting.ServicesFolder = textBoxServicesFolder.Text;
            _setting.StatusFolder = textBoxStatusFolder.Text;
            return _setting;
        }

        /// <summary>
        /// Установить настройки
        /// </summary>
        /// <param name="setting"></param>
        public void Init(PrineToSettings setting)
        {
            _setting = setting;
            LoadSettings();
        }

        /// <summary>
        /// Загрузка настроек
        /// </summary>
        private void LoadSettings()
        {
            checkBoxEnable.Checked = _setting.EnableProcess;
            // Setting Checked raises CheckedChanged only when the value differs, so these lines
            // set the buttons even when the event does not run, for example EnableProcess false on
            // a freshly created, unchecked box.
            buttonAperakFolder.Enabled = checkBoxEnable.Checked;
            buttonProductsFolder.Enabled = checkBoxEnable.Checked;
            buttonServicesFolder.Enabled = checkBoxEnable.Checked;
            buttonStatusFolder.Enabled = checkBoxEnable.Checked;
            // The text boxes are read-only, so apart from the folder dialogs these lines are their
            // only source of text.
            textBoxAperakFolder.Text = _setting.AperakFolder;
            textBoxProductsFolder.Text = _setting.ProductsFolder;
            textBoxServicesFolder.Text = _setting.ServicesFolder;
            textBoxStatusFolder.Text = _setting.StatusFolder;
        }

        /// <summary>
        ///  Выбор папки с аперакми
        /// </summary>
        private void AperakFolderClick(object sender, EventArgs e)
        {
            var folderBrowserDialog = new FolderBrowserDialog();
            // Cancel or closing the dialog leaves both the setting and the text box unchanged.
            if (folderBrowserDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // The path is stored in the object right away, and the text box mirrors it, so a later
            // GetSettings reads back the same path.
            _setting.AperakFolder = folderBrowserDialog.SelectedPath;
            textBoxAperakFolder.Text = _setting.AperakFolder;
        }
        /// <summary>
        /// Выбор папки с ЭДО с поставщиками товаров
        /// </summary>
        private void ProductsFolderClick(object sender, EventArgs e)
        {
            var folderBrowserDialog = new FolderBrowserDialog();
            if (folderBrowserDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            _setting.ProductsFolder = folderBrowserDialog.SelectedPath;
            textBoxProductsFolder.Text = _setting.ProductsFolder;
        }

        /// <summary>
        /// Выбор папки с ЭДО с поставщиками услуг
        /// </summary>
        private void ServicesFolderClick(object sender, EventArgs e)
        {
            var folderBrowserDialog = new FolderBrowserDialog();
            if (folderBrowserDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            _setting.ServicesFolder = folderBrowserDialog.SelectedPath;
            textBoxServicesFolder.Text = _setting.ServicesFolder;
        }

        /// <summary>
        /// Событие нажатия на галочку "Активировать"
        /// </summary>
        private void CheckBoxEnableCheckedChanged(object sender, EventArgs e)
        {
            // Checking enables every folder box and button; unchecking disables them all, so no
            // folder can be picked until the box is checked again.
            textBoxAperakFolder.Enabled = checkBoxEnable.Checked;
            textBoxProductsFolder.Enabled = checkBoxEnable.Checked;
            textBoxServicesFolder.Enabled = checkBoxEnable.Checked;
            textBoxStatusFolder.Enabled = checkBoxEnable.Checked;
            buttonAperakFolder.Enabled = checkBoxEnable.Checked;
            buttonProductsFolder.Enabled = checkBoxEnable.Checked;
            buttonServicesFolder.Enabled = checkBoxEnable.Checked;
            buttonStatusFolder.Enabled = checkBoxEnable.Checked;
        }

        /// <summary>
        /// Выбор папки с ЭДО с статусными сообщениями
        /// </summary>
        private void StatusesFolder(object sender, EventArgs e)
        {
            // Same flow as the other folder handlers, applied to the status folder.
            var folderBrowserDialog = new FolderBrowserDialog();
            if (folderBrowserDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            _setting.StatusFolder = folderBrowserDialog.SelectedPath;
            textBoxStatusFolder.Text = _setting.StatusFolder;
        }
    }
}
