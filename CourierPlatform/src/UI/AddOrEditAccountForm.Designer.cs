using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CourierPlatform.UI
{
	partial class AddOrEditAccountForm
	{
		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(AddOrEditAccountForm));
			this.tabControl = new TabControl();
			this.tabPageLogin = new TabPage();
			this.textBoxCode = new TextBox();
			this.labelCode = new Label();
			this.checkBoxShowPassword = new CheckBox();
			this.textBoxPassword = new TextBox();
			this.labelPassword = new Label();
			this.textBoxLogin = new TextBox();
			this.labelLogin = new Label();
			this.tabPageApiKey = new TabPage();
			this.textBoxApiKey = new TextBox();
			this.labelApiKey = new Label();
			this.labelResult = new Label();
			this.textBoxResult = new TextBox();
			this.buttonAddOrEditAccount = new Button();
			this.buttonCancel = new Button();
			this.tabControl.SuspendLayout();
			this.tabPageLogin.SuspendLayout();
			this.tabPageApiKey.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.tabPageLogin);
			this.tabControl.Controls.Add(this.tabPageApiKey);
			this.tabControl.Location = new Point(5, 5);
			this.tabControl.Multiline = true;
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new Size(400, 163);
			this.tabControl.TabIndex = 1;
			// 
			// tabPageLogin
			// 
			this.tabPageLogin.Controls.Add(this.textBoxCode);
			this.tabPageLogin.Controls.Add(this.labelCode);
			this.tabPageLogin.Controls.Add(this.checkBoxShowPassword);
			this.tabPageLogin.Controls.Add(this.textBoxPassword);
			this.tabPageLogin.Controls.Add(this.labelPassword);
			this.tabPageLogin.Controls.Add(this.textBoxLogin);
			this.tabPageLogin.Controls.Add(this.labelLogin);
			this.tabPageLogin.Location = new Point(4, 22);
			this.tabPageLogin.Name = "tabPageLogin";
			this.tabPageLogin.Padding = new Padding(3);
			this.tabPageLogin.Size = new Size(392, 137);
			this.tabPageLogin.TabIndex = 0;
			this.tabPageLogin.Text = "Логин/Пароль";
			this.tabPageLogin.UseVisualStyleBackColor = true;
			// 
			// textBoxCode
			// 
			this.textBoxCode.Location = new Point(115, 101);
			this.textBoxCode.Name = "textBoxCode";
			this.textBoxCode.Size = new Size(271, 21);
			this.textBoxCode.TabIndex = 12;
			// 
			// labelCode
			// 
			this.labelCode.AutoSize = true;
			this.labelCode.Location = new Point(3, 109);
			this.labelCode.Margin = new Padding(3);
			this.labelCode.Name = "labelCode";
			this.labelCode.Size = new Size(107, 13);
			this.labelCode.TabIndex = 11;
			this.labelCode.Text = "ИдЭдо компании";
			this.labelCode.TextAlign = ContentAlignment.TopRight;
			// 
			// checkBoxShowPassword
			// 
			this.checkBoxShowPassword.AutoSize = true;
			this.checkBoxShowPassword.Location = new Point(66, 78);
			this.checkBoxShowPassword.Name = "checkBoxShowPassword";
			this.checkBoxShowPassword.Size = new Size(142, 17);
			this.checkBoxShowPassword.TabIndex = 10;
			this.checkBoxShowPassword.Text = "Показывать пароль";
			this.checkBoxShowPassword.UseVisualStyleBackColor = true;
			this.checkBoxShowPassword.CheckedChanged += this.ShowPasswordCheckedChanged;
			// 
			// textBoxPassword
			// 
			this.textBoxPassword.Location = new Point(65, 50);
			this.textBoxPassword.Name = "textBoxPassword";
			this.textBoxPassword.Size = new Size(321, 21);
			this.textBoxPassword.TabIndex = 5;
			this.textBoxPassword.UseSystemPasswordChar = true;
			// 
			// labelPassword
			// 
			this.labelPassword.AutoSize = true;
			this.labelPassword.Location = new Point(6, 58);
			this.labelPassword.Margin = new Padding(3);
			this.labelPassword.Name = "labelPassword";
			this.labelPassword.Size = new Size(50, 13);
			this.labelPassword.TabIndex = 4;
			this.labelPassword.Text = "Пароль";
			this.labelPassword.TextAlign = ContentAlignment.TopRight;
			// 
			// textBoxLogin
			// 
			this.textBoxLogin.Location = new Point(65, 15);
			this.textBoxLogin.Name = "textBoxLogin";
			this.textBoxLogin.Size = new Size(321, 21);
			this.textBoxLogin.TabIndex = 3;
			// 
			// labelLogin
			// 
			this.labelLogin.AutoSize = true;
			this.labelLogin.Location = new Point(6, 23);
			this.labelLogin.Margin = new Padding(3);
			this.labelLogin.Name = "labelLogin";
			this.labelLogin.Size = new Size(41, 13);
			this.labelLogin.TabIndex = 1;
			this.labelLogin.Text = "Логин";
			this.labelLogin.TextAlign = ContentAlignment.TopRight;
			// 
			// tabPageApiKey
			// 
			this.tabPageApiKey.Controls.Add(this.textBoxApiKey);
			this.tabPageApiKey.Controls.Add(this.labelApiKey);
			this.tabPageApiKey.Location = new Point(4, 22);
			this.tabPageApiKey.Name = "tabPageApiKey";
			this.tabPageApiKey.Padding = new Padding(3);
			this.tabPageApiKey.Size = new Size(392, 137);
			this.tabPageApiKey.TabIndex = 1;
			this.tabPageApiKey.Text = "Api-Key";
			this.tabPageApiKey.UseVisualStyleBackColor = true;
			// 
			// textBoxApiKey
			// 
			this.textBoxApiKey.Location = new Point(65, 15);
			this.textBoxApiKey.Name = "textBoxApiKey";
			this.textBoxApiKey.Size = new Size(321, 21);
			this.textBoxApiKey.TabIndex = 5;
			// 
			// labelApiKey
			// 
			this.labelApiKey.AutoSize = true;
			this.labelApiKey.Location = new Point(6, 23);
			this.labelApiKey.Margin = new Padding(3);
			this.labelApiKey.Name = "labelApiKey";
			this.labelApiKey.Size = new Size(52, 13);
			this.labelApiKey.TabIndex = 4;
			this.labelApiKey.Text = "Api-Key";
			this.labelApiKey.TextAlign = ContentAlignment.TopRight;
			// 
			// labelResult
			// 
			this.labelResult.Anchor = AnchorStyles.Bottom;
			this.labelResult.AutoSize = true;
			this.labelResult.Location = new Point(4, 174);
			this.labelResult.Margin = new Padding(3);
			this.labelResult.Name = "labelResult";
			this.labelResult.Size = new Size(125, 13);
			this.labelResult.TabIndex = 8;
			this.labelResult.Text = "Результат проверки";
			this.labelResult.TextAlign = ContentAlignment.TopRight;
			// 
			// textBoxResult
			// 
			this.textBoxResult.Anchor = AnchorStyles.Bottom;
			this.textBoxResult.BackColor = SystemColors.Window;
			this.textBoxResult.Location = new Point(5, 189);
			this.textBoxResult.Multiline = true;
			this.textBoxResult.Name = "textBoxResult";
			this.textBoxResult.ReadOnly = true;
			this.textBoxResult.Size = new Size(398, 77);
			this.textBoxResult.TabIndex = 9;
			// 
			// buttonAddOrEditAccount
			// 
			this.buttonAddOrEditAccount.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonAddOrEditAccount.Location = new Point(5, 272);
			this.buttonAddOrEditAccount.Name = "buttonAddOrChangeAccount";
			this.buttonAddOrEditAccount.Size = new Size(140, 20);
			this.buttonAddOrEditAccount.TabIndex = 10;
			this.buttonAddOrEditAccount.Text = "Добавить";
			this.buttonAddOrEditAccount.UseVisualStyleBackColor = true;
			this.buttonAddOrEditAccount.Click += this.AddOrEditAccountClick;
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.buttonCancel.Location = new Point(263, 272);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new Size(140, 20);
			this.buttonCancel.TabIndex = 11;
			this.buttonCancel.Text = "Отмена";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += this.CancelClick;
			// 
			// AddOrEditAccountForm
			// 
			this.AutoScaleDimensions = new SizeF(7F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(408, 304);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonAddOrEditAccount);
			this.Controls.Add(this.textBoxResult);
			this.Controls.Add(this.labelResult);
			this.Controls.Add(this.tabControl);
			this.Font = new Font("Verdana", 8.25F);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Icon = (Icon)componentResourceManager.GetObject("$this.Icon");
			this.MaximizeBox = false;
			this.Name = "AddOrChangeAccountForm";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Добавление учётной записи";

			this.tabControl.ResumeLayout(false);
			this.tabPageLogin.ResumeLayout(false);
			this.tabPageLogin.PerformLayout();
			this.tabPageApiKey.ResumeLayout(false);
			this.tabPageApiKey.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}


		#endregion
	}
}
