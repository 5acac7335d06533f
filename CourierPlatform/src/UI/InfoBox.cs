/*
 * Shows text in a modal window as a read-only, multiline text box, so it can be selected and
 * copied; OK or Enter closes it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CourierPlatform.UI
{
    /// <summary>
    /// Окно со справочным текстом, который можно выделить и скопировать.
    /// </summary>
    public static class InfoBox
    {
        public static void Show(string text, string caption)
        {
            using (var form = new Form { Text = caption, Size = new Size(600, 450), StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, ShowInTaskbar = false })
            {
                var button = new Button { Text = "ОК", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
                // With word wrap off and both scroll bars, long lines keep their layout. The Fill
                // text box is added before the Bottom button so the button keeps its strip.
                form.Controls.Add(new TextBox { Text = text, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, WordWrap = false });
                form.Controls.Add(button);
                form.AcceptButton = button;
                form.ShowDialog();
            }
        }
    }
}
