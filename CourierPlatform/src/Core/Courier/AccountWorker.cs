/*
 * Runs one exchange iteration for a single account and stops early at the first preparation step
 * that fails. It first refreshes the account's INN and KPP from the server, then checks the
 * license with those values, then refreshes the requisites of every counterparty named in the
 * settings, and saves the settings only when something changed. After that it creates the account
 * directories and runs each user module in turn, disposing each one when it finishes. The client
 * wrapper is shared by every step and disposed when the iteration ends, whatever the outcome.
 */
using System;
using System.Linq;
using System.Threading;
using Connector.Common;
using Connector.Common.Core;
using Connector.Common.Settings;
using Connector.Common.Settings.FilterSettings;
using Syletro.Eds.Api;
using CourierPlatform.Core.Interfaces;
using CourierPlatform.Settings;

namespace CourierPlatform.Core.Courier
{
    public class AccountWorker : IAccountWorker
    {
        /// <summary>
        /// Its log settings decide whether memory diagnostics are written around each module.
        /// </summary>
        private readonly ConnectorSettings _connectorSettings;
        /// <summary>
        /// Persists the whole settings store; called after account or counterparty values are
        /// changed in place.
        /// </summary>
        private readonly ICourierSettings _courierSettings;
        /// <summary>
        /// Account settings that are edited in place during synchronisation and then saved through
        /// _courierSettings.
        /// </summary>
        private readonly Account _account;
        private readonly IUserModulesFactory _userModulesFactory;
        /// <summary>
        /// Server client for this iteration; the finally block in Exchange disposes it, so it
        /// serves a single Exchange call.
        /// </summary>
        private readonly Connector.Common.IClientWrapper _clientWrapper;
        private readonly ILicensesWorker _licensesWorker;
        private readonly IContragentFilterHandler _contragentFilterHandler;

        public AccountWorker(IUserModulesFactory userModulesFactory,
            ILicensesWorker licensesWorker,
            ConnectorSettings connectorSettings,
            ICourierSettings courierSettings,
            Connector.Common.IClientWrapper clientWrapper,
            IContragentFilterHandler contragentFilterHandler,
            Account account)
        {
            _userModulesFactory = userModulesFactory;
            _licensesWorker = licensesWorker;
            _connectorSettings = connectorSettings;
            _courierSettings = courierSettings;
            _clientWrapper = clientWrapper;
            _contragentFilterHandler = contragentFilterHandler;
            _account = account;
        }

        /// <summary>
        /// The order of steps matters: the license check reads _account.Inn and _account.Kpp, so
        /// SynchronizeAccountRequisites must run first to bring them up to date.
        /// </summary>
        public void Exchange(long iterationNumber, CancellationToken cancellationToken)
        {
            // Exceptions never leave this method; cancellation and errors are logged, and the
            // finally block still runs.
            try
            {
                Logger.Write($"Начало итерации {iterationNumber} для пользователя.");
                cancellationToken.ThrowIfCancellationRequested();
                if (!SynchronizeAccountRequisites())
                {
                    Logger.Write("Итерация будет завершена на этапе обновления реквизитов компании пользователя.");
                    return;
                }

                if (!CheckStatusLicense())
                {
                    Logger.Write("Итерация будет завершена на этапе проверки лицензии.");
                    return;
                }

                if (!SynchronizeContragentRequisites())
                {
                    Logger.Write("Итерация будет завершена на этапе обновления реквизитов контрагентов.");
                    return;
                }

                _account.CreateDirectories();
                var modules = _userModulesFactory.GetUserModules(_account, _clientWrapper);

                // Cancellation is checked before each module, so a cancel request stops the
                // iteration between modules rather than partway through one.
                foreach (var module in modules)
                {
                    // The using block disposes the module even when Process throws, before the
                    // exception reaches the outer catch.
                    using (module)
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        Logger.Write($"{module.Name}. Запуск.");
                        // The return value is reused so that the event manager counter is logged
                        // only when memory diagnostics are switched on.
                        if (LogMemoryDiagnostics())
                            Logger.Write($"Диагностический параметр менеджера событий: {SubscriptionEventManager.SubscriptionEventsListLength}.");
                        module.Process(cancellationToken);
                        LogMemoryDiagnostics();
                        Logger.Write($"{module.Name}. Завершение.");
                        LogMemoryDiagnostics();
                    }
                }
            }
            catch (OperationCanceledException)
            {
                LogMemoryDiagnostics();
                Logger.Write($"Итерация {iterationNumber} для пользователя остановлена по причине отмены задания.");
            }
            catch (Exception e)
            {
                LogMemoryDiagnostics();
                Logger.Error("Возникла ошибка обмена: ", e);
            }
            finally
            {
                // Runs on success, on early return, on cancellation and on error, so the signature
                // buffer and the client wrapper are released at the end of every iteration.
                Logger.Write($"Завершение итерации {iterationNumber} для пользователя.");
                MchdExtensions.DisposeSignatureMchdBuffer();
                _clientWrapper?.Dispose();
            }
        }

        /// <summary>
        /// Returns whether diagnostics were written, letting callers add further diagnostic lines
        /// only in that case.
        /// </summary>
        private bool LogMemoryDiagnostics()
        {
            if (_connectorSettings.LogSetting.EnabledLogMemoryDiagnostics)
            {
                Logger.Write(MemoryDiagnostics.GetMemoryUsageInfo());
                Logger.Write(MemoryDiagnostics.GetGarbageCollectionInfo());
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compares the stored INN and KPP with the company returned by the server and overwrites
        /// them on difference; any exception is logged and turned into false so that Exchange stops
        /// the iteration.
        /// </summary>
        private bool SynchronizeAccountRequisites()
        {
            try
            {
                var accountChanged = false;
                var company = _clientWrapper.GetMyCompany();

                if (_account.Inn != company.Inn)
                {
                    Logger.Write("ИНН компании изменён с " + _account.Inn + " на " + company.Inn);
                    _account.Inn = company.Inn;
                    accountChanged = true;
                }

                if (_account.Kpp != company.Kpp)
                {
                    Logger.Write("KPP компании изменён с " + _account.Kpp + " на " + company.Kpp);
                    _account.Kpp = company.Kpp;
                    accountChanged = true;
                }

                // Saves once for both fields, and not at all when nothing changed.
                if (accountChanged)
                    _courierSettings.Save();

                // Only supplier companies set the client name on the two loggers; other company
                // types leave it as it was.
                if (company.CompanyType == Syletro.Eds.Core.CompanyType.Supplier)
                {
                    Logger.ClientName = company.Name;
                    Connector.Common.Core.Logger.ClientName = company.Name;
                }
                return true;
            }
            catch (Exception e)
            {
                Logger.Error("Возникла ошибка при обновлении реквизитов компании пользователя.", e);
                return false;
            }
        }

        /// <summary>
        /// Refreshes the stored Id, INN, KPP, name and OGRN of every counterparty rule from the
        /// server and returns false as soon as one rule cannot be resolved.
        /// </summary>
        private bool SynchronizeContragentRequisites()
        {
            try
            {
                var settingChanged = false;
                // Sign and Download rules are merged into one list, with a null list treated as
                // empty; a counterparty listed in both is looked up twice.
                var ediCodeContragentMchdRules = (_account.Sign.Filters.ContragentFilter.ContragentRules ?? Enumerable.Empty<ContragentRule>())
                    .Concat(_account.Download.Filters.ContragentFilter.ContragentRules ?? Enumerable.Empty<ContragentRule>())
                    .ToList();

                foreach (var contragentRule in ediCodeContragentMchdRules)
                {
                    // A null rule or an empty EdiCode ends synchronisation with false before
                    // anything is saved, although rules already updated keep their new values in
                    // memory.
                    if (string.IsNullOrEmpty(contragentRule?.EdiCode))
                    {
                        Logger.Write("В настройках СФЕРА Курьер обнаружен контрагент с пустым идентификатором EdiCode. Необходимо проверить настройки.");
                        return false;
                    }

                    // The server is the source of truth; every differing field below is
                    // overwritten and marks the settings as changed.
                    var contragent = _contragentFilterHandler.GetCompany(contragentRule.EdiCode, _clientWrapper);

                    if (contragent == null)
                    {
                        Logger.Write($"Контрагент - {contragentRule.Name.ReplaceNullOrEmpty("Неизвестно")}" +
                            $"[ИНН:{contragentRule.Inn.ReplaceNullOrEmpty("-")}, " +
                            $"КПП:{contragentRule.Kpp.ReplaceNullOrEmpty("-")}, " +
                            $"ИДУЧЭДО:{contragentRule.EdiCode.ReplaceNullOrEmpty("-")}]");
                        return false;
                    }

                    if (contragentRule.Id != contragent.Id)
                    {
                        contragentRule.Id = contragent.Id;
                        settingChanged = true;
                    }
                    if (contragentRule.Inn != contragent.Inn)
                    {
                        contragentRule.Inn = contragent.Inn;
                        settingChanged = true;
                    }
                    if (contragentRule.Kpp != contragent.Kpp)
                    {
                        contragentRule.Kpp = contragent.Kpp;
                        settingChanged = true;
                    }

                    if (contragentRule.Name != contragent.Name)
                    {
                        contragentRule.Name = contragent.Name;
                        settingChanged = true;
                    }

                    // The rule's Ogrn is compared with the company's RegistryNumber.
                    if (contragentRule.Ogrn != contragent.RegistryNumber)
                    {
                        contragentRule.Ogrn = contragent.RegistryNumber;
                        settingChanged = true;
                    }
                }

                // MCHD rules reuse the merged list: a Sign or Download rule with the same EdiCode
                // was already refreshed in the loop above, so its values are copied without
                // another server call.
                foreach (var contragentMchdRules in _account.Mchd.ContragentSettings.ContragentMchdRules)
                {
                    if (string.IsNullOrEmpty(contragentMchdRules?.EdiCode))
                    {
                        Logger.Write("В настройках СФЕРА Курьер обнаружен контрагент с пустым идентификатором EdiCode. Необходимо проверить настройки.");
                        return false;
                    }

                    // Every element here is non-null, because the first loop returned false on a
                    // null rule.
                    var contragentRule = ediCodeContragentMchdRules.FirstOrDefault(x => x.EdiCode == contragentMchdRules.EdiCode);
                    // Example: an MCHD rule with an EdiCode that appears in neither filter list is
                    // resolved through the server just like the filter rules; one that appears
                    // there copies that rule's freshly updated values.
                    if (contragentRule == null)
                    {
                        var contragent = _contragentFilterHandler.GetCompany(contragentMchdRules.EdiCode, _clientWrapper);

                        if (contragent == null)
                        {
                            Logger.Write($"Контрагент - {contragentMchdRules.Name.ReplaceNullOrEmpty("Неизвестно")}" +
                                $"[ИНН:{contragentMchdRules.Inn.ReplaceNullOrEmpty("-")}, " +
                                $"КПП:{contragentMchdRules.Kpp.ReplaceNullOrEmpty("-")}, " +
                                $"ИДУЧЭДО:{contragentMchdRules.EdiCode.ReplaceNullOrEmpty("-")}]");
                            return false;
                        }
                        if (contragentMchdRules.Id != contragent.Id)
                        {
                            contragentMchdRules.Id = contragent.Id;
                            settingChanged = true;
                        }
                        if (contragentMchdRules.Inn != contragent.Inn)
                        {
                            contragentMchdRules.Inn = contragent.Inn;
                            settingChanged = true;
                        }
                        if (contragentMchdRules.Kpp != contragent.Kpp)
                        {
                            contragentMchdRules.Kpp = contragent.Kpp;
                            settingChanged = true;
                        }
                        if (contragentMchdRules.Name != contragent.Name)
                        {
                            contragentMchdRules.Name = contragent.Name;
                            settingChanged = true;
                        }
                        if (contragentMchdRules.Ogrn != contragent.RegistryNumber)
                        {
                            contragentMchdRules.Ogrn = contragent.RegistryNumber;
                            settingChanged = true;
                        }
                    }
                    else
                    {
                        if (contragentMchdRules.Id != contragentRule.Id)
                        {
                            contragentMchdRules.Id = contragentRule.Id;
                            settingChanged = true;
                        }
                        if (contragentMchdRules.Inn != contragentRule.Inn)
                        {
                            contragentMchdRules.Inn = contragentRule.Inn;
                            settingChanged = true;
                        }
                        if (contragentMchdRules.Kpp != contragentRule.Kpp)
                        {
                            contragentMchdRules.Kpp = contragentRule.Kpp;
                            settingChanged = true;
                        }
                        if (contragentMchdRules.Name != contragentRule.Name)
                        {
                            contragentMchdRules.Name = contragentRule.Name;
                            settingChanged = true;
                        }
                        if (contragentMchdRules.Ogrn != contragentRule.Ogrn)
                        {
                            contragentMchdRules.Ogrn = contragentRule.Ogrn;
                            settingChanged = true;
                        }
                    }
                }

                // A single save covers changes from both loops.
                if (settingChanged)
                    _courierSettings.Save();

                return true;
            }
            catch (Exception e)
            {
                Logger.Error("Возникла ошибка при обновлении реквизитов контрагентов.", e);
                return false;
            }
        }

        /// <summary>
        /// Any status other than Success is logged as an error together with the account login, INN
        /// and KPP, and makes Exchange stop.
        /// </summary>
        private bool CheckStatusLicense()
        {
            var result = _licensesWorker.GetStatusLicense(_account.Inn, _account.Kpp);
            if (result != StatusLicense.Success)
                Logger.Error($"Результат проверки лицензии для аккаунта {_account.Login} (ИНН={_account.Inn}, КПП={_account.Kpp}): {result.GetDescription()}", new Exception("Ошибка проверки лицензии."));
            return result == StatusLicense.Success;
        }
    }
}
