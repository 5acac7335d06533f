/*
 * Describes a signing certificate for the settings by its thumbprint and its subject fields. It is
 * built from an X509Certificate2, from a library Certificate, or by assigning Thumbprint, which
 * looks the certificate up in the CurrentUser and LocalMachine personal stores. The name,
 * position, INN and organisation properties only read the parsed subject and give null when there
 * is none. The raw certificate is left out of XML, so after loading only Thumbprint brings the
 * subject back.
 */
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using Syletro.Eds.Api;

namespace Connector.Common.Settings
{
    public class Cert : ICert, IDeepCloneable<Cert>
    {
        #region Private Members
        private CertSubject _subject;
        private string _thumbprint;
        #endregion

        #region .ctor
        public Cert()
        {
        }

        public Cert(X509Certificate2 certificate)
        {
            _subject = new CertSubject(certificate.Subject);
            _thumbprint = certificate.Thumbprint;
            HasPrivateKey = certificate.HasPrivateKey;
            Certificate = certificate;
        }

        /// <summary>
        /// From this type only the subject and the thumbprint are taken; HasPrivateKey stays false
        /// and Certificate stays null.
        /// </summary>
        public Cert(Certificate certificate)
        {
            _subject = new CertSubject(certificate.Subject);
            _thumbprint = certificate.Thumbprint;
        }
        #endregion

        #region ICert Members

        /// <summary>
        /// Kept out of XML; an object loaded from XML has a null Certificate until one is assigned.
        /// </summary>
        [XmlIgnore]
        public X509Certificate2 Certificate { get; set; }

        /// <summary>
        /// Наименование должности
        /// </summary>
        public string Dolgnost
        {
            get { return _subject?.T; }
        }

        /// <summary>
        /// ФИО из CN
        /// </summary>
        public string Fio
        {
            get { return _subject?.FIO; }
        }

        /// <summary>
        /// Фамилия
        /// </summary>
        public string FamilyName
        {
            get { return _subject?.FamilyName; }
        }

        /// <summary>
        /// Имя и отчество
        /// </summary>
        public string FirstName
        {
            get { return _subject?.FirstName; }
        }

        /// <summary>
        /// ИНН
        /// </summary>
        public string Inn
        {
            get { return _subject?.INN; }
        }

        /// <summary>
        /// Общее имя (FIO)
        /// </summary>
        public string Name
        {
            get { return _subject?.CN; }
        }

        /// <summary>
        /// Название организации из сертификата
        /// </summary>
        public string Orgname
        {
            get { return _subject?.Orgname; }
        }

        /// <summary>
        /// Отчество
        /// </summary>
        public string SecondName
        {
            get { return _subject?.SecondName; }
        }

        /// <summary>
        /// Отпечаток
        /// </summary>
        public string Thumbprint
        {
            get
            {
                return _thumbprint;
            }
            set
            {
                var thumbPrint = value;

                // An empty value clears only the thumbprint; the subject and HasPrivateKey keep
                // their earlier values.
                if (string.IsNullOrEmpty(thumbPrint))
                {
                    _thumbprint = null;
                    return;
                }

                var userStore = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                var machineStore = new X509Store(StoreName.My, StoreLocation.LocalMachine);

                // OpenExistingOnly keeps a missing store from being created.
                userStore.Open(OpenFlags.OpenExistingOnly);
                machineStore.Open(OpenFlags.OpenExistingOnly);
                var collection = new X509Certificate2Collection();

                collection.AddRange(userStore.Certificates.Find(X509FindType.FindByThumbprint, thumbPrint, false));
                collection.AddRange(machineStore.Certificates.Find(X509FindType.FindByThumbprint, thumbPrint, false));

                userStore.Close();
                machineStore.Close();

                // User store results were added first, so when both stores hold the certificate,
                // the user store's copy is taken.
                var certCollection = collection.Find(X509FindType.FindByThumbprint, thumbPrint, false);
                // An unknown thumbprint reads back as null after it is assigned.
                if (certCollection.Count == 0)
                {
                    _thumbprint = null;
                    return;
                }

                var cert = certCollection[0];

                _subject = new CertSubject(cert.Subject);
                // The thumbprint is taken from the certificate that was found, not from the text
                // that was given. Certificate is not set here, so it keeps its earlier value.
                _thumbprint = cert.Thumbprint;
                HasPrivateKey = cert.HasPrivateKey;
            }
        }

        public bool HasPrivateKey { get; set; }
        #endregion

        /// <summary>
        /// Without a Certificate the copy shares the same subject object; with one, the subject is
        /// parsed again and the certificate is copied into a new X509Certificate2, so the copy owns
        /// its own.
        /// </summary>
        public Cert DeepClone()
        {
            var clone = (Cert)MemberwiseClone();

            if (Certificate != null)
            {
                clone._subject = new CertSubject(Certificate.Subject);
                clone._thumbprint = Certificate.Thumbprint;
                clone.HasPrivateKey = Certificate.HasPrivateKey;
                clone.Certificate = new X509Certificate2(Certificate);
            }

            return clone;
        }
    }
}
