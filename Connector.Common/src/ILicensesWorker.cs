/*
 * Looks up licence accounts by file name or by INN and KPP, lists EDI accounts, reports licence
 * status, and checks a file.
 */
using System.Collections.Generic;
using Connector.Common.Core;

namespace Connector.Common
{
    public interface ILicensesWorker
    {
        ILicenseAccountBase GetAccount(string fileName);

        ILicenseCourierAccount GetCourierAccount(string inn, string kpp);

        List<ILicenseEDIAccount> GetLicenseEdiAccounts();

        StatusLicense GetStatusLicense(string inn, string kpp = null);

        bool IsCorrectFile(string fileName);
    }
}
