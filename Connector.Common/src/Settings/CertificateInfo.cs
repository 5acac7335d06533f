/*
 * Wraps a Syletro.Eds.Api certificate as an ICertificateInfo. The constructor copies the dates and
 * thumbprint and builds a CertSubject from the subject string. The name properties read from that
 * CertSubject, and IsValid combines a local store lookup with the date window.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using Syletro.Eds.Api;

namespace Connector.Common.Settings
{
    public sealed class CertificateInfo : ICertificateInfo
    {
        public CertificateInfo(Certificate certificate)
        {
            _subject = new CertSubject(certificate.Subject);
            NotAfter = certificate.NotAfter;
            NotBefore = certificate.NotBefore;
            Thumbprint = certificate.Thumbprint;
        }

        private readonly CertSubject _subject;

        private bool? _isExists;

        public string Title => _subject?.T;
        public string FamilyName => _subject?.FamilyName;
        public string Fio => _subject?.Fio;
        public string FirstName => _subject?.FirstName;
        /// <summary>
        /// The first read searches the local stores through CryptoUtils and caches the result;
        /// later changes to Thumbprint do not refresh it.
        /// </summary>
        public bool IsExists => _isExists ?? (bool)(_isExists = ExistsLocalCertificate(Thumbprint));
        public string Inn => _subject?.INN;
        public string CommonName => _subject?.CN;
        public DateTime NotAfter { get; set; }
        public DateTime NotBefore { get; set; }
        public string OrganizationName => _subject?.OrganizationName;
        public string SecondName => _subject?.SecondName;
        public string Thumbprint { get; set; }

        public bool IsValid()
        {
            return IsExists && (DateTime.Now > NotBefore && DateTime.Now < NotAfter);
        }

        private bool ExistsLocalCertificate(string thumbprint)
        {
            // A store failure surfaces here as the exception thrown by FindCertificate, and a null
            // result simply means false.
            using (var cert = CryptoUtils.FindCertificate(thumbprint))
            {
                return cert != null && cert.HasPrivateKey;
            }
        }
    }
}
