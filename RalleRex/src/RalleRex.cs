/*
 * Plugs the DALNERIX EDI module into a host that uses a Ninject kernel and runs its exchange on a
 * Quartz schedule. OnLoad stores the kernel in a static property and registers the module's
 * bindings, so it must run before GetUserControl or StartToRunLoops resolve anything from it.
 * StartToRunLoops clamps the exchange period in the shared settings, then creates a scheduler that
 * repeatedly runs the exchange job. StopToRunLoops pauses that scheduler and
 * WaitForLoopsToComplete shuts it down.
 */
using System.Collections.Specialized;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using RalleRex.Core;
using RalleRex.Core.Sheduler;
using RalleRex.Settings;
using RalleRex.UI;
using Connector.Common;
using Ninject;
using Ninject.Infrastructure;
using Ninject.Modules;
using Quartz;
using Quartz.Impl;
using File = System.IO.File;
using Path = System.IO.Path;

namespace RalleRex
{
    public class RalleRex : IRalleRex
    {
        private const string ModuleName = "EdiDalnerix";
        /// <summary>
        /// Bounds in minutes for the exchange interval; values outside 5 to 120 are clamped.
        /// </summary>
        private const int MinExchangePeriod = 5;
        private const int MaxExchangePeriod = 120;

        private IScheduler _scheduler;
        /// <summary>
        /// Guards settings loading inside the singleton factory, so concurrent first resolutions do
        /// not read the settings file at the same time.
        /// </summary>
        private static readonly object Locker = new object();

        public static IKernel Kernel { get; private set; }

        IKernel IHaveKernel.Kernel => Kernel;

        public string Name => "Модуль для платформы DALNERIX EDI";

        public static string IterationCounterName => "IterationСounter";

        public Control GetUserControl()
        {
            return new MainControl(Kernel.Get<IDalnerixSettings>(), Kernel.Get<IRouterFactory>(),
                Kernel.Get<ILicensesWorker>());
        }

        public Image GetLogo()
        {
            return Properties.Resource.ResourceManager.GetObject("Dalnerix") as Image;
        }

        public void OnLoad(IKernel kernel)
        {
            Kernel = kernel;

            kernel.Bind<IRalleRex>().To<RalleRex>();
            // Transient scope gives each resolution its own database instance, so a router that
            // disposes its database does not affect other consumers.
            kernel.Bind<IEcodDatabase>().To<EcodDatabase>().InTransientScope();
            kernel.Bind<IDalnerixSettings>().ToMethod(x =>
            {
                lock (Locker)
                {
                    var filename = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                        DalnerixSettings.DalnerixSettingsFileName);
                    // Settings are read from a file next to this module's assembly; if it is
                    // missing, defaults are used and nothing is written.
                    return File.Exists(filename) ? Helper.DeserializeFromFile<DalnerixSettings>(filename) : new DalnerixSettings();
                }
            }).InSingletonScope();
            // The router binding is named with the platform enum's name, the same value
            // DalnerixRouter returns from GetExchangePlatform.
            kernel.Bind<IRouter>().To<DalnerixRouter>().Named(ExchangePlatform.EDI_DALNERIX.ToString());
            kernel.Rebind<IRouterFactory>().To<Connector.Common.Core.RouterFactory>();
        }

        public void OnUnload(IKernel kernel)
        {
        }

        public void OnVerifyRequiredModules()
        {
        }

        public void StartToRunLoops(CancellationToken cancellationToken)
        {
            try
            {
                var dalnerixSettings = Kernel.Get<IDalnerixSettings>();

                // The clamped period is written back into the singleton settings, so other
                // consumers see it too: 2 becomes 5 and 300 becomes 120.
                dalnerixSettings.ExchangePeriod = dalnerixSettings.ExchangePeriod < MinExchangePeriod
                    ? MinExchangePeriod
                    : dalnerixSettings.ExchangePeriod;

                dalnerixSettings.ExchangePeriod = dalnerixSettings.ExchangePeriod > MaxExchangePeriod
                    ? MaxExchangePeriod
                    : dalnerixSettings.ExchangePeriod;

                Logger.Write($"Создание расписания запуска модуля DALNERIX EDI. Интервал запуска: {dalnerixSettings.ExchangePeriod} мин.");

                var properties = new NameValueCollection
                {
                    ["quartz.scheduler.instanceName"] = ModuleName,
                    ["quartz.scheduler.instanceId"] = ModuleName
                };

                var schedulerFactory = new StdSchedulerFactory(properties);

                // Quartz's API is asynchronous; these calls block until the scheduler exists and
                // is started.
                _scheduler = schedulerFactory.GetScheduler().GetAwaiter().GetResult();
                _scheduler.Start().GetAwaiter().GetResult();

                var jobDetail = JobBuilder
                    .Create<EdiDalnerixJob>()
                    .WithIdentity(ModuleName, ModuleName).Build();

                jobDetail.JobDataMap.Put("CancellationToken", cancellationToken);
                // The counter is stored as a long, so the job must read it back with that type.
                jobDetail.JobDataMap.Put(IterationCounterName, 0L);

                var trigger = TriggerBuilder.Create()
                    .WithIdentity(ModuleName, ModuleName)
                    .WithSimpleSchedule(s =>
                    {
                        // Without a start time the trigger starts immediately, so the first
                        // exchange runs at once and then every period; a missed firing is skipped
                        // and the next regular one is awaited.
                        s.WithIntervalInMinutes(dalnerixSettings.ExchangePeriod)
                            .RepeatForever().WithMisfireHandlingInstructionNextWithRemainingCount();
                    })
                    .Build();

                _scheduler.ScheduleJob(jobDetail, trigger).GetAwaiter().GetResult();
            }
            catch (SchedulerException ex)
            {
                // Only scheduler errors are caught here; other exceptions reach the caller.
                Logger.Write("Ошибка создания расписания запуска модуля DALNERIX EDI", ex);
            }
        }

        public void StopToRunLoops()
        {
            _scheduler?.PauseAll().GetAwaiter().GetResult();
        }

        public void WaitForLoopsToComplete()
        {
            // Passing true makes the shutdown wait for running jobs to complete before returning.
            _scheduler?.Shutdown(true).GetAwaiter().GetResult();
        }
    }
}
