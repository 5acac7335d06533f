/*
 * Designer layout of the settings control. It holds an enable checkbox, a read-only aperak folder
 * box with a browse button, and a group of signer fields for the buyer title. It also holds the
 * sets that limit which enum values the two combo boxes offer.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Connector.Common.UpdAcceptInfo;
using Connector.Modules.Evnolin.UI.Settings;

namespace Connector.Modules.Evnolin.UI
{
    partial class SettingControl
    {
        /// <summary>
        ///     Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The tooltip was created with this container, so disposing it also releases toolTip1.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.checkBoxEnable = new System.Windows.Forms.CheckBox();
            this.labelAperak = new System.Windows.Forms.Label();
            this.textBoxAperakFolder = new System.Windows.Forms.TextBox();
            this.buttonAperakFolder = new System.Windows.Forms.Button();
            this.textBoxUpdAuthorityOrg = new System.Windows.Forms.TextBox();
            this.labelUpdAuthorityOrg = new System.Windows.Forms.Label();
            this.comboBoxUpdSignerStatus = new System.Windows.Forms.ComboBox();
            this.labelUpdSignerStatus = new System.Windows.Forms.Label();
            this.textBoxUpdAuthority = new System.Windows.Forms.TextBox();
            this.labelUpdAuthority = new System.Windows.Forms.Label();
            this.comboBoxUpdAuthorityScope = new System.Windows.Forms.ComboBox();
            this.labelUpdAuthorityScope = new System.Windows.Forms.Label();
            this.groupBoxUpd = new System.Windows.Forms.GroupBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groupBoxUpd.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBoxEnable
            // 
            this.checkBoxEnable.AutoSize = true;
            this.checkBoxEnable.Location = new System.Drawing.Point(18, 15);
            this.checkBoxEnable.Name = "checkBoxEnable";
            this.checkBoxEnable.Size = new System.Drawing.Size(97, 17);
            this.checkBoxEnable.TabIndex = 0;
            this.checkBoxEnable.Text = "Активировать";
            this.checkBoxEnable.UseVisualStyleBackColor = true;
            this.checkBoxEnable.CheckedChanged += new System.EventHandler(this.CheckBoxEnableCheckedChanged);
            // 
            // labelAperak
            // 
            this.labelAperak.AutoSize = true;
            this.labelAperak.Location = new System.Drawing.Point(15, 44);
            this.labelAperak.Name = "labelAperak";
            this.labelAperak.Size = new System.Drawing.Size(115, 13);
            this.labelAperak.TabIndex = 31;
            this.labelAperak.Text = "Каталог для APERAK";
            // 
            // textBoxAperakFolder
            // 
            this.textBoxAperakFolder.Enabled = false;
            this.textBoxAperakFolder.Location = new System.Drawing.Point(153, 40);
            this.textBoxAperakFolder.Name = "textBoxAperakFolder";
            this.textBoxAperakFolder.ReadOnly = true;
            this.textBoxAperakFolder.Size = new System.Drawing.Size(338, 20);
            this.textBoxAperakFolder.TabIndex = 32;
            // 
            // buttonAperakFolder
            // 
            this.buttonAperakFolder.Enabled = false;
            this.buttonAperakFolder.Location = new System.Drawing.Point(496, 39);
            this.buttonAperakFolder.Name = "buttonAperakFolder";
            this.buttonAperakFolder.Size = new System.Drawing.Size(75, 22);
            this.buttonAperakFolder.TabIndex = 33;
            this.buttonAperakFolder.Text = "Выбрать";
            this.buttonAperakFolder.UseVisualStyleBackColor = true;
            this.buttonAperakFolder.Click += new System.EventHandler(this.SelectAperakFolder);
            // 
            // textBoxUpdAuthorityOrg
            // 
            this.textBoxUpdAuthorityOrg.Location = new System.Drawing.Point(18, 172);
            this.textBoxUpdAuthorityOrg.MinimumSize = new System.Drawing.Size(200, 0);
            this.textBoxUpdAuthorityOrg.Name = "textBoxUpdAuthorityOrg";
            this.textBoxUpdAuthorityOrg.Size = new System.Drawing.Size(515, 20);
            this.textBoxUpdAuthorityOrg.TabIndex = 44;
            // 
            // labelUpdAuthorityOrg
            // 
            this.labelUpdAuthorityOrg.AutoSize = true;
            this.labelUpdAuthorityOrg.Location = new System.Drawing.Point(21, 157);
            this.labelUpdAuthorityOrg.Name = "labelUpdAuthorityOrg";
            this.labelUpdAuthorityOrg.Size = new System.Drawing.Size(195, 13);
            this.labelUpdAuthorityOrg.TabIndex = 43;
            this.labelUpdAuthorityOrg.Text = "Основания полномочий организации";
            // 
            // comboBoxUpdSignerStatus
            // 
            this.comboBoxUpdSignerStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxUpdSignerStatus.Enabled = false;
            this.comboBoxUpdSignerStatus.FormattingEnabled = true;
            this.comboBoxUpdSignerStatus.Location = new System.Drawing.Point(18, 82);
            this.comboBoxUpdSignerStatus.MinimumSize = new System.Drawing.Size(200, 0);
            this.comboBoxUpdSignerStatus.Name = "comboBoxUpdSignerStatus";
            this.comboBoxUpdSignerStatus.Size = new System.Drawing.Size(515, 21);
            this.comboBoxUpdSignerStatus.TabIndex = 42;
            this.comboBoxUpdSignerStatus.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.ComboBoxUpdSignerStatusDrawItem);
            // 
            // labelUpdSignerStatus
            // 
            this.labelUpdSignerStatus.AutoSize = true;
            this.labelUpdSignerStatus.Location = new System.Drawing.Point(21, 67);
            this.labelUpdSignerStatus.Name = "labelUpdSignerStatus";
            this.labelUpdSignerStatus.Size = new System.Drawing.Size(97, 13);
            this.labelUpdSignerStatus.TabIndex = 41;
            this.labelUpdSignerStatus.Text = "Статус работника";
            // 
            // textBoxUpdAuthority
            // 
            this.textBoxUpdAuthority.Location = new System.Drawing.Point(18, 127);
            this.textBoxUpdAuthority.MinimumSize = new System.Drawing.Size(200, 0);
            this.textBoxUpdAuthority.Name = "textBoxUpdAuthority";
            this.textBoxUpdAuthority.Size = new System.Drawing.Size(515, 20);
            this.textBoxUpdAuthority.TabIndex = 40;
            // 
            // labelUpdAuthority
            // 
            this.labelUpdAuthority.AutoSize = true;
            this.labelUpdAuthority.Location = new System.Drawing.Point(21, 112);
            this.labelUpdAuthority.Name = "labelUpdAuthority";
            this.labelUpdAuthority.Size = new System.Drawing.Size(127, 13);
            this.labelUpdAuthority.TabIndex = 39;
            this.labelUpdAuthority.Text = "Основания полномочий";
            // 
            // comboBoxUpdAuthorityScope
            // 
            this.comboBoxUpdAuthorityScope.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxUpdAuthorityScope.Enabled = false;
            this.comboBoxUpdAuthorityScope.FormattingEnabled = true;
            this.comboBoxUpdAuthorityScope.Location = new System.Drawing.Point(18, 37);
            this.comboBoxUpdAuthorityScope.MinimumSize = new System.Drawing.Size(200, 0);
            this.comboBoxUpdAuthorityScope.Name = "comboBoxUpdAuthorityScope";
            this.comboBoxUpdAuthorityScope.Size = new System.Drawing.Size(515, 21);
            this.comboBoxUpdAuthorityScope.TabIndex = 38;
            // 
            // labelUpdAuthorityScope
            // 
            this.labelUpdAuthorityScope.AutoSize = true;
            this.labelUpdAuthorityScope.Location = new System.Drawing.Point(21, 22);
            this.labelUpdAuthorityScope.Name = "labelUpdAuthorityScope";
            this.labelUpdAuthorityScope.Size = new System.Drawing.Size(114, 13);
            this.labelUpdAuthorityScope.TabIndex = 37;
            this.labelUpdAuthorityScope.Text = "Область полномочий";
            // 
            // groupBoxUpd
            // 
            this.groupBoxUpd.Controls.Add(this.textBoxUpdAuthorityOrg);
            this.groupBoxUpd.Controls.Add(this.labelUpdAuthorityOrg);
            this.groupBoxUpd.Controls.Add(this.textBoxUpdAuthority);
            this.groupBoxUpd.Controls.Add(this.labelUpdAuthorityScope);
            this.groupBoxUpd.Controls.Add(this.labelUpdAuthority);
            this.groupBoxUpd.Controls.Add(this.comboBoxUpdAuthorityScope);
            this.groupBoxUpd.Controls.Add(this.comboBoxUpdSignerStatus);
            this.groupBoxUpd.Controls.Add(this.labelUpdSignerStatus);
            this.groupBoxUpd.Location = new System.Drawing.Point(18, 75);
            this.groupBoxUpd.Name = "groupBoxUpd";
            this.groupBoxUpd.Size = new System.Drawing.Size(553, 203);
            this.groupBoxUpd.TabIndex = 47;
            this.groupBoxUpd.TabStop = false;
            this.groupBoxUpd.Text = "Настройки подписанта для УПД";
            // 
            // SettingControl
            // 
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.groupBoxUpd);
            this.Controls.Add(this.buttonAperakFolder);
            this.Controls.Add(this.textBoxAperakFolder);
            this.Controls.Add(this.labelAperak);
            this.Controls.Add(this.checkBoxEnable);
            this.Name = "SettingControl";
            this.Size = new System.Drawing.Size(588, 651);
            this.groupBoxUpd.ResumeLayout(false);
            this.groupBoxUpd.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private CheckBox checkBoxEnable;
        private Label labelAperak;
        private TextBox textBoxAperakFolder;
        private Button buttonAperakFolder;
        private TextBox textBoxUpdAuthorityOrg;
        private Label labelUpdAuthorityOrg;
        private ComboBox comboBoxUpdSignerStatus;
        private Label labelUpdSignerStatus;
        private TextBox textBoxUpdAuthority;
        private Label labelUpdAuthority;
        private ComboBox comboBoxUpdAuthorityScope;
        private Label labelUpdAuthorityScope;
        /// <summary>
        /// Passed to Helper.BindEnumToCombobox as the allowed signer statuses, which bounds the
        /// Status value GetSettings can write.
        /// </summary>
        private readonly HashSet<SignerStatus> _supportedUpdSignerStatus = new HashSet<SignerStatus>
            { SignerStatus.AuthorizedEntity, SignerStatus.AuthorizedIndividual, SignerStatus.GoodsBuyer, SignerStatus.BuyerInformationFile };
        /// <summary>
        /// The allowed authority scopes for the scope combo box, used the same way as the status
        /// set above.
        /// </summary>
        private readonly HashSet<SignerRole> _supportedUpdAuthorityScope = new HashSet<SignerRole>
            { SignerRole.Indefinite, SignerRole.Customer, SignerRole.OfficeFarmerCustomer };
        private GroupBox groupBoxUpd;
        private ToolTip toolTip1;
    }
}
