/*
 * Carries out one scheduled update check. It reads the cancellation token from the merged job data
 * and stops early if cancellation was requested. Otherwise it runs UpdateWatcherProcess as a
 * non-manual update, with settings resolved from the service's static kernel. Errors are logged,
 * not rethrown.
 */
using Ninject;
using Quartz;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Service.UpdateWatcher
{
    /// <summary>
    /// Quartz won't start this job while an earlier run of the same job is still executing.
    /// </summary>
    [DisallowConcurrentExecution]
    public class UpdateWatcherJob : IJob
    {
        public async Task Execute(IJobExecutionContext context)
        {
            try
            {
                if (context.MergedJobDataMap.Get("CancellationToken") is CancellationToken cancellationToken)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    // Relies on ConnectorService.Kernel being set; a fresh process object is built
                    // each run because Execute disposes its HTTP client.
                    var updateWatcherProcess = new UpdateWatcherProcess(ConnectorService.Kernel.Get<Connector.Common.Settings.ConnectorSettings>());

                    updateWatcherProcess.Execute(false, cancellationToken);
                }
                else
                {
                    Logger.Write("Итерация проверки обновлений остановлена из-за отсутствия токена отмены.");
                }
            }
            catch (OperationCanceledException)
            {
                Logger.Write("Итерация проверки обновлений остановлена по причине отмены выполнения.");
            }
            catch (Exception e)
            {
                Logger.Write("Итерация проверки обновлений остановлена из-за критической ошибки", e);
            }
            finally
            {
                Logger.Write("Итерация проверки обновлений закончена.");
            }
        }
    }
}
