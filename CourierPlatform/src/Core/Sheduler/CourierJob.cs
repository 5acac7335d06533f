/*
 * Runs one scheduled exchange pass over the configured accounts as a Quartz job.
 * DisallowConcurrentExecution keeps passes from overlapping, and PersistJobDataAfterExecution
 * carries the iteration counter in the job data map to the next run. Each pass loads and migrates
 * the courier settings. Then, for each account, it sets the logger context, builds a worker,
 * prepares the account's database tables, runs the exchange and checks memory use. Cancellation or
 * any other exception ends the pass, and the finally block logs its end.
 */
namespace CourierPlatform.Core.Sheduler
{
    using Connector.Common;
    using Connector.Common.Core;
    using Connector.Common.Settings;
    using global::CourierPlatform.Core.Interfaces;
    using global::CourierPlatform.Settings;
    using global::CourierPlatform.Settings.Migration;
    using Ninject;
    using Quartz;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;
    using Logger = global::CourierPlatform.Logger;

    [DisallowConcurrentExecution]
    [PersistJobDataAfterExecution]
    public class CourierJob : IJob
    {
        private static string CourierPlatformFileVersion
        {
            get
            {
                return Assembly.GetExecutingAssembly() != null ? FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion : string.Empty;
            }
        }

        /// <summary>
        /// Yields an empty string when there is no entry assembly.
        /// </summary>
        private static string ConnectorFileVersion
        {
            get
            {
                return Assembly.GetEntryAssembly() != null ? FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).FileVersion : string.Empty;
            }
        }

        /// <summary>
        /// Returns a completed task, since all the work is synchronous. Failures are logged, not
        /// rethrown.
        /// </summary>
        public Task Execute(IJobExecutionContext context)
        {
            long num1 = 0;

            try
            {
                JobDataMap mergedJobDataMap = context.JobDetail.JobDataMap;

                //Мы предполагаем, что долгое выполнение нумерации не грозит.
                num1 = mergedJobDataMap.GetLong(CourierPlatform.IterationCounterName);
                //Нумеруем запуски, начиная с первого, если превысим ограничение
                //по биту-знаку длинного целого, то сбрасываем...
                num1 = (num1 % long.MaxValue) + 1;
                // The incremented value is written back so the next run continues from it. For
                // example, a stored 41 becomes 42, and a stored long.MaxValue wraps to 1, which
                // also makes ConfigureDataBase rerun its schema check.
                mergedJobDataMap.Put(CourierPlatform.IterationCounterName, num1);

                // Without a CancellationToken in the job data nothing is processed, and only a
                // stop message is logged.
                if (mergedJobDataMap.Get("CancellationToken")
                        is CancellationToken cancellationToken)
                {
                    var trigerDateTime = context.Trigger.StartTimeUtc.LocalDateTime.ToString("dd.MM.yyyy HH:mm:ss");
                    Logger.Write($"Дата и время начала работы по расписанию модуля СФЕРА Курьер: {trigerDateTime}.");
                    Logger.Write($"Начало итерации {num1} модуля СФЕРА Курьер версии {CourierPlatformFileVersion}. Коннектор версии {ConnectorFileVersion}.");
                    cancellationToken.ThrowIfCancellationRequested();
                    ICourierSettings instance = CourierPlatform.Kernel.Get<ICourierSettings>();
                    instance.Load();
                    MigrationWorker migrationWorker = new MigrationWorker(instance);
                    // An incomplete settings migration ends the pass before any account is
                    // touched.
                    if (!migrationWorker.StartMigration())
                    {
                        Logger.Write("Миграция настроек СФЕРА Курьер до актуальной версии настроек полностью не произведена. Работа по расписанию модуля СФЕРА Курьер будет завершена.");
                        return Task.CompletedTask;
                    }
                    // With no accounts the whole scheduler is paused, and Wait blocks until that
                    // completes. The empty loop and the buffer clearing below still run.
                    if (instance.Accounts.Count == 0)
                    {
                        Logger.Write("Отсутствуют пользователи. Работа по расписанию модуля СФЕРА Курьер будет завершена.");
                        context.Scheduler.PauseAll().Wait();
                    }
                    foreach (Account account in instance.Accounts)
                    {
                        // Checked before each account, so a cancellation stops between accounts
                        // and skips the rest.
                        cancellationToken.ThrowIfCancellationRequested();
                        Logger.LoginName = account.ConnectorLogin;
                        Connector.Common.Core.Logger.LoginName = account.ConnectorLogin;
                        IAccountWorker accountWorker;
                        if (TryCreateAccount(account, out accountWorker))
                        {
                            // Database preparation runs only for accounts whose worker was
                            // created. An exception here or in Exchange leaves the loop and ends
                            // the pass for all the remaining accounts.
                            ConfigureDataBase(num1, account.ConnectorLogin);
                            accountWorker.Exchange(num1, cancellationToken);
                            MemoryUsageControl();
                        }
                        // Both loggers' context is reset after each account, so later entries are
                        // not tagged with this account's login.
                        Logger.ClientName = string.Empty;
                        Logger.LoginName = string.Empty;
                        Connector.Common.Core.Logger.ClientName = string.Empty;
                        Connector.Common.Core.Logger.LoginName = string.Empty;
                    }
                    CourierPlatform.Kernel.Get<IContragentFilterHandler>().ClearCompaniesBuffer();
                }
                else
                    Logger.Write(string.Format("Итерация {0} модуля СФЕРА Курьер остановлена из-за отсутствия токена отмены.", num1));
            }
            catch (OperationCanceledException)
            {
                Logger.Write(string.Format("Итерация {0} модуля СФЕРА Курьер остановлена по причине отмены выполнения.", num1));
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("Итерация {0} модуля СФЕРА Курьер остановлена из-за критической ошибки", num1), ex);
            }
            finally
            {
                Logger.Write(string.Format("Завершение итерации {0} модуля СФЕРА Курьер.", num1));
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Schema checks run only on the first iteration after start; loaded files are moved on every
        /// run.
        /// </summary>
        private static void ConfigureDataBase(long iterationNumber, string connectorLogin)
        {
            using (ISqliteDatabase db = CourierPlatform.Kernel.Get<ISqliteDatabase>())
            {
                // Table names get the connector login as a prefix before any other call, so the
                // checks below act on this account's tables.
                db.SetTableNamePrefix(connectorLogin);
                if (iterationNumber == 1)
                {
                    db.CheckAndPrepare();
                }
                // A failed transfer throws, and Execute catches it as a critical error that ends
                // the whole pass.
                if (!db.TransferLoadedFiles())
                    throw new Exception("Работа не может быть продолжена при наличии ошибки переноса данных из таблицы LoadedDocuments в таблицу DownloadedFiles.");
            }
        }

        private bool TryCreateAccount(Account account, out IAccountWorker accountWorker)
        {
            accountWorker = null;
            try
            {
                IAccountWorkerFactory accountWorkerFactory = CourierPlatform.Kernel.Get<IAccountWorkerFactory>();
                accountWorker = accountWorkerFactory.GetAccountWorker(account);
            }
            catch (Exception ex)
            {
                if (CourierPlatform.Kernel.Get<ConnectorSettings>().LogSetting.EnabledLogMemoryDiagnostics)
                {
                    Logger.Write(MemoryDiagnostics.GetMemoryUsageInfo());
                    Logger.Write(MemoryDiagnostics.GetGarbageCollectionInfo());
                }
                // The full error is logged only when ExpectedExceptions is non-null and none of
                // its entries appears in the message. A null list gives null, which is not false,
                // so only the bare message is written. That message is written in every case.
                if (CommonHelper.ExpectedExceptions?.Any(x => ex.Message.Contains(x)) == false)
                    Logger.Error("Ошибка в маршрутизаторе работы с учётной записью [" + account.ConnectorLogin + "].", ex);
                Logger.Write(ex.Message);
                return false;
            }
            return true;
        }

        private void MemoryUsageControl()
        {
            try
            {
                ConnectorSettings connectorSettings = CourierPlatform.Kernel.Get<ConnectorSettings>();
                if (connectorSettings?.ServiceSettings == null || !connectorSettings.ServiceSettings.MemoryUsageControl)
                    return;
                double sizeInMB = MemoryDiagnostics.GetPrivateMemorySizeInMb();
                string path = Path.Combine(new FileInfo(Assembly.GetEntryAssembly().Location).DirectoryName, "simulateMemoryThresholdExceeding.txt");
                bool simulation = File.Exists(path);
                // Either exceeding the configured threshold or the presence of the simulation file
                // next to the entry assembly triggers the stop.
                if (!(sizeInMB > connectorSettings.ServiceSettings.MemoryThresholdInMegabytes | simulation))
                    return;
                Logger.Write($"Контроль использования памяти: {sizeInMB:F2}.{(simulation ? " Симуляция." : string.Empty)}");
                Logger.Write("Служба будет остановлена.");
                // Environment.Exit(1) runs on a new thread, and the current thread does not wait
                // for it.
                new Thread(() => Environment.Exit(1)).Start();
                Logger.Write("Служба остановлена.");
            }
            catch (Exception ex)
            {
                Logger.Write("Ошибка в процессе контроля использования памяти: " + ex.Message + ".");
            }
        }
    }
}
