namespace Service
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.ServiceModel;
    using System.ServiceProcess;
    using System.Threading;

    using global::Connector.Common;
    using global::Connector.Common.Settings;

    using Ninject;
    using Ninject.Modules;
    using Ninject.Planning.Bindings;

    /// <summary>
    /// The service 1.
    /// </summary>
    [ServiceBehavior(IncludeExceptionDetailInFaults = true, InstanceContextMode = InstanceContextMode.Single)]
    public class Service1 : ServiceBase
    {
        private static UpdateWatcher.UpdateWatcher updateWatcher;

        /// <summary>
        /// Initializes a new instance of the <see cref="Service1"/> class.
        /// </summary>
        /// <param name="cancellationToken">
        /// The cancellation token.
        /// </param>
        /// <param name="cancellationTokenSource">
        /// The cancellation token source.
        /// </param>
        public Service1(CancellationToken cancellationToken, CancellationTokenSource cancellationTokenSource)
        {
            this.InitializeComponent();
            this.CancellationToken = cancellationToken;
            this.CancellationTokenSource = cancellationTokenSource;
            // Kernel is static, so building another instance rebuilds and replaces the shared
            // kernel.
            Kernel = RegisterNinjectKernel();
            // The watcher is static, so each new Service1 replaces the one seen by every instance.
            updateWatcher = new UpdateWatcher.UpdateWatcher(this.CancellationToken);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Service1"/> class. 
        /// </summary>
        public Service1()
        {
            this.InitializeComponent();
            Kernel = RegisterNinjectKernel();
        }

        /// <summary>
        /// Gets or sets the module list.
        /// </summary>
        public static List<IBinding> ModuleList { get; set; }

        /// <summary>
        /// Ядро
        /// </summary>
        public static IKernel Kernel { get; set; }

        /// <summary>
        /// The cancellation token.
        /// </summary>
        public CancellationToken CancellationToken { get; set; }

        /// <summary>
        /// Gets or sets the cancellation token source.
        /// </summary>
        private CancellationTokenSource CancellationTokenSource { get; set; }

        /// <summary>
        /// The start all scheduler.
        /// </summary>
        public void StartAllScheduler()
        {
            KernelBase kernelBase = (KernelBase)Kernel;
            BindingFlags bindingGlags = BindingFlags.NonPublic | BindingFlags.Instance;
            // Ninject exposes no public list of bindings, so the private "bindings" field of
            // KernelBase is read by reflection. If that field is renamed or retyped, GetField
            // returns null and this line throws.
            var bindings = ((Ninject.Infrastructure.Multimap<Type, IBinding>)typeof(KernelBase)
                        .GetField("bindings", bindingGlags).GetValue(kernelBase))
                .SelectMany(x => x.Value)
                .Where(x => x.Target == BindingTarget.Type)
                .ToList();

            foreach (var binding in bindings)
            {
                // Only interfaces declared on the bound service type are checked, so a module
                // bound under a type that does not itself implement IConnectorModule is skipped.
                if (binding.Service.GetInterfaces().Contains(typeof(IConnectorModule)))
                {
                    (Kernel.Get(binding.Service) as IConnectorModule).StartLoops(this.CancellationToken);
                }
            }

            // The watcher is created only by the constructor that takes a token. After the
            // parameterless constructor it stays null, and this call throws.
            updateWatcher.Start();
        }

        /// <summary>
        /// The on start.
        /// </summary>
        /// <param name="args">
        /// The args.
        /// </param>
        protected override void OnStart(string[] args)
        {
            Logger.Write($@"Служба запущена. Версия [{StaticSettings.Version} ]");
            this.StartAllScheduler();
        }

        /// <summary>
        /// The on stop.
        /// </summary>
        protected override void OnStop()
        {
            // This source is set only by the token-taking constructor; every module loop and the
            // update watcher observe its token.
            this.CancellationTokenSource.Cancel();
            Logger.Write(@"Служба остановлена");
        }

        /// <summary>
        /// Команды на регистрацию объектов в ядре Ninject
        /// </summary>
        /// <returns>
        /// The <see cref="IKernel"/>.
        /// </returns>
        private static IKernel RegisterNinjectKernel()
        {
            var kernel = new StandardKernel();
            try
            {
                RegisterServices(kernel);
                return kernel;
            }
            catch (Exception ex)
            {
                // The partly built kernel is disposed before rethrowing, so a failed registration
                // leaves no live kernel behind.
                kernel.Dispose();
                Logger.Write(@"Kernel Error" + ex.StackTrace, ex);
                throw;
            }
        }

        /// <summary>
        /// Регистрация всех реализаций
        /// </summary>
        /// <param name="kernel">Ядро</param>
        private static void RegisterServices(IKernel kernel)
        {
            // Every DLL matching the pattern is scanned for Ninject modules, so dropping in a
            // library adds its bindings.
            kernel.Load("*.dll"); // путь к исполняемому файлу.
            ModuleList = new List<IBinding>();
            // Rebind drops any binding for ISettingsDecorator loaded from the DLLs, so
            // SettingsDecorator always wins.
            kernel.Rebind < ISettingsDecorator>().To<SettingsDecorator>();
        }

        /// <summary>
        /// The initialize component.
        /// </summary>
        private void InitializeComponent()
        {
            this.ServiceName = @"ElrotorConnectorService";
        }
    }
}
