/*
 * Looks up an X509 certificate by thumbprint in the personal store, searching the current user's
 * store before the local machine's. On a duplicate thumbprint the current-user copy wins, and a
 * missing certificate yields null.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
 

namespace Connector.Common
{
    public static class CryptoUtils
    {
        public static X509Certificate2 FindCertificate(string thumbprint)
        {
            // A blank thumbprint is rejected before the try block, so callers get
            // ArgumentNullException itself and not the wrapped exception below.
            if (string.IsNullOrWhiteSpace(thumbprint))
            {
                throw new ArgumentNullException(nameof(thumbprint));
            }

            var locations = new[]
            {
                StoreLocation.CurrentUser,
                StoreLocation.LocalMachine
            };

            try
            {
                foreach (var location in locations)
                {
                    using (var store = new X509Store(StoreName.My, location))
                    {
                        store.Open(OpenFlags.ReadOnly);
                        // The false argument means expired or untrusted certificates are returned
                        // as well; validity is checked later by CertificateInfo.IsValid.
                        var certificates = store.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, false);
                        // The certificate outlives the disposed store, so the caller must dispose
                        // it, as ExistsLocalCertificate does.
                        var certificate = certificates.OfType<X509Certificate2>().FirstOrDefault();
                        if (certificate != null)
                            return certificate;
                    }
                }
                return null;
            }
            catch (Exception e)
            {
                // Any store failure is rethrown with a Russian message naming the thumbprint and
                // the cause kept as the inner exception.
                throw new Exception("Не найден сертификат с отпечатком " + thumbprint, e);
            }
        }
    }
}
