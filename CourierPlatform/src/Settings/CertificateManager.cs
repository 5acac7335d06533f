/*
 * Supplies the platform's certificate manager: an instance set through SetManager if there is one,
 * otherwise a default that reads the personal store of the current user and then the local
 * machine, keeping only certificates with a private key.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using Connector.Common.Settings;

namespace CourierPlatform.Settings
{
    internal static class CertificateManagerFactory
    {
        /// <summary>
        /// Shared static state: after SetManager, Create returns this same instance rather than a
        /// new default.
        /// </summary>
        private static ICertificateManager _customCertificateManager = null;
        internal static ICertificateManager Create()
        {
            if (_customCertificateManager != null)
                return _customCertificateManager;
            return new CertificateManager();
        }

        internal static void SetManager(ICertificateManager certificateManager)
        {
            _customCertificateManager = certificateManager;
        }
    }

    internal class CertificateManager : ICertificateManager
    {
        public ICollection<Cert> GetCertificatesFromStore()
        {
            // Current-user certificates come first, and certificates found in both stores are not
            // merged.
            return GetCertificates(StoreLocation.CurrentUser)
                .Concat(GetCertificates(StoreLocation.LocalMachine))
                .ToList();
        }

        private static ICollection<Cert> GetCertificates(StoreLocation location)
        {
            var result = new List<Cert>();
            var store = new X509Store(StoreName.My, location);
            // OpenExistingOnly makes Open fail instead of creating a missing store.
            store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
            foreach (var cert in store.Certificates)
                if (cert.HasPrivateKey)
                    result.Add(new Cert(cert));
            store.Close();
            return result;
        }
    }
}
