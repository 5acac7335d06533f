using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Connector.Common;
using Connector.Common.Settings;
using Ninject;
using Ninject.Infrastructure;
using Ninject.Planning.Bindings;

namespace Connector.UI
{
	/// <summary>
	/// The settings program: one window with a page for every platform the kernel binds.
	/// </summary>
	public static class Program
	{
		[STAThread]
		private static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			using (var kernel = CreateKernel())
			{
				Application.Run(new MainForm(GetPlatforms(kernel)));
			}
		}

		/// <summary>
		/// Builds the kernel as the service does, from the DLLs beside the program.
		/// </summary>
		public static StandardKernel CreateKernel()
		{
			var kernel = new StandardKernel();
			kernel.Load("*.dll");
			kernel.Rebind<ISettingsDecorator>().To<SettingsDecorator>();
			return kernel;
		}

		public static IConnectorPlatform[] GetPlatforms(IKernel kernel)
		{
			var field = typeof(KernelBase).GetField("bindings", BindingFlags.NonPublic | BindingFlags.Instance);
			var bindings = (Multimap<Type, IBinding>)field.GetValue(kernel);
			return bindings.SelectMany(x => x.Value)
				.Where(x => x.Target == BindingTarget.Type && typeof(IConnectorPlatform).IsAssignableFrom(x.Service))
				.Select(x => (IConnectorPlatform)kernel.Get(x.Service))
				.ToArray();
		}
	}
}
