/*
 * Builds the main window as one tab control that fills the form. Each platform gets a page, in the
 * order given, that holds its own control docked to fill and shows its logo when one is supplied.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Connector.Common;

namespace Connector.UI
{
	/// <summary>
	/// Shows each platform's own control on a page with the platform's logo.
	/// </summary>
	public class MainForm : Form
	{
		public MainForm(IEnumerable<IConnectorPlatform> platforms)
		{
			Text = "СФЕРА Коннектор";
			ClientSize = new Size(1000, 650);
			StartPosition = FormStartPosition.CenterScreen;
			Pages = new TabControl { Dock = DockStyle.Fill, ImageList = new ImageList { ImageSize = new Size(32, 32) } };
			foreach (var platform in platforms)
			{
				var control = platform.GetUserControl();
				var logo = platform.GetLogo();
				// The tab title is the control's Text, or the platform name when that is null or
				// empty.
				var page = new TabPage(string.IsNullOrEmpty(control.Text) ? platform.Name : control.Text);
				if (logo != null)
				{
					Pages.ImageList.Images.Add(logo);
					page.ImageIndex = Pages.ImageList.Images.Count - 1;
				}

				control.Dock = DockStyle.Fill;
				page.Controls.Add(control);
				Pages.TabPages.Add(page);
			}

			Controls.Add(Pages);
		}

		public TabControl Pages { get; }
	}
}
