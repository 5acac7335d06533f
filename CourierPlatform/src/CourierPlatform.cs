/*
 * Registers the module's services in a Ninject kernel and runs the exchange as a repeating Quartz
 * job. OnLoad stores the kernel in a static property and binds interfaces to implementations, so
 * it must run before StartToRunLoops or GetUserControl resolve services from that kernel.
 * StartToRunLoops loads the settings, clamps the exchange interval, creates a scheduler with its
 * own instance name and schedules CourierJob with the cancellation token and an iteration counter
 * in its data map. StopToRunLoops pauses that scheduler and WaitForLoopsToComplete shuts it down;
 * both do nothing if no scheduler was created.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Connector.Common;
using CourierPlatform.Core;
using CourierPlatform.Core.Courier;
using CourierPlatform.Core.Courier.FilterHandlers;
using CourierPlatform.Core.Courier.Upload;
using CourierPlatform.Core.Interfaces;
using CourierPlatform.Core.Sheduler;
using CourierPlatform.Settings;
using CourierPlatform.UI;
using Ninject;
using Ninject.Infrastructure;
using Ninject.Modules;
using Quartz;
using Quartz.Impl;

namespace CourierPlatform
{
    public interface ICourierPlatform : IConnectorPlatform, INinjectModule
    {
    }

    /// <summary>
    /// Описание платформы обмена СФЕРА Курьер
    /// </summary>
    public class CourierPlatform : ICourierPlatform, IConnectorPlatform, INinjectModule, IHaveKernel
    {
        /// <summary>
        /// One value serves as scheduler instance name and id, and as name and group of both the
        /// job and the trigger.
        /// </summary>
        private const string ModuleName = "Courier";
        /// <summary>
        /// Interval bounds in minutes, the same as the limits of ConnectionSettingsForm.
        /// </summary>
        private const int MinExchangePeriod = 5;
        private const int MaxExchangePeriod = 120;

        private IScheduler _scheduler;

        /// <summary>
        /// Static, so services can be resolved without the module instance; null until OnLoad has
        /// run.
        /// </summary>
        public static IKernel Kernel { get; private set; }

        IKernel IHaveKernel.Kernel => Kernel;

        /// <summary>
        /// Key of the job's iteration counter in the JobDataMap; readers should use this property
        /// rather than retype the literal.
        /// </summary>
        public static string IterationCounterName => "IterationСounter";

        public string Name => "Модуль для платформы СФЕРА Курьер";

        public void OnLoad(IKernel kernel)
        {
            Kernel = kernel;
            kernel.Bind<ICourierPlatform>().To<CourierPlatform>();
            // Singleton scope makes every resolve return the same CourierSettings object, so the
            // instance loaded in StartToRunLoops is also the one given to MainControl; of the
            // other bindings only ContragentFilterHandler is a singleton, the rest give a new
            // object per request.
            kernel.Bind<ICourierSettings>().To<CourierSettings>().InSingletonScope();
            kernel.Bind<IStaticSettings>().To<StaticSettings>();
            kernel.Bind<ISqliteDatabase>().To<SqliteDatabase>();
            kernel.Bind<ISqLiteDataBase>().To<SqLiteDataBase>();
            kernel.Bind<ISubscriptionEventManager>().To<SubscriptionEventManager>();
            kernel.Bind<IContragentFilterHandler>().To<ContragentFilterHandler>().InSingletonScope();
            kernel.Bind<IDirectionFilterHandler>().To<DirectionFilterHandler>();
            kernel.Bind<IDocumentTypeFilterHandler>().To<DocumentTypeFilterHandler>();
            kernel.Bind<ICorrectionDocumentsFilterHandler>().To<CorrectionDocumentsFilterHandler>();
            kernel.Bind<IBaseFilterHandler>().To<BaseFilterHandler>();
            kernel.Bind<IDocumentAttributeDataProvider>().To<DocumentAttributeDataProvider>();
            kernel.Bind<IDocumentAtributeDataProvider>().To<DocumentAtributeDataProvider>();
            kernel.Bind<IAccountCreator>().To<AccountCreator>();
            kernel.Bind<IAccountWorkerFactory>().To<AccountWorkerFactory>();
            kernel.Bind<IUserModulesFactory>().To<UserModulesFactory>();
            kernel.Bind<IClientWrapperFactory>().To<ClientWrapperFactory>();
            kernel.Bind<IDownloadDocumentFactory>().To<DownloadDocumentFactory>();
            kernel.Bind<IUnprocessedDocumentFactory>().To<UnprocessedDocumentFactory>();
            kernel.Bind<ISubscriptionWorker>().To<SubscriptionWorker>();
            kernel.Bind<IDownloadDocument>().To<DownloadDocumentUserModule>();
            kernel.Bind<IDownloadTicket>().To<DownloadTicketUserModule>();
            kernel.Bind<IAutoSigner>().To<Autosigner>();
            kernel.Bind<IAutosignerTickets>().To<AutoSignerTicketsUserModule>();
            kernel.Bind<IStatusMonitoring>().To<StatusMonitoring>();
            kernel.Bind<IUpload>().To<UploadDocuments>();
            kernel.Bind<IUploadTicket>().To<UploadTickets>();
        }

        public void OnUnload(IKernel kernel)
        {
        }

        public void OnVerifyRequiredModules()
        {
        }

        /// <summary>
        /// Запускает обмен по расписанию с интервалом из настроек
        /// </summary>
        public void StartToRunLoops(CancellationToken cancellationToken)
        {
            try
            {
                var settings = Kernel.Get<ICourierSettings>();
                // Settings are loaded before ExchangePeriod is read, otherwise the interval would
                // not come from storage.
                settings.Load();
                // Clamps into 5..120 minutes: 3 gives 5, 200 gives 120, 30 stays 30.
                var period = Math.Min(Math.Max(settings.ExchangePeriod, MinExchangePeriod), MaxExchangePeriod);
                Logger.Write($"Создание расписания запуска модуля СФЕРА Курьер. Интервал запуска: {period} мин.");

                // Своё имя планировщика: CourierJob приостанавливает весь свой планировщик.
                var properties = new NameValueCollection
                {
                    { "quartz.scheduler.instanceName", ModuleName },
                    { "quartz.scheduler.instanceId", ModuleName },
                };
                // The Quartz calls return tasks and are waited on synchronously here.
                _scheduler = new StdSchedulerFactory(properties).GetScheduler().GetAwaiter().GetResult();
                _scheduler.Start().GetAwaiter().GetResult();

                var job = JobBuilder.Create<CourierJob>().WithIdentity(ModuleName, ModuleName).Build();
                // CourierJob reads the token under the key "CancellationToken"; the counter starts
                // as a long, 0L.
                job.JobDataMap.Put("CancellationToken", cancellationToken);
                job.JobDataMap.Put(IterationCounterName, 0L);

                // With NextWithRemainingCount, fire times missed (for example while paused) are
                // skipped and the trigger waits for the next scheduled time instead of firing at
                // once.
                var trigger = TriggerBuilder.Create()
                    .WithIdentity(ModuleName, ModuleName)
                    .WithSimpleSchedule(s => s.WithIntervalInMinutes(period).RepeatForever().WithMisfireHandlingInstructionNextWithRemainingCount())
                    .Build();

                _scheduler.ScheduleJob(job, trigger).GetAwaiter().GetResult();
            }
            catch (SchedulerException ex)
            {
                Logger.Error("Ошибка создания расписания запуска модуля СФЕРА Курьер", ex, true);
            }
        }

        public void StopToRunLoops()
        {
            // PauseAll stops further firing; a job already running is not interrupted.
            _scheduler?.PauseAll().GetAwaiter().GetResult();
        }

        public void WaitForLoopsToComplete()
        {
            // Shutdown(true) returns only after running jobs have completed.
            _scheduler?.Shutdown(true).GetAwaiter().GetResult();
        }

        public Control GetUserControl()
        {
            // A new control is built on each call with services resolved from the static kernel.
            return new MainControl(Kernel.Get<ICourierSettings>(), Kernel.Get<IAccountCreator>(), Kernel.Get<IDownloadDocumentFactory>(), Kernel.Get<IClientWrapperFactory>());
        }

        public Image GetLogo()
        {
            return global::CourierPlatform.Properties.Resources.courier_logo;
        }
    }
}
