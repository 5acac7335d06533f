/*
 * Loads the certificate list once, when it is built, through the factory's current manager, and
 * then answers exact-match thumbprint lookups against that list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace Connector.Common.Settings
{
    public class CertificateCatalog
    {
        #region Private Members
        private readonly List<Cert> _certificates;
        #endregion

        #region .ctor
        public CertificateCatalog()
        {
            var certManager = CertificateManagerFactory.Create();
            _certificates = certManager.GetCertificatesFromStore();
        }
        #endregion

        #region Public Properties
        public List<Cert> Certificates
        {
            get { return _certificates; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Проверка наличия сертификата по thumbprint
        /// </summary>
        public bool FindCertByThumbprint(string thumbprint)
        {
            // The default manager puts an empty Cert first, so a null thumbprint is always found.
            return _certificates.Exists(x => x.Thumbprint == thumbprint);
        }

        public X509Certificate2 GetCertificate(string thumbPrint)
        {
            // Gives null when no entry matches or when the matching entry has no X509 object.
            return _certificates.FirstOrDefault(x => x.Thumbprint == thumbPrint)?.Certificate;
        }
        #endregion
    }
}
