/*
 * Quartz job that runs one exchange pass with the DalneRixEDI platform. It raises an iteration
 * counter kept in the job data map and requires a CancellationToken stored there. It loads the EDI
 * licenses and pauses the whole scheduler when none match the platform. It then asks the router
 * factory for routers and runs Exchange on each in turn. DisallowConcurrentExecution keeps runs
 * from overlapping, and PersistJobDataAfterExecution saves the updated counter for the next run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ninject;
using Ninject.Parameters;
using Quartz;

namespace RalleRex.Core.Sheduler
{
    /// <summary>
    /// Основная задача Core. Отправка и получение сообщений серверу ECOM. Время выполнения задачи не определено и зависит от кол-ва переданных и полученных сообщений.
    /// </summary>
    [DisallowConcurrentExecution]
    [PersistJobDataAfterExecution]
    public class EdiDalnerixJob : IJob
    {
        public async Task Execute(IJobExecutionContext context)
        {
            long iterationCounter = 0;

            try
            {
                var jobDataMap = context.JobDetail.JobDataMap;
                iterationCounter = jobDataMap.GetLong(RalleRex.IterationCounterName);
                // Keeps the counter positive. MaxValue − 1 becomes MaxValue, and MaxValue becomes
                // 1.
                iterationCounter = iterationCounter % long.MaxValue + 1;
                jobDataMap.Put(RalleRex.IterationCounterName, iterationCounter);

                var ct = jobDataMap.Get("CancellationToken");

                // The token must be stored as a boxed CancellationToken. Any other value, or none,
                // ends the run with a log entry only.
                if (ct is CancellationToken cancellationToken)
                {
                    var dateSheduler = context.Trigger.StartTimeUtc.LocalDateTime.ToString("dd.MM.yyyy HH:mm:ss");
                    Logger.Write($"Дата и время начала работы по расписанию модуля DALNERIX EDI: {dateSheduler}.");
                    Logger.Write($"Начало итерации {iterationCounter} модуля DALNERIX EDI.");

                    cancellationToken.ThrowIfCancellationRequested();

                    var licenseWorker = RalleRex.Kernel.Get<Connector.Common.ILicensesWorker>();
                    List<Connector.Common.ILicenseEDIAccount> licenses = licenseWorker.GetLicenseEdiAccounts();

                    var licenses_check1 = licenses.Where(x => x.ExchangePlatform == Connector.Common.ExchangePlatform.DalneRixEDI);

                    if (!licenses_check1.Any())
                    {
                        Logger.Write("Отсутствуют лицензии. Работа по расписанию модуля DALNERIX EDI будет завершена.");
                        // PauseAll pauses every trigger in this scheduler, so later runs do not
                        // fire until triggers are resumed.
                        await context.Scheduler.PauseAll();
                    }

                    var routerFactory = RalleRex.Kernel.Get<Connector.Common.IRouterFactory>();
                    
                    var routers = routerFactory.Get(licenses, Connector.Common.ExchangePlatform.DalneRixEDI);
                    foreach (var router in routers)
                    {
                        // The using block disposes each router after its exchange, even when
                        // Exchange throws.
                        using (router)
                        {
                            // Cancellation is checked before each router. The resulting
                            // OperationCanceledException is caught below and logged as a cancelled
                            // iteration.
                            cancellationToken.ThrowIfCancellationRequested();

                            router.ProgressbarActivity += MainFormProgressbarActivate;
                            router.ProgressbarTextLabel += MainFormProgressbarTextLabel;

                            router.Exchange(cancellationToken);
                        }
                    }
                }
                else
                {
                    Logger.Write($"Итерация {iterationCounter} модуля DALNERIX EDI остановлена из-за отсутствия токена отмены.");
                }
            }
            catch (OperationCanceledException)
            {
                Logger.Write($"Итерация {iterationCounter} модуля DALNERIX EDI остановлена по причине отмены выполнения.");
            }
            catch (Exception e)
            {
                Logger.Write($"Итерация {iterationCounter} модуля DALNERIX EDI остановлена из-за критической ошибки", e);
            }
            finally
            {
                Logger.Write($"Завершение итерации {iterationCounter} модуля DALNERIX EDI.");
            }
        }
        /// <summary>
        /// Both handlers are empty, so progress events raised by routers have no visible effect
        /// here.
        /// </summary>
        private static void MainFormProgressbarTextLabel(string value)
        {

        }

        private static void MainFormProgressbarActivate(bool visible)
        {

        }
    }
}
