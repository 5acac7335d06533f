using System;
using System.Linq;
using System.Windows.Forms;

namespace CourierPlatform.UI
{
    /// <summary>
    /// Поле только для цифр (ИНН, КПП): другие символы при вводе и вставке отбрасываются.
    /// </summary>
    public class CustomTextBox : TextBox
    {
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            e.Handled = !char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar);
            base.OnKeyPress(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            var digits = new string(Text.Where(char.IsDigit).ToArray());
            if (digits != Text)
                Text = digits;
            else
                base.OnTextChanged(e);
        }
    }
}
