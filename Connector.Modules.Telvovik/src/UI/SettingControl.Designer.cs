namespace Connector.Modules.Telvovik.UI
{
    partial class SettingControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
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
            components = new System.ComponentModel.Container();
            chbEnable = new System.Windows.Forms.CheckBox();
            comboBoxCondition = new System.Windows.Forms.ComboBox();
            labelCondition = new System.Windows.Forms.Label();
            comboBoxAuthorityScope = new System.Windows.Forms.ComboBox();
            lblAuthorityScope = new System.Windows.Forms.Label();
            lbDealSummaryUdp = new System.Windows.Forms.Label();
            comboBoxDealSummaryUdp = new System.Windows.Forms.ComboBox();
            lblDealSummaryUcd = new System.Windows.Forms.Label();
            comboBoxDealSummaryUcd = new System.Windows.Forms.ComboBox();
            lbAuthority = new System.Windows.Forms.Label();
            textBoxAuthority = new System.Windows.Forms.TextBox();
            blRoute = new System.Windows.Forms.Label();
            comboBoxRuoteStage = new System.Windows.Forms.ComboBox();
            comboBoxUpd820Condition = new System.Windows.Forms.ComboBox();
            labelUpd820Condition = new System.Windows.Forms.Label();
            toolTip1 = new System.Windows.Forms.ToolTip(components);
            textBoxAuthorityOrg = new System.Windows.Forms.TextBox();
            lbAuthorityOrg = new System.Windows.Forms.Label();
            comboBoxUcd736AuthorityScope = new System.Windows.Forms.ComboBox();
            lblUcd736AuthorityScope = new System.Windows.Forms.Label();
            comboBoxUcd736Condition = new System.Windows.Forms.ComboBox();
            labelUcd736Condition = new System.Windows.Forms.Label();
            SuspendLayout();
            // 
            // chbEnable
            // 
            chbEnable.AutoSize = true;
            chbEnable.Location = new System.Drawing.Point(15, 15);
            chbEnable.Name = "chbEnable";
            chbEnable.Size = new System.Drawing.Size(97, 17);
            chbEnable.TabIndex = 0;
            chbEnable.Text = "Активировать";
            chbEnable.UseVisualStyleBackColor = true;
            // 
            // comboBoxCondition
            // 
            comboBoxCondition.FormattingEnabled = true;
            comboBoxCondition.Items.AddRange(new object[] { "1 - работник организации покупателя", "2 - работник организации – составителя информации покупателя", "3 - работник иной уполномоченной организации", "4 - уполномоченное физическое лицо, в том числе индивидуальный предприниматель" });
            comboBoxCondition.Location = new System.Drawing.Point(15, 265);
            comboBoxCondition.MinimumSize = new System.Drawing.Size(550, 0);
            comboBoxCondition.Name = "comboBoxCondition";
            comboBoxCondition.Size = new System.Drawing.Size(550, 21);
            comboBoxCondition.TabIndex = 23;
            // 
            // labelCondition
            // 
            labelCondition.AutoSize = true;
            labelCondition.Location = new System.Drawing.Point(12, 250);
            labelCondition.Name = "labelCondition";
            labelCondition.Size = new System.Drawing.Size(97, 13);
            labelCondition.TabIndex = 22;
            labelCondition.Text = "Статус работника";
            // 
            // comboBoxAuthorityScope
            // 
            comboBoxAuthorityScope.FormattingEnabled = true;
            comboBoxAuthorityScope.Items.AddRange(new object[] { "Лицо, совершившее сделку, операцию", "Лицо, совершившее сделку, операцию и ответственное за ее оформление", "Лицо, ответственное за оформление свершившегося события" });
            comboBoxAuthorityScope.Location = new System.Drawing.Point(15, 165);
            comboBoxAuthorityScope.MinimumSize = new System.Drawing.Size(550, 0);
            comboBoxAuthorityScope.Name = "comboBoxAuthorityScope";
            comboBoxAuthorityScope.Size = new System.Drawing.Size(550, 21);
            comboBoxAuthorityScope.TabIndex = 21;
            // 
            // lblAuthorityScope
            // 
            lblAuthorityScope.AutoSize = true;
            lblAuthorityScope.Location = new System.Drawing.Point(12, 150);
            lblAuthorityScope.Name = "lblAuthorityScope";
            lblAuthorityScope.Size = new System.Drawing.Size(114, 13);
            lblAuthorityScope.TabIndex = 20;
            lblAuthorityScope.Text = "Область полномочий";
            // 
            // lbDealSummaryUdp
            // 
            lbDealSummaryUdp.AutoSize = true;
            lbDealSummaryUdp.Location = new System.Drawing.Point(12, 50);
            lbDealSummaryUdp.Name = "lbDealSummaryUdp";
            lbDealSummaryUdp.Size = new System.Drawing.Size(93, 13);
            lbDealSummaryUdp.TabIndex = 24;
            lbDealSummaryUdp.Text = "УПД Сообщение";
            // 
            // comboBoxDealSummaryUdp
            // 
            comboBoxDealSummaryUdp.FormattingEnabled = true;
            comboBoxDealSummaryUdp.Location = new System.Drawing.Point(15, 65);
            comboBoxDealSummaryUdp.MinimumSize = new System.Drawing.Size(550, 0);
            comboBoxDealSummaryUdp.Name = "comboBoxDealSummaryUdp";
            comboBoxDealSummaryUdp.Size = new System.Drawing.Size(550, 21);
            comboBoxDealSummaryUdp.TabIndex = 25;
            // 
            // lblDealSummaryUcd
            // 
            lblDealSummaryUcd.AutoSize = true;
            lblDealSummaryUcd.Location = new System.Drawing.Point(12, 100);
            lblDealSummaryUcd.Name = "lblDealSummaryUcd";
            lblDealSummaryUcd.Size = new System.Drawing.Size(91, 13);
            lblDealSummaryUcd.TabIndex = 26;
            lblDealSummaryUcd.Text = "УКД сообщение";
            // 
            // comboBoxDealSummaryUcd
            // 
            comboBoxDealSummaryUcd.FormattingEnabled = true;
            comboBoxDealSummaryUcd.Location = new System.Drawing.Point(15, 115);
            comboBoxDealSummaryUcd.MinimumSize = new System.Drawing.Size(550, 0);
            comboBoxDealSummaryUcd.Name = "comboBoxDealSummaryUcd";
            comboBoxDealSummaryUcd.Size = new System.Drawing.Size(550, 21);
            comboBoxDealSummaryUcd.TabIndex = 27;
            // 
            // lbAuthority
            // 
            lbAuthority.AutoSize = true;
            lbAuthority.Location = new System.Drawing.Point(12, 400);
            lbAuthority.Name = "lbAuthority";
            lbAuthority.Size = new System.Drawing.Size(127, 13);
            lbAuthority.TabIndex = 28;
            lbAuthority.Text = "Основания полномочий";
            // 
            // textBoxAuthority
            // 
            textBoxAuthority.Location = new System.Drawing.Point(15, 415);
            textBoxAuthority.MinimumSize = new System.Drawing.Size(550, 0);
            textBoxAuthority.Name = "textBoxAuthority";
            textBoxAuthority.Size = new System.Drawing.Size(550, 20);
            textBoxAuthority.TabIndex = 30;
            // 
            // blRoute
            // 
            blRoute.AutoSize = true;
            blRoute.Location = new System.Drawing.Point(12, 500);
            blRoute.Name = "blRoute";
            blRoute.Size = new System.Drawing.Size(84, 13);
            blRoute.TabIndex = 31;
            blRoute.Text = "Этап маршрута";
            // 
            // comboBoxRuoteStage
            // 
            comboBoxRuoteStage.FormattingEnabled = true;
            comboBoxRuoteStage.Items.AddRange(new object[] { "N", "N-1", "N-2" });
            comboBoxRuoteStage.Location = new System.Drawing.Point(15, 515);
            comboBoxRuoteStage.MinimumSize = new System.Drawing.Size(550, 0);
            comboBoxRuoteStage.Name = "comboBoxRuoteStage";
            comboBoxRuoteStage.Size = new System.Drawing.Size(550, 21);
            comboBoxRuoteStage.TabIndex = 32;
            // 
            // comboBoxUpd820Condition
            // 
            comboBoxUpd820Condition.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            comboBoxUpd820Condition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBoxUpd820Condition.FormattingEnabled = true;
            comboBoxUpd820Condition.Items.AddRange(new object[] { "3 – работник иной уполномоченной организации ", "4 – уполномоченное физическое лицо, в том числе индивидуальный предприниматель ", "5 – работник организации - покупателя ", "6 – работник организации – составителя файла обмена информации покупателя, если составитель файла обмена информации покупателя не является покупателем" });
            comboBoxUpd820Condition.Location = new System.Drawing.Point(15, 315);
            comboBoxUpd820Condition.MinimumSize = new System.Drawing.Size(550, 0);
            comboBoxUpd820Condition.Name = "comboBoxUpd820Condition";
            comboBoxUpd820Condition.Size = new System.Drawing.Size(550, 21);
            comboBoxUpd820Condition.TabIndex = 34;
            comboBoxUpd820Condition.DrawItem += ComboBoxDrawItem;
            // 
            // labelUpd820Condition
            // 
            labelUpd820Condition.AutoSize = true;
            labelUpd820Condition.Location = new System.Drawing.Point(12, 300);
            labelUpd820Condition.Name = "labelUpd820Condition";
            labelUpd820Condition.Size = new System.Drawing.Size(211, 13);
            labelUpd820Condition.TabIndex = 33;
            labelUpd820Condition.Text = "Статус работника (УПД по приказу 820)";
            // 
            // textBoxAuthorityOrg
            // 
            textBoxAuthorityOrg.Location = new System.Drawing.Point(15, 465);
            textBoxAuthorityOrg.MinimumSize = new System.Drawing.Size(550, 0);
            textBoxAuthorityOrg.Name = "textBoxAuthorityOrg";
            textBoxAuthorityOrg.Size = new System.Drawing.Size(550, 20);
            textBoxAuthorityOrg.TabIndex = 36;
            // 
            // lbAuthorityOrg
            // 
            lbAuthorityOrg.AutoSize = true;
            lbAuthorityOrg.Location = new System.Drawing.Point(12, 450);
            lbAuthorityOrg.Name = "lbAuthorityOrg";
            lbAuthorityOrg.Size = new System.Drawing.Size(195, 13);
            lbAuthorityOrg.TabIndex = 35;
            lbAuthorityOrg.Text = "Основания полномочий организации";
            // 
            // comboBoxUcd736AuthorityScope
            // 
            comboBoxUcd736AuthorityScope.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            comboBoxUcd736AuthorityScope.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBoxUcd736AuthorityScope.FormattingEnabled = true;
            comboBoxUcd736AuthorityScope.Items.AddRange(new object[] { "Лицо, совершившее сделку, операцию", "Лицо, совершившее сделку, операцию и ответственное за ее оформление", "Лицо, ответственное за оформление свершившегося события" });
            comboBoxUcd736AuthorityScope.Location = new System.Drawing.Point(15, 215);
            comboBoxUcd736AuthorityScope.MinimumSize = new System.Drawing.Size(550, 0);
            comboBoxUcd736AuthorityScope.Name = "comboBoxUcd736AuthorityScope";
            comboBoxUcd736AuthorityScope.Size = new System.Drawing.Size(550, 21);
            comboBoxUcd736AuthorityScope.TabIndex = 38;
            comboBoxUcd736AuthorityScope.DrawItem += ComboBoxDrawItem;
            // 
            // lblUcd736AuthorityScope
            // 
            lblUcd736AuthorityScope.AutoSize = true;
            lblUcd736AuthorityScope.Location = new System.Drawing.Point(12, 200);
            lblUcd736AuthorityScope.Name = "lblUcd736AuthorityScope";
            lblUcd736AuthorityScope.Size = new System.Drawing.Size(230, 13);
            lblUcd736AuthorityScope.TabIndex = 37;
            lblUcd736AuthorityScope.Text = "Область полномочий  (УКД по приказу 736)";
            // 
            // comboBoxUcd736Condition
            // 
            comboBoxUcd736Condition.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            comboBoxUcd736Condition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBoxUcd736Condition.FormattingEnabled = true;
            comboBoxUcd736Condition.Items.AddRange(new object[] { "3 – работник иной уполномоченной организации ", "4 – уполномоченное физическое лицо, в том числе индивидуальный предприниматель ", "5 – работник организации - покупателя ", "6 – работник организации – составителя файла обмена информации покупателя, если составитель файла обмена информации покупателя не является покупателем" });
            comboBoxUcd736Condition.Location = new System.Drawing.Point(15, 365);
            comboBoxUcd736Condition.MinimumSize = new System.Drawing.Size(550, 0);
            comboBoxUcd736Condition.Name = "comboBoxUcd736Condition";
            comboBoxUcd736Condition.Size = new System.Drawing.Size(550, 21);
            comboBoxUcd736Condition.TabIndex = 40;
            comboBoxUcd736Condition.DrawItem += ComboBoxDrawItem;
            // 
            // labelUcd736Condition
            // 
            labelUcd736Condition.AutoSize = true;
            labelUcd736Condition.Location = new System.Drawing.Point(12, 350);
            labelUcd736Condition.Name = "labelUcd736Condition";
            labelUcd736Condition.Size = new System.Drawing.Size(210, 13);
            labelUcd736Condition.TabIndex = 39;
            labelUcd736Condition.Text = "Статус работника (УКД по приказу 736)";
            // 
            // SettingControl
            // 
            Controls.Add(comboBoxUcd736Condition);
            Controls.Add(labelUcd736Condition);
            Controls.Add(comboBoxUcd736AuthorityScope);
            Controls.Add(lblUcd736AuthorityScope);
            Controls.Add(textBoxAuthorityOrg);
            Controls.Add(lbAuthorityOrg);
            Controls.Add(comboBoxUpd820Condition);
            Controls.Add(labelUpd820Condition);
            Controls.Add(comboBoxRuoteStage);
            Controls.Add(blRoute);
            Controls.Add(textBoxAuthority);
            Controls.Add(lbAuthority);
            Controls.Add(comboBoxDealSummaryUcd);
            Controls.Add(lblDealSummaryUcd);
            Controls.Add(comboBoxDealSummaryUdp);
            Controls.Add(lbDealSummaryUdp);
            Controls.Add(comboBoxCondition);
            Controls.Add(labelCondition);
            Controls.Add(comboBoxAuthorityScope);
            Controls.Add(lblAuthorityScope);
            Controls.Add(chbEnable);
            Name = "SettingControl";
            Size = new System.Drawing.Size(600, 550);
            ResumeLayout(false);
            PerformLayout();
        }

        private System.Windows.Forms.CheckBox chbEnable;
        private System.Windows.Forms.ComboBox comboBoxCondition;
        private System.Windows.Forms.Label labelCondition;
        private System.Windows.Forms.ComboBox comboBoxAuthorityScope;
        private System.Windows.Forms.Label lblAuthorityScope;
        private System.Windows.Forms.Label lbDealSummaryUdp;
        private System.Windows.Forms.ComboBox comboBoxDealSummaryUdp;
        private System.Windows.Forms.Label lblDealSummaryUcd;
        private System.Windows.Forms.ComboBox comboBoxDealSummaryUcd;
        private System.Windows.Forms.Label lbAuthority;
        private System.Windows.Forms.TextBox textBoxAuthority;
        private System.Windows.Forms.Label blRoute;
        private System.Windows.Forms.ComboBox comboBoxRuoteStage;
        private System.Windows.Forms.ComboBox comboBoxUpd820Condition;
        private System.Windows.Forms.Label labelUpd820Condition;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.TextBox textBoxAuthorityOrg;
        private System.Windows.Forms.Label lbAuthorityOrg;
        private System.Windows.Forms.ComboBox comboBoxUcd736AuthorityScope;
        private System.Windows.Forms.Label lblUcd736AuthorityScope;
        private System.Windows.Forms.ComboBox comboBoxUcd736Condition;
        private System.Windows.Forms.Label labelUcd736Condition;
    }
    #endregion
}
