/*
 * Hosts the connector as a Windows service. It builds a Ninject kernel from the modules found in
 * the service's DLLs, then starts the background loops of each resolved connector platform plus a
 * shared update watcher. The token-taking constructor also applies log retention settings resolved
 * from the kernel. OnStart starts the loops; OnStop pauses them, cancels the shared token and
 * waits a bounded time for running work. The kernel sits in a static property so scheduled jobs
 * created outside this class can resolve settings from it. The platforms started in a run are kept
 * in a list, so stop and wait reach those same instances.
 */
using Ninject;
using Ninject.Modules;
using Ninject.Planning.Bindings;
using Service.UpdateWatcher;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.ServiceProcess;
using System.Threading;

namespace Service
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single,
    IncludeExceptionDetailInFaults = true)]
    public class ConnectorService : ServiceBase
    {
        /// <summary>
        /// Static, so one watcher exists per process and is shared by every service instance; its
        /// scheduler is only created when StartToRunLoops runs.
        /// </summary>
        private static readonly UpdateWatcher.UpdateWatcher UpdateWatcher = new UpdateWatcher.UpdateWatcher();
        public static List<IBinding> ModuleList { get; set; }
        /// <summary>
        /// Set by each constructor; UpdateWatcherJob reads it to resolve ConnectorSettings, so it
        /// must be assigned before the first scheduled job fires.
        /// </summary>
        public static IKernel Kernel { get; set; }
        /// <summary>
        /// Holds the platform instances resolved in StartToRunLoops, so stop and wait act on those
        /// objects rather than on newly resolved ones.
        /// </summary>
        private List<Connector.Common.IConnectorPlatform> PlatformList { get; } = new List<Connector.Common.IConnectorPlatform>();
        public CancellationToken CancellationToken { get; set; }
        private CancellationTokenSource CancellationTokenSource { get; set; }

        public ConnectorService(CancellationToken cancellationToken, CancellationTokenSource cancellationTokenSource)
        {
            InitializeComponent();
            CancellationToken = cancellationToken;
            CancellationTokenSource = cancellationTokenSource;
            Kernel = RegisterNinjectKernel();
            // Must follow the kernel assignment above, because the settings are resolved from
            // Kernel.
            ApplyUserLogSettings();
        }

        public ConnectorService()
        {
            InitializeComponent();
            Kernel = RegisterNinjectKernel();
        }

        public void StartToRunLoops()
        {
            var kernelBase = (KernelBase)Kernel;
            var bindingFlags = BindingFlags.NonPublic | BindingFlags.Instance;
            // Ninject offers no public list of all bindings, so its private bindings multimap is
            // read through reflection; only bindings targeting a type are kept, which drops
            // constant, method and provider bindings.
            var field = typeof(KernelBase).GetField("bindings", bindingFlags);
            var bindings = (Ninject.Infrastructure.Multimap<Type, IBinding>)field.GetValue(kernelBase);
            var bindingList = bindings.SelectMany(x => x.Value).Where(x => x.Target == BindingTarget.Type).ToList();

            // Cleared so a repeated start doesn't leave earlier instances in the list for stop and
            // wait to act on again.
            PlatformList.Clear();
            foreach (var binding in bindingList)
            {
                if (binding.Service.GetInterfaces().Contains(typeof(Connector.Common.IConnectorPlatform)))
                {
                    // If the resolved object isn't an IConnectorPlatform, the cast yields null,
                    // which is still added; the null-conditional calls here and in stop and wait
                    // skip it.
                    var platform = Kernel.Get(binding.Service) as Connector.Common.IConnectorPlatform;
                    PlatformList.Add(platform);
                    // Every platform gets the same service-wide token, so cancelling the source in
                    // OnStop reaches all of them and the update job.
                    platform?.StartToRunLoops(CancellationToken);
                }
            }
            UpdateWatcher.StartToRunLoops(CancellationToken);
        }

        public void StopToRunLoops()
        {
            foreach (var platform in PlatformList)
            {
                platform?.StopToRunLoops();
            }
            UpdateWatcher?.StopToRunLoops();
        }

        public void WaitForLoopsToComplete()
        {
            foreach (var platform in PlatformList)
            {
                platform?.WaitForLoopsToComplete();
            }
            UpdateWatcher?.WaitForLoopsToComplete();
        }

        protected override void OnStart(string[] args)
        {
            Logger.Write("Служба запущена. Версия [" + Connector.Common.Settings.StaticSettings.ProductVersion + "]");
            StartToRunLoops();
        }

        protected override void OnStop()
        {
            Logger.Write("Остановка службы.");
            // Waiting runs on a separate thread so OnStop can put a limit on how long it blocks.
            var joinThread = new Thread(WaitForLoopsToComplete);
            try
            {
                StopToRunLoops();
                Logger.Write("Остановка запуска новых итераций.");
                // Order matters: pausing first keeps new iterations from starting, cancelling then
                // signals those already running, and only after that does the join thread wait for
                // them.
                CancellationTokenSource.Cancel();
                Logger.Write("Команда отмены запущенных итераций.");
                joinThread.Start();
                // Polls once a second for at most 30 rounds, so the wait lasts about 30 seconds at
                // worst and ends early once every loop has completed.
                for (var i = 30; joinThread.ThreadState != ThreadState.Stopped && i > 0; i--)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(1));
                }
                Logger.Write("Завершено ожидание запущенных итераций.");
            }
            catch (Exception e)
            {
                Logger.Write("Ошибка при остановке службы", e);
            }

            // Also true when an exception left the try block before the join thread was started,
            // since an unstarted thread is not in the Stopped state.
            if (joinThread.ThreadState != ThreadState.Stopped)
            {
                Logger.Write("Будут завершены потоки.");
                // Ends the whole process, including loops still running, with the current exit
                // code; the call runs on a new thread while OnStop goes on to the log lines below.
                new Thread(() => { Environment.Exit(Environment.ExitCode); }).Start();
                Logger.Write("Потоки завершены.");
            }
            Logger.Write("Служба остановлена.");
        }

        private static IKernel RegisterNinjectKernel()
        {
            var kernel = new StandardKernel();
            try
            {
                RegisterServices(kernel);
                return kernel;
            }
            catch (Exception e)
            {
                // The partly configured kernel is disposed before rethrowing, so a failed
                // registration makes the constructor fail with no kernel assigned.
                kernel.Dispose();
                Logger.Write("Kernel Error" + e.StackTrace, e);
                throw;
            }
        }

        private static void RegisterServices(IKernel kernel)
        {
            // Loads every Ninject module in assemblies matching *.dll; the Rebind afterwards
            // replaces any ISettingsDecorator binding a module made, so it must stay after Load.
            kernel.Load("*.dll");
            ModuleList = new List<IBinding>();
            kernel.Rebind<Connector.Common.ISettingsDecorator>().To<Connector.Common.Settings.SettingsDecorator>();
        }

        private void InitializeComponent()
        {
            this.ServiceName = "ElrotorConnectorService";
        }

        private void ApplyUserLogSettings()
        {
            var connectorSettings = Kernel.Get<Connector.Common.Settings.ConnectorSettings>();
            Logger.ApplyUserSettings(connectorSettings);
        }
    }
}
