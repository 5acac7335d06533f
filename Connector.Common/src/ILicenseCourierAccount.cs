/*
 * Licence account identified by INN and KPP strings.
 */
namespace Connector.Common
{
    public interface ILicenseCourierAccount : ILicenseAccountBase
    {
        string INN { get; set; }

        string KPP { get; set; }
    }
}
