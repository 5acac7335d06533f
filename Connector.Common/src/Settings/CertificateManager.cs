/*
 * Lists the selectable certificates: one empty Cert first, then each certificate with a private
 * key from the CurrentUser personal store, then from the LocalMachine one. A certificate held in
 * both stores appears twice.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace Connector.Common.Settings
{
    internal class CertificateManager : ICertificateManager
    {
        public List<Cert> GetCertificatesFromStore()
        {
            var certList = new List<Cert>();

            // The empty entry has no thumbprint and makes the list's first item a "no certificate"
            // choice.
            certList.Add(new Cert());

            var userStore = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            userStore.Open(OpenFlags.ReadWrite | OpenFlags.OpenExistingOnly);
            var collection1 = userStore.Certificates;
            userStore.Close();

            var machineStore = new X509Store(StoreName.My, StoreLocation.LocalMachine);
            // The machine store is opened read-only; the collections are taken before each store
            // is closed.
            machineStore.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
            var collection2 = machineStore.Certificates;
            machineStore.Close();

            var enumerator = collection1.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var cert = new Cert(enumerator.Current);
                if (cert.HasPrivateKey)
                {
                    certList.Add(cert);
                }
            }

            enumerator = collection2.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var cert = new Cert(enumerator.Current);
                if (cert.HasPrivateKey)
                {
                    certList.Add(cert);
                }
            }

            return certList;
        }
    }
}
