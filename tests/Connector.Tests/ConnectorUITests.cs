/*
 * Builds the program's kernel and gets the platforms bound in it, including the ExpressPlatform
 * and RalleRex classes. It then checks that MainForm gives each platform one tab page. Each page
 * must hold that platform's user control docked to fill, in the same order as the platforms.
 */
using System.Linq;
using System.Windows.Forms;
using Connector.UI;
using Xunit;

// The platforms and modules keep their kernel in static properties: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Connector.Tests
{
	public class ConnectorUITests
	{
		[Fact]
		public void Main_window_has_a_page_with_the_control_of_each_bound_platform()
		{
			using (var kernel = Program.CreateKernel())
			{
				var platforms = Program.GetPlatforms(kernel);
				using (var form = new MainForm(platforms))
				{
					Assert.Contains(platforms, x => x.GetType().FullName == "ExpressPlatform.ExpressPlatform");
					Assert.Contains(platforms, x => x.GetType().FullName == "RalleRex.RalleRex");
					Assert.Equal(platforms.Length, form.Pages.TabPages.Count);
					Assert.All(form.Pages.TabPages.Cast<TabPage>(), page => Assert.Equal(DockStyle.Fill, page.Controls.Cast<Control>().Single().Dock));
					// The sequences are compared in order, so page N must hold the control type of
					// platform N.
					Assert.Equal(platforms.Select(x => x.GetUserControl().GetType()), form.Pages.TabPages.Cast<TabPage>().Select(x => x.Controls[0].GetType()));
				}
			}
		}
	}
}
