/*
 * Builds one router per distinct login for an exchange platform by asking Ninject for the IRouter
 * binding named after the platform's ToString text, and passes the account in as a constructor
 * argument.
 */
using System.Linq;
using System.Collections.Generic;
using Ninject;
using Ninject.Parameters;
using Ninject.Syntax;

namespace Connector.Common.Core
{
    public class RouterFactory : IRouterFactory
    {
        private readonly IResolutionRoot _resolutionRoot;

        public RouterFactory(IResolutionRoot resolutionRoot)
        {
            _resolutionRoot = resolutionRoot;
        }

        public IEnumerable<IRouter> Get(IEnumerable<ILicenseEDIAccount> licenseEDIAccounts, ExchangePlatform exchangePlatform)
        {
            var routersMapByLogin = new Dictionary<string, IRouter>();

            foreach (var licenseEDIAccount in licenseEDIAccounts.Where(x => x.ExchangePlatform == exchangePlatform))
            {
                // Only the first account with a given login gets a router; later accounts with the
                // same login are skipped.
                if (routersMapByLogin.ContainsKey(licenseEDIAccount.Login))
                {
                    continue;
                }

                // The true flag lets the argument also reach dependencies that are resolved for
                // the router.
                var router = _resolutionRoot.Get<IRouter>(exchangePlatform.ToString(), new ConstructorArgument("licenseEDIAccount", licenseEDIAccount, true));
                routersMapByLogin.Add(licenseEDIAccount.Login, router);
            }

            return routersMapByLogin.Select(x => x.Value);
        }

        public IRouter Get(ILicenseEDIAccount licenseEDIAccount, ExchangePlatform exchangePlatform)
        {
            // Returns null when the account belongs to another platform, because the filter then
            // leaves nothing.
            return Get(new List<ILicenseEDIAccount>() { licenseEDIAccount }, exchangePlatform).FirstOrDefault();
        }
    }
}
