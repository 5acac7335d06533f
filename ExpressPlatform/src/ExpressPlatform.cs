/*
 * Wires the EDI exchange module into a Ninject kernel and runs it on a Quartz schedule. OnLoad
 * must run first: it stores the kernel in the static Kernel property and registers bindings,
 * including settings that are read once from a file next to the assembly. StartToRunLoops resolves
 * those settings, clamps the exchange period and schedules EdiExpressJob to repeat at that
 * interval. StopToRunLoops pauses the scheduler and WaitForLoopsToComplete shuts it down.
 * GetUserControl and GetLogo give the host window its panel and image.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ExpressPlatform.Core;
using ExpressPlatform.Core.Interfaces;
using ExpressPlatform.Core.Sheduler;
using ExpressPlatform.Settings;
using ExpressPlatform.UI;
using Connector.Common;
using Connector.Common.Core;
using Ninject;
using Ninject.Infrastructure;
using Ninject.Modules;
using Quartz;
using Quartz.Impl;
using Logger = ExpressPlatform.Core.Logger;

namespace ExpressPlatform
{
    /// <summary>
    /// Описание платформы обмена СФЕРА EDI
    /// </summary>
    public class ExpressPlatform : IExpressPlatform, IConnectorPlatform, INinjectModule, IHaveKernel
    {
        #region Конструкторы и инициализация

        /// <summary>
        /// Used as the scheduler's instance name and id, as the job and trigger name and group, and
        /// as the resource key for the logo.
        /// </summary>
        private const string ModuleName = "EdiExpress";
        /// <summary>
        /// Bounds, in minutes, that StartToRunLoops applies to ExchangePeriod.
        /// </summary>
        private const int MinExchangePeriod = 5;
        private const int MaxExchangePeriod = 120;

        /// <summary>
        /// Static, so the settings factory reads the file under one lock across all instances of
        /// this class.
        /// </summary>
        private static readonly object Locker = new object();
        /// <summary>
        /// Stays null until StartToRunLoops obtains a scheduler, which is why the stop and wait
        /// methods check it first.
        /// </summary>
        private IScheduler _scheduler;

        /// <summary>
        /// Static and null until OnLoad assigns it; every Kernel.Get call in this class depends on
        /// that.
        /// </summary>
        public static IKernel Kernel
        {
            get;
            private set;
        }

        IKernel IHaveKernel.Kernel { get { return Kernel;  } }


        #region IConnectorPlatform implementation

        /// <summary>
        /// Имя модуля обмена
        /// </summary>
        public string Name
        {
            get { return "Модуль для платформы СФЕРА EDI"; }
        }

        /// <summary>
        /// Инициализация модуля, выполняется перед его использованием
        /// </summary>
        public void OnLoad(IKernel kernel)
        {
            Kernel = kernel;            
            kernel.Bind<IExpressPlatform>().To<ExpressPlatform>();
            
            // Transient scope creates a new database object on every resolve.
            kernel.Bind<IEcodDatabase>().To<EcodDatabase>().InTransientScope();
            kernel
                .Bind<IEcodDatabaseUI>().To<EcodDatabase>().InTransientScope()
                .Named(ExchangePlatform.Express.ToString());

            // The factory runs once, on the first resolve; after that every consumer shares the
            // same settings object. If the file is missing, defaults are used.
            kernel
                .Bind<IExpressSettings>().ToMethod(x =>
                {
                    lock (Locker)
                    {
                        var path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), ExpressSettings.ExpressSettingsFileName);
                        return File. Exists(path)
                            ? Utils.DeserializeFromFile<ExpressSettings>(path)
                            : new ExpressSettings();
                    }
                })
                .InSingletonScope();

            kernel
                .Bind<IRouter>().To<ExpressRouter>()
                .Named(ExchangePlatform.Express.ToString());

            kernel
                .Bind<IEcodDatabaseUIFactory>().To<EcodDatabaseUIFactory>();

            // Rebind replaces any existing IRouterFactory binding instead of adding a second one.
            kernel.Rebind<IRouterFactory>().To<RouterFactory>();    
        }

        /// <summary>
        /// Освобождает ресурсы
        /// </summary>
        public void OnUnload(IKernel kernel)
        {
        }

        /// <summary>
        /// Проверяет наличие обязательных модулей 
        /// </summary>
        public void OnVerifyRequiredModules()
        {
           
        }

        /// <summary>
        /// Запускает обработку через равные промежутки времени
        /// </summary>
        public void StartToRunLoops(CancellationToken cancellationToken)
        {
            try
            {
                // The clamped value is written back into the shared singleton, so other readers
                // see it too. For example, 3 becomes 5, 200 becomes 120, and 30 is kept.
                var express = Kernel.Get<IExpressSettings>();

                //Установка расписания запуска задачи
                express.ExchangePeriod = express.ExchangePeriod < MinExchangePeriod ? MinExchangePeriod : express.ExchangePeriod;
                express.ExchangePeriod = express.ExchangePeriod > MaxExchangePeriod ? MaxExchangePeriod : express.ExchangePeriod;

                Logger.Write(String.Format("Создание расписания запуска модуля СФЕРА EDI. Интервал запуска: {0} мин.", express.ExchangePeriod));

                NameValueCollection properties = new NameValueCollection
                                                 {
                                                     { "quartz.scheduler.instanceName", ModuleName },
                                                     { "quartz.scheduler.instanceId", ModuleName },
                                                 };

                ISchedulerFactory schedulerFactory = new StdSchedulerFactory(properties);
                // GetAwaiter().GetResult() blocks the calling thread until each Quartz task
                // finishes.
                _scheduler = schedulerFactory.GetScheduler().GetAwaiter().GetResult();
                _scheduler.Start().GetAwaiter().GetResult();

                IJobDetail job = JobBuilder.Create<EdiExpressJob>()
                    .WithIdentity(ModuleName, ModuleName)
                    .Build();

                // The token and an iteration counter starting at 0 as a long are handed to the job
                // through its data map.
                job.JobDataMap.Put("CancellationToken", cancellationToken);
                job.JobDataMap.Put(IterationCounterName, 0L);

                ITrigger trigger = TriggerBuilder.Create()
                   .WithIdentity(ModuleName, ModuleName)
                   .WithSimpleSchedule(s =>
                   {
                       // With this misfire setting, missed firings are not run late; the trigger
                       // waits for its next scheduled time.
                       s.WithIntervalInMinutes(express.ExchangePeriod)
                           .RepeatForever()
                           .WithMisfireHandlingInstructionNextWithRemainingCount();
                   })
                   .Build();

                _scheduler.ScheduleJob(job, trigger).GetAwaiter().GetResult();
            }
            catch (SchedulerException ex)
            {
                // Only SchedulerException is caught here; a failure such as resolving the settings
                // still propagates to the caller.
                Logger.Error("Ошибка создания расписания запуска модуля СФЕРА EDI", ex, true);
            }
        }

        /// <summary>
        /// Останавливает обработку
        /// </summary>
        public void StopToRunLoops()
        {
            if (_scheduler != null)
            {
                // Pausing stops triggers from firing but keeps the scheduler alive; a job that is
                // already running is not interrupted.
                _scheduler.PauseAll().GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// Дождаться выполнения последней задачи
        /// </summary>
        public void WaitForLoopsToComplete()
        {
            if (_scheduler != null)
            {
                // Passing true makes Shutdown wait for executing jobs to finish before returning.
                _scheduler.Shutdown(true).GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// Получить элемент управления для отображения в основном окне
        /// </summary>
        public System.Windows.Forms.Control GetUserControl()
        {
            // Resolves dependencies from the static kernel and builds a new control on every call.
            return new MainControl(Kernel.Get<IExpressSettings>(), Kernel.Get<ILicensesWorker>(), Kernel.Get<IEcodDatabaseUIFactory>(), Kernel.Get<IRouterFactory>());
        }

        /// <summary>
        /// Логотипы
        /// </summary>
        public Image GetLogo()
        {
            // The as cast returns null if the resource is missing or is not an Image.
            return global::ExpressPlatform.Properties.Resources.ResourceManager.GetObject(ModuleName) as System.Drawing.Image;
        }
        #endregion

        #region Свойства

        /// <summary>
        /// Data map key for the iteration counter; it must match the key the job uses to read it.
        /// </summary>
        public static string IterationCounterName
        {
            get { return "IterationСounter"; }
        }

        #endregion


        #endregion
    }
}
