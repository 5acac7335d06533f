/*
 * A Ninject module that stores the kernel in a static property when it loads and binds
 * ICalmelorModule to CalmelorProcess. Unloading and verification do nothing.
 */
using Connector.Modules.Calmelor.Core;
using Ninject;
using Ninject.Infrastructure;
using Ninject.Modules;

namespace Connector.Modules.Calmelor
{
	/// <summary>
	/// Модуль загрузки документов и квитанций для компании Pelbevel.
	/// </summary>
	public class CalmelorModule : INinjectModule, IHaveKernel
	{
		public static IKernel Kernel { get; set; }

		IKernel IHaveKernel.Kernel => Kernel;

		public string Name => "Модуль загрузки документов и квитанций для компании Pelbevel";

		public void OnLoad(IKernel kernel)
		{
			Kernel = kernel;
			// Rebind replaces any binding the kernel already had for the interface.
			kernel.Rebind<ICalmelorModule>().To<CalmelorProcess>();
		}

		public void OnUnload(IKernel kernel)
		{
		}

		public void OnVerifyRequiredModules()
		{
		}
	}
}
