/*
 * Quartz job that runs one EDI exchange pass each time its trigger fires. It keeps an iteration
 * counter in the job's data map, requires a cancellation token from that map and loads license
 * accounts. It then lets each ExpressEDI router produced by the factory exchange in turn. Every
 * outcome, including cancellation and errors, is logged and not rethrown.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Connector.Common;
using Ninject;
using Quartz;
using ExpressPlatform.Core;
using Quartz.Util;

namespace ExpressPlatform.Core.Sheduler
{
    /// <summary>
    /// Prevents overlapping runs of this job and saves the data map after each run, which is what
    /// keeps the counter growing between firings.
    /// </summary>
    [DisallowConcurrentExecution]
    [PersistJobDataAfterExecution]
    public class EdiExpressJob : IJob
    {
        private void MainFormProgressbarTextLabel(string value)
        {
        }

        private void MainFormProgressbarActivate(bool visible)
        {
        }

        public async Task Execute(IJobExecutionContext context)
        {
            // Значение счетчика итераций.
            var counter = 0L;
            try
            {
                
                var map = context.JobDetail.JobDataMap;
                counter = map.GetLong(ExpressPlatform.IterationCounterName);
                // Wraps instead of overflowing: 5 becomes 6, while long.MaxValue becomes 0 + 1 =
                // 1.
                counter = counter % long.MaxValue + 1;
                map.Put(ExpressPlatform.IterationCounterName, counter);

                // The token must be stored under this key beforehand; without it the iteration
                // ends before any exchange.
                if (!(map.Get("CancellationToken") is CancellationToken cancellationToken))
                {
                    Logger.Write($"Итерация {counter} модуля СФЕРА EDI остановлена из-за отсутствия токена отмены.");
                    return;
                }

                var runDateStr = context.Trigger.StartTimeUtc.LocalDateTime.ToString("dd.MM.yyyy HH:mm:ss");
                Logger.Write($"Дата и время начала работы по расписанию модуля СФЕРА EDI: {runDateStr}.");
                Logger.Write($"Начало итерации {counter} модуля СФЕРА EDI.");
                
                cancellationToken.ThrowIfCancellationRequested();
                
                Logger.Write("Получение списка пользователей.");
                var licenseEdiAccounts = ExpressPlatform.Kernel.Get<ILicensesWorker>().GetLicenseEdiAccounts();

                if (!licenseEdiAccounts.Any(x => x.ExchangePlatform == Connector.Common.ExchangePlatform.ExpressEDI))
                {
                    Logger.Write("Отсутствуют лицензии. Работа по расписанию модуля СФЕРА EDI будет завершена.");
                    // Pauses every trigger in the scheduler, but this iteration still continues
                    // into the router loop below.
                    await context.Scheduler.PauseAll();
                }
                
                foreach (var router in ExpressPlatform.Kernel.Get<IRouterFactory>()
                             .Get(licenseEdiAccounts, Connector.Common.ExchangePlatform.ExpressEDI))
                {
                    // Each router is disposed after its exchange, even if that exchange throws.
                    using (router)
                    {
                        // Checked before each router starts, so a cancel is noticed between
                        // exchanges.
                        cancellationToken.ThrowIfCancellationRequested();
                        
                        router.ProgressbarActivity += MainFormProgressbarActivate;
                        router.ProgressbarTextLabel += MainFormProgressbarTextLabel;
                        router.Exchange(cancellationToken);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                Logger.Write($"Итерация {counter} модуля СФЕРА EDI остановлена по причине отмены выполнения.");
            }
            catch (Exception e)
            {
                Logger.Error($"Итерация {counter} модуля СФЕРА EDI остановлена из-за критической ошибки", e);
            }
            finally
            {
                Logger.Write($"Завершение итерации {counter} модуля СФЕРА EDI.");
            }
        }
    }
}
