/*
 * Dialog that lets the user pick a document type code from the ExpressDocumentType values or type
 * a new one. It returns the code in Result only if the code is not among the codes passed to the
 * constructor. Input is upper-cased while typing and again on OK, and a code outside the list
 * needs a Yes confirmation. Cancel sets DialogResult.No and leaves Result null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ExpressPlatform.Core;
using Sphere.Shared.Core.Extentions;

namespace ExpressPlatform.UI
{
	/// <summary>
	/// Выбор или ввод кода типа документа, которого ещё нет среди переданных кодов.
	/// </summary>
	public class AddDocumentType : Form
	{
		private readonly IReadOnlyCollection<string> _typeCodes;
		public string Result;

		private Button buttonOk;
		private Button buttonCancel;
		private Label label1;
		private ComboBox comboBoxDocumentType;

		public AddDocumentType(IEnumerable<string> typeCodes)
		{
			InitializeComponent();
			// The codes are copied into a list once, so the duplicate check uses the state at
			// opening.
			_typeCodes = typeCodes.ToList().AsReadOnly();
			Enum.GetValues(typeof(ExpressDocumentType)).Cast<ExpressDocumentType>().ForEach(x => comboBoxDocumentType.Items.Add(x.GetEnumMemberValue()));
		}

		private void ButtonOkClick(object sender, EventArgs e)
		{
			// The Contains checks below compare exactly, so a code counts as a duplicate or a
			// known type only in its upper-case form.
			var code = comboBoxDocumentType.Text.ToUpper();
			if (code == string.Empty)
			{
				MessageBox.Show("Не указан тип документа. Выберите тип из списка или введите свой.", "Ошибка");
			}
			else if (_typeCodes.Contains(code))
			{
				MessageBox.Show("Данный тип документа уже добавлен.", "Ошибка");
			}
			else
			{
				// Answering No to the warning returns without closing, so the user can correct the
				// code.
				if (!comboBoxDocumentType.Items.Contains(code)
					&& MessageBox.Show("Такой тип документа не найден. Всё равно добавить?", "Предупреждение", MessageBoxButtons.YesNo) != DialogResult.Yes)
					return;
				Result = code;
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		private void ButtonCancelClick(object sender, EventArgs e)
		{
			DialogResult = DialogResult.No;
			Close();
		}

		private void ComboBoxDocumentType_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Each typed character is upper-cased, so the box shows the form that will be stored.
			e.KeyChar = char.ToUpper(e.KeyChar);
		}

		private void InitializeComponent()
		{
			buttonOk = new Button();
			buttonCancel = new Button();
			label1 = new Label();
			comboBoxDocumentType = new ComboBox();
			SuspendLayout();
			buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			buttonOk.Location = new Point(101, 61);
			buttonOk.Size = new Size(87, 23);
			buttonOk.TabIndex = 1;
			buttonOk.Text = "Добавить";
			buttonOk.UseVisualStyleBackColor = true;
			buttonOk.Click += ButtonOkClick;
			buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			buttonCancel.Location = new Point(194, 61);
			buttonCancel.Size = new Size(87, 23);
			buttonCancel.TabIndex = 2;
			buttonCancel.Text = "Отмена";
			buttonCancel.UseVisualStyleBackColor = true;
			buttonCancel.Click += ButtonCancelClick;
			label1.AutoSize = true;
			label1.Location = new Point(14, 9);
			label1.Text = "Тип документа";
			comboBoxDocumentType.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			comboBoxDocumentType.Location = new Point(12, 25);
			comboBoxDocumentType.Size = new Size(269, 21);
			comboBoxDocumentType.TabIndex = 0;
			comboBoxDocumentType.KeyPress += ComboBoxDocumentType_KeyPress;
			AcceptButton = buttonOk;
			AutoScaleDimensions = new SizeF(7f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(293, 96);
			Controls.Add(comboBoxDocumentType);
			Controls.Add(label1);
			Controls.Add(buttonCancel);
			Controls.Add(buttonOk);
			Font = new Font("Verdana", 8.25f);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "AddDocumentType";
			ShowIcon = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Добавить тип документа";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
