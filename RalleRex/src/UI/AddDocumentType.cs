/*
 * Dialog that lets the user pick a document type code from the enum values or type a new one,
 * rejecting empty input and codes already in the given list. On success it stores the upper-cased
 * code in Result, sets DialogResult.OK and closes.
 */
using Syletro.Eds.Core;
using Sphere.Shared.Core.Extentions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RalleRex.Core;
using System.Data;

namespace RalleRex.UI
{
    public class AddDocumentType : Form
    {
        private readonly IReadOnlyCollection<string> _typeCodes;
        public string Result;

    private System.ComponentModel.IContainer components;

    private Button buttonOk;

    private Button buttonCancel;

    private Label label1;

    private ToolTip toolTipDocumentTypeCode;

    private ComboBox comboBoxDocumentType;

    public AddDocumentType(IEnumerable<string> typeCodes)
    {
      this.InitializeComponent();
      // The caller's sequence is copied once, so later changes to it do not affect the duplicate
      // check.
      this._typeCodes = typeCodes.ToList<string>().AsReadOnly();
      ((IEnumerable)Enum.GetValues(typeof (DalnerixDocumentType))).Cast<DalnerixDocumentType>().ForEach<DalnerixDocumentType>(x => this.comboBoxDocumentType.Items.Add(x.GetEnumMemberValue<DalnerixDocumentType>()));
    }

    private void ButtonOkClick(object sender, EventArgs e)
    {
      if (this.comboBoxDocumentType.Text == string.Empty)
      {
        MessageBox.Show("Не указан тип документа. Выберите тип из списка или введите свой.", "Ошибка");
      }
      else if (this._typeCodes.Contains<string>(this.comboBoxDocumentType.Text.ToUpper()))
      {
        // The check upper-cases only the typed text, so existing codes are matched as given,
        // case-sensitively.
        MessageBox.Show("Данный тип документа уже добавлен.", "Ошибка");
      }
      else
      {
        // A code not among the listed enum values needs a Yes to be added; any other answer
        // returns with the dialog still open.
        if (!this.comboBoxDocumentType.Items.Contains(this.comboBoxDocumentType.Text.ToUpper())
            && MessageBox.Show("Такой тип документа не найден. Всё равно добавить?", "Предупреждение", MessageBoxButtons.YesNo) != DialogResult.Yes)
          return;
        this.Result = this.comboBoxDocumentType.Text.ToUpper();
        this.DialogResult = DialogResult.OK;
        this.Close();
      }
    }

    private void ButtonCancelClick(object sender, EventArgs e)
    {
      // Cancel reports DialogResult.No, not Cancel, so callers should test for OK.
      this.DialogResult = DialogResult.No;
      this.Close();
    }

    private void ComboBoxDocumentType_KeyPress(object sender, KeyPressEventArgs e)
    {
      // Typed letters become upper case, matching the form in which codes are compared and stored.
      e.KeyChar = char.ToUpper(e.KeyChar);
      base.OnKeyPress(e);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new Container();
      ComponentResourceManager comoponentResourceManager = new ComponentResourceManager(typeof (AddDocumentType));
      this.buttonOk = new Button();
      this.buttonCancel = new Button();
      this.label1 = new Label();
      this.toolTipDocumentTypeCode = new ToolTip(this.components);
      this.comboBoxDocumentType = new ComboBox();
      this.SuspendLayout();
      this.buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      this.buttonOk.Location = new Point(101, 61);
      this.buttonOk.Name = "ButtonOk";
      this.buttonOk.Size = new Size(87, 23);
      this.buttonOk.TabIndex = 1;
      this.buttonOk.Text = "Добавить";
      this.buttonOk.UseVisualStyleBackColor = true;
      this.buttonOk.Click += new EventHandler(this.ButtonOkClick);
      this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      this.buttonCancel.Location = new Point(194, 61);
      this.buttonCancel.Name = "ButtonCancel";
      this.buttonCancel.Size = new Size(87, 23);
      this.buttonCancel.TabIndex = 2;
      this.buttonCancel.Text = "Отмена";
      this.buttonCancel.UseVisualStyleBackColor = true;
      this.buttonCancel.Click += new EventHandler(this.ButtonCancelClick);
      this.label1.AutoSize = true;
      this.label1.Location = new Point(14, 9);
      this.label1.Name = "Label1";
      this.label1.Size = new Size(94, 13);
      this.label1.TabIndex = 3;
      this.label1.Text = "Тип документа";
      this.comboBoxDocumentType.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.comboBoxDocumentType.FormattingEnabled = true;
      this.comboBoxDocumentType.Location = new Point(12, 25);
      this.comboBoxDocumentType.Name = "ComboBoxDocumentType";
      this.comboBoxDocumentType.Size = new Size(269, 21);
      this.comboBoxDocumentType.TabIndex = 4;
      this.comboBoxDocumentType.KeyPress += new KeyPressEventHandler(this.ComboBoxDocumentType_KeyPress);
      this.AutoScaleDimensions = new SizeF(7f, 13f);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.ClientSize = new Size(293, 96);
      this.Controls.Add(this.comboBoxDocumentType);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.buttonCancel);
      this.Controls.Add(this.buttonOk);
      this.Font = new Font("Verdana", 8.25f);
      this.FormBorderStyle = FormBorderStyle.FixedSingle;
      this.Icon = (Icon)comoponentResourceManager.GetObject("$this.Icon");
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "AddDocumentType";
      this.ShowIcon = false;
      this.StartPosition = FormStartPosition.CenterParent;
      this.Text = "Добавить тип документа";
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
