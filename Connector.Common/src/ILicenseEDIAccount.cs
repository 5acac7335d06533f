/*
 * Licence account bound to one exchange platform, with login, password, directory and a read-only
 * EcodDbName.
 */
namespace Connector.Common
{
    public interface ILicenseEDIAccount : ILicenseAccountBase
    {
        string EcodDbName { get; }

        string Directory { get; set; }

        ExchangePlatform ExchangePlatform { get; set; }

        string Login { get; set; }

        string Password { get; set; }
    }
}
