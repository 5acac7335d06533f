/*
 * Courier license account: inherited validity intervals plus INN and KPP strings.
 */
using Connector.Common;

namespace License
{
    public class LicenseCourierAccount : LicenseAccountBase, ILicenseCourierAccount
    {
        public string INN { get; set; }
        public string KPP { get; set; }
    }
}
