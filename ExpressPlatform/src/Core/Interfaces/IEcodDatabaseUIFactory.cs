/*
 * Supplies an IEcodDatabaseUI for a given licensed EDI account.
 */
using Connector.Common;

namespace ExpressPlatform.Core.Interfaces;

public interface IEcodDatabaseUIFactory
{
    IEcodDatabaseUI Get(ILicenseEDIAccount licenseEDIAccount);
}
