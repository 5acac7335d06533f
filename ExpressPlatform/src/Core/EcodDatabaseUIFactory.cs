/*
 * Creates the database UI for a license account by asking Ninject for the IEcodDatabaseUI binding
 * named after the Prizma platform. The account is passed as the constructor argument named
 * licenseEDIAccount, so the bound class's constructor needs a parameter with exactly that name.
 */
using Connector.Common;
using ExpressPlatform.Core.Interfaces;
using Ninject;
using Ninject.Parameters;
using Ninject.Syntax;
using ExchangePlatform = Connector.Common.ExchangePlatform;

namespace ExpressPlatform.Core
{
    public class EcodDatabaseUIFactory : IEcodDatabaseUIFactory
    {
        public EcodDatabaseUIFactory(IResolutionRoot resolutionRoot)
        {
            _resolutionRoot = resolutionRoot;
        }

        public IEcodDatabaseUI Get(ILicenseEDIAccount licenseEDIAccount)
        {
            return _resolutionRoot.Get<IEcodDatabaseUI>(ExchangePlatform.Prizma.ToString(), new IParameter[]
            {
                new ConstructorArgument("licenseEDIAccount", licenseEDIAccount, true),
            });
        }

        private IResolutionRoot _resolutionRoot;
    }
}
