/*
 * Builds per-account objects from the Ninject kernel. ClientWrapperFactory resolves a
 * ClientWrapper, initializes it and logs it in; the other factories either go through that factory
 * or receive a ready client. AccountWorkerFactory gets a new logged-in client on every call and
 * passes it, with services from the kernel, to a new AccountWorker. UserModulesFactory resolves
 * the account's modules in a fixed order, initializes each one with the client, and registers
 * subscription event types once per module type in a set shared by the whole process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Connector.Common;
using Connector.Common.Settings;
using CourierPlatform.Core.Interfaces;
using CourierPlatform.Settings;
using Ninject;
using Ninject.Infrastructure;
using Ninject.Planning.Bindings;

namespace CourierPlatform.Core.Courier
{
    public class ClientWrapperFactory : IClientWrapperFactory
    {
        private readonly IKernel _kernel;

        public ClientWrapperFactory(IKernel kernel)
        {
            _kernel = kernel;
        }

        /// <summary>
        /// Клиент входит на сервер сразу: неверные учётные данные дают ClientException.
        /// </summary>
        public IClientWrapper GetClientWrapper(Account account)
        {
            // If Init or Login throws, the wrapper is disposed and the exception is rethrown. A
            // false result from Login does not throw, so the wrapper is still returned when the
            // token is empty.
            var clientWrapper = _kernel.Get<ClientWrapper>();
            try
            {
                clientWrapper.Init(account);
                clientWrapper.Login();
                return clientWrapper;
            }
            catch
            {
                clientWrapper.Dispose();
                throw;
            }
        }
    }

    public class AccountWorkerFactory : IAccountWorkerFactory
    {
        private readonly IKernel _kernel;

        public AccountWorkerFactory(IKernel kernel)
        {
            _kernel = kernel;
        }

        /// <summary>
        /// Каждому вызову нужен новый клиент: AccountWorker освобождает его в конце обмена.
        /// </summary>
        public IAccountWorker GetAccountWorker(Account account)
        {
            // Resolving the client factory from the kernel gives this client the same login and
            // cleanup path.
            var clientWrapper = _kernel.Get<IClientWrapperFactory>().GetClientWrapper(account);
            return new AccountWorker(_kernel.Get<IUserModulesFactory>(), _kernel.Get<ILicensesWorker>(), _kernel.Get<ConnectorSettings>(),
                _kernel.Get<ICourierSettings>(), clientWrapper, _kernel.Get<IContragentFilterHandler>(), account);
        }
    }

    public class UserModulesFactory : IUserModulesFactory
    {
        private static readonly HashSet<Type> RegisteredModules = new HashSet<Type>();
        private readonly IKernel _kernel;
        private readonly ISubscriptionEventManager _subscriptionEventManager;

        public UserModulesFactory(IKernel kernel, ISubscriptionEventManager subscriptionEventManager)
        {
            _kernel = kernel;
            _subscriptionEventManager = subscriptionEventManager;
        }

        /// <summary>
        /// Модули учётной записи в порядке работы: сначала загрузка событий, затем их обработчики, отправка,
        /// затем клиентские модули из других библиотек. Каждый модуль инициализирован клиентом учётной записи.
        /// </summary>
        public IEnumerable<IUserModule> GetUserModules(Account account, IClientWrapper clientWrapper)
        {
            // Modules come back in the order of this list, followed by additional modules sorted
            // by type name.
            var services = new List<Type>
            {
                typeof(ISubscriptionWorker), typeof(IDownloadDocument), typeof(IDownloadTicket), typeof(IAutoSigner),
                typeof(IAutosignerTickets), typeof(IStatusMonitoring), typeof(IUpload), typeof(IUploadTicket)
            };
            services.AddRange(GetAdditionalModuleServices(_kernel));

            var modules = new List<IUserModule>();
            foreach (var service in services)
            {
                IUserModule module = null;
                try
                {
                    // A module that fails to resolve, initialize or register is logged, disposed
                    // if it was created, and left out; the remaining modules are still returned.
                    module = (IUserModule)_kernel.Get(service);
                    module.Init(clientWrapper);
                    RegisterEventTypes(module);
                    modules.Add(module);
                }
                catch (Exception e)
                {
                    Logger.Error($"Не удалось подготовить модуль {module?.Name ?? service.Name}.", e);
                    (module as IDisposable)?.Dispose();
                }
            }
            return modules;
        }

        /// <summary>
        /// Модули, привязанные другими библиотеками как IAdditionalModule.
        /// </summary>
        public static IEnumerable<Type> GetAdditionalModuleServices(IKernel kernel)
        {
            // Reads Ninject's private bindings field by reflection; if the field is not found, the
            // result is empty instead of an exception.
            var field = typeof(KernelBase).GetField("bindings", BindingFlags.NonPublic | BindingFlags.Instance);
            var bindings = (Multimap<Type, IBinding>)field?.GetValue(kernel);
            // Only type bindings whose service implements IAdditionalModule count. Distinct drops
            // services bound more than once, and sorting by full name keeps the order stable.
            return bindings == null
                ? Enumerable.Empty<Type>()
                : bindings.SelectMany(x => x.Value)
                    .Where(x => x.Target == BindingTarget.Type && typeof(IAdditionalModule).IsAssignableFrom(x.Service))
                    .Select(x => x.Service)
                    .Distinct()
                    .OrderBy(x => x.FullName)
                    .ToList();
        }

        /// <summary>
        /// Каждый тип модуля регистрирует свои типы событий один раз: повторная регистрация мешает закрытию событий.
        /// </summary>
        private void RegisterEventTypes(IUserModule module)
        {
            lock (RegisteredModules)
            {
                // The set is static and shared by every factory instance, so the lock guards it
                // across threads. Add returns false for a type already seen, which ends the method
                // before any registration.
                if (!module.UseSubscription || module.EventTypes == null || !RegisteredModules.Add(module.GetType()))
                    return;
                // Event types repeated within one module are related only once.
                foreach (var eventType in module.EventTypes.Distinct())
                    _subscriptionEventManager.AddEventTypeRelation(eventType, module.GetType());
            }
        }
    }

    public class DownloadDocumentFactory : IDownloadDocumentFactory
    {
        private readonly IKernel _kernel;

        public DownloadDocumentFactory(IKernel kernel)
        {
            _kernel = kernel;
        }

        public IDownloadDocument GetDownloadDocument(Account account)
        {
            var downloadDocument = _kernel.Get<IDownloadDocument>();
            // Each call logs in a new client for the account and gives it to a newly resolved
            // downloader.
            downloadDocument.Init(_kernel.Get<IClientWrapperFactory>().GetClientWrapper(account));
            return downloadDocument;
        }
    }

    public class UnprocessedDocumentFactory : IUnprocessedDocumentFactory
    {
        private readonly IKernel _kernel;

        public UnprocessedDocumentFactory(IKernel kernel)
        {
            _kernel = kernel;
        }

        public IUnprocessedDocument GetUnprocessedDocument(IClientWrapper clientWrapper)
        {
            // The given client is used as is; no login happens here.
            return new UnprocessedDocument(_kernel.Get<ISqliteDatabase>(), clientWrapper);
        }
    }
}
