/*
 * Runs the update check on a Quartz scheduler. StartToRunLoops creates a named scheduler and
 * registers UpdateWatcherJob with the service's cancellation token in its job data plus a
 * repeating trigger. StopToRunLoops pauses all triggers so no new run begins.
 * WaitForLoopsToComplete then shuts the scheduler down, waiting for a run in progress. Both do
 * nothing if no scheduler was created.
 */
using Quartz;
using Quartz.Impl;
using System;
using System.Collections.Specialized;
using System.Threading;

namespace Service.UpdateWatcher
{
    public interface IUpdateWatcher
    {
        void StartToRunLoops(CancellationToken cancellationToken);

        void StopToRunLoops();

        void WaitForLoopsToComplete();

        void RunUpdate();
    }

    public class UpdateWatcher : IUpdateWatcher
    {
        private const string Name = "UpdateWatcher";
        /// <summary>
        /// 1440 minutes, i.e. one day between checks.
        /// </summary>
        private const int PeriodInMinutes = 1440;
        private IScheduler _scheduler;

        public void StartToRunLoops(CancellationToken cancellationToken)
        {
            try
            {
                Logger.Write($"Создание расписания для проверки наличия обновлений. Интервал запуска: {PeriodInMinutes} мин.");
                var properties = new NameValueCollection
                {
                    ["quartz.scheduler.instanceName"] = Name,
                    ["quartz.scheduler.instanceId"] = Name
                };
                var schedulerFactory = new StdSchedulerFactory(properties);
                _scheduler = schedulerFactory.GetScheduler().GetAwaiter().GetResult();
                _scheduler.Start().GetAwaiter().GetResult();

                var job = JobBuilder.Create<UpdateWatcherJob>().WithIdentity(Name, Name).Build();
                job.JobDataMap.Put("CancellationToken", cancellationToken);
                // The first check fires one period after start, not at once: started at 10:00, it
                // first runs at 10:00 the next day, then every 24 hours. After a misfire, missed
                // runs are skipped and the schedule resumes at the next regular time.
                var trigger = TriggerBuilder.Create()
                    .WithIdentity(Name, Name)
                    .StartAt(DateTime.Now.AddMinutes(PeriodInMinutes))
                    .WithSimpleSchedule(s =>
                    {
                        s.WithIntervalInMinutes(PeriodInMinutes).RepeatForever().WithMisfireHandlingInstructionNextWithRemainingCount();
                    })
                    .Build();
                _scheduler.ScheduleJob(job, trigger).GetAwaiter().GetResult();
            }
            catch (SchedulerException e)
            {
                Logger.Write("Ошибка создания расписания для проверки наличия обновлений", e);
            }
        }

        public void StopToRunLoops()
        {
            _scheduler?.PauseAll().Wait();
        }

        public void WaitForLoopsToComplete()
        {
            // Passing true makes shutdown wait for executing jobs to finish.
            _scheduler?.Shutdown(true).Wait();
        }

        public void RunUpdate()
        {
        }
    }
}
