/*
 * Describes a certificate through its subject fields, validity window and thumbprint, and whether
 * it is installed locally.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace Connector.Common
{
    public interface ICertificateInfo
    {
        string CommonName { get; }
        string FamilyName { get; }
        string Fio { get; }
        string FirstName { get; }
        string Inn { get; }
        bool IsExists { get; }
        DateTime NotAfter { get; set; }
        DateTime NotBefore { get; set; }
        string OrganizationName { get; }
        string SecondName { get; }
        string Thumbprint { get; set; }
        string Title { get; }
        /// <summary>
        /// In CertificateInfo, true only if a local copy with a private key exists and the current
        /// time lies strictly between NotBefore and NotAfter.
        /// </summary>
        bool IsValid();
    }
}
