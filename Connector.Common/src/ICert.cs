/*
 * Wraps an X509Certificate2 and its thumbprint, both settable, plus read-only strings such as Fio,
 * Inn and Orgname, and a private-key flag.
 */
using System.Security.Cryptography.X509Certificates;

namespace Connector.Common
{
    public interface ICert
    {
        X509Certificate2 Certificate { get; set; }

        string Dolgnost { get; }

        string Fio { get; }

        string FamilyName { get; }

        string FirstName { get; }

        string Inn { get; }

        string Name { get; }

        string Orgname { get; }

        string SecondName { get; }

        string Thumbprint { get; set; }

        bool HasPrivateKey { get; }
    }
}
