/*
 * Reads license XML files from the license folder and turns them into courier or EDI accounts.
 * Every public reader goes through IsCorrectFile, which puts back the base64 Data section (and,
 * for express files, the encrypted one) inside the loaded document and checks the XML signature
 * against an RSA key built from this assembly's public key. Courier files are found by a name
 * built from INN and KPP, and EDI files by the EC*.xml pattern. GetStatusLicense and
 * AddEdiAccountToList catch read failures and write a zip with the exception and the raw file into
 * the license folder.
 */
using Connector.Common;
using Connector.Common.Core;
using Connector.Common.Settings;
using Ionic.Zip;
using Ninject;
using Ninject.Infrastructure;
using Ninject.Modules;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace License
{
    public class LicensesWorker : INinjectModule, ILicensesWorker
    {
        public string Name => "Модуль работы с файлами лицензий";
        IKernel IHaveKernel.Kernel => Kernel;
        private static IKernel Kernel { get; set; }
        private static readonly object Locker = new object();

        /// <summary>
        /// The signature is checked first, then the first PlatformType element picks the account
        /// type; a file that fails the check returns null. Load and signature exceptions propagate,
        /// because this method has no catch.
        /// </summary>
        public ILicenseAccountBase GetAccount(string fileName)
        {
            if (IsCorrectFile(fileName))
            {
                var document = new XmlDocument();
                document.Load(fileName);

                // Only "express" and "ElrotorCourier" produce an account; any other value returns
                // null.
                switch (document.GetElementsByTagName("PlatformType")[0].InnerText)
                {
                    case "express":
                    {
                        var accounts = new List<ILicenseEDIAccount>();
                        // The EDI reader catches its own errors and adds an account only while the
                        // current time is inside its range, so an expired or failing express file
                        // gives an empty list and null here.
                        AddEdiAccountToList(fileName, accounts);

                        if (!accounts.Any())
                            return null;

                        return accounts.First();
                    }
                    case "ElrotorCourier":
                    {
                        var account = new LicenseCourierAccount()
                        {
                            INN = document.GetElementsByTagName("INN")[0].InnerText
                        };

                        // A missing KPP element and empty KPP text both become string.Empty, so
                        // KPP is never null on accounts built here.
                        if (document.GetElementsByTagName("KPP").Count == 0 ||
                            string.IsNullOrEmpty(document.GetElementsByTagName("KPP")[0].InnerText))
                        {
                            account.KPP = string.Empty;
                        }
                        else
                        {
                            account.KPP = document.GetElementsByTagName("KPP")[0].InnerText;
                        }

                        // The range runs from one year before today to LastWorkDate. ExtendRange
                        // throws if LastWorkDate is not later than that start, for example a date
                        // eighteen months ago.
                        var range = new Tuple<DateTime, DateTime>(DateTime.Today.AddYears(-1),
                            DateTime.Parse(document.GetElementsByTagName("LastWorkDate")[0].InnerText));

                        account.ExtendRange(range);

                        return account;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// A file is reopened here only when GetStatusLicense returns No_Error, so signature,
        /// platform, INN, KPP and expiry have already been checked. INN and KPP are taken from the
        /// arguments.
        /// </summary>
        public ILicenseCourierAccount GetCourierAccount(string inn, string kpp)
        {
            if (GetStatusLicense(inn, kpp) == StatusLicense.No_Error)
            {
                // Same naming rule as GetStatusLicense: INN 123 with KPP 456 gives C123_456.xml.
                string fileName = "C" + inn + (string.IsNullOrEmpty(kpp) ? string.Empty : "_" + kpp) + ".xml";
                string path = Path.Combine(StaticSettings.Paths.License, fileName);
                
                var doc = new XmlDocument();
                doc.Load(path);

                var account = new LicenseCourierAccount();

                var range = new Tuple<DateTime, DateTime>(DateTime.Today.AddYears(-1),
                    DateTime.Parse(doc.GetElementsByTagName("LastWorkDate")[0].InnerText));

                account.ExtendRange(range);

                account.INN = inn;
                account.KPP = string.IsNullOrEmpty(kpp) ? string.Empty : kpp;

                return account;
            }

            return null;
        }

        /// <summary>
        /// Each EC*.xml file is read on its own: a failing file leaves a zip and is skipped, and
        /// only accounts that are active now are returned.
        /// </summary>
        public List<ILicenseEDIAccount> GetLicenseEdiAccounts()
        {
            var list = new List<ILicenseEDIAccount>();
            var files = Directory.GetFiles(StaticSettings.Paths.License, "EC*.xml");

            foreach (var fileName in files)
            {
                AddEdiAccountToList(fileName, list);
            }

            return list;
        }

        public StatusLicense GetStatusLicense(string inn, string kpp = null)
        {
            // An empty KPP drops the suffix: INN 123 gives C123.xml, and the KPP comparison below
            // is then skipped.
            var filename = "C" + inn + (string.IsNullOrEmpty(kpp) ? string.Empty : "_" + kpp) + ".xml";
            var path = Path.Combine(StaticSettings.Paths.License, filename);

            if (File.Exists(path))
            {
                try
                {
                    if (IsCorrectFile(path))
                    {
                        var doc = new XmlDocument();
                        doc.Load(path);

                        // A mismatch is thrown so that the catch below handles it, which gives
                        // Error_Read plus an error zip. Invalid_Licence comes only from a failed
                        // signature check.
                        if (doc.GetElementsByTagName("PlatformType")[0].InnerText != "ElrotorCourier")
                            throw new Exception("PlatformType != ElrotorCourier");

                        if (doc.GetElementsByTagName("INN")[0].InnerText != inn)
                            throw new Exception("INN != " + inn);

                        if (!string.IsNullOrEmpty(kpp) && doc.GetElementsByTagName("KPP")[0].InnerText != kpp)
                            throw new Exception("KPP != " + kpp);

                        // The comparison is by date: a LastWorkDate of today still gives No_Error,
                        // and yesterday gives End_Licence. DateTime.Parse uses the current
                        // culture.
                        return DateTime.Parse(doc.GetElementsByTagName("LastWorkDate")[0].InnerText) < DateTime.Today
                            ? StatusLicense.End_Licence
                            : StatusLicense.No_Error;
                    }

                    return StatusLicense.Invalid_Licence;
                }
                catch (Exception e)
                {
                    // For C123_456.xml the zip is C123_456_ErrorData.zip in the license folder. It
                    // holds the exception text and the raw file bytes.
                    var zipName = Path.GetFileNameWithoutExtension(path) + "_ErrorData.zip";

                    PackagingErrorToZipArchive(Path.Combine(StaticSettings.Paths.License, zipName), e,
                        new[] { File.ReadAllBytes(path) });

                    return StatusLicense.Error_Read;
                }
            }

            return StatusLicense.Not_found_file;
        }

        public bool IsCorrectFile(string fileName)
        {
            var document = new XmlDocument();

            document.Load(fileName);

            //express
            if (document.GetElementsByTagName("PlatformType")[0].InnerText == "express")
            {
                // The resource is split into two halves, with an odd length giving the extra byte
                // to the second half (the salt). Rfc2898DeriveBytes then yields a 32-byte key and
                // after it a 16-byte IV. AddEdiAccountToList repeats this derivation, and both
                // copies must stay identical.
                var data = License.Properties.Resources.ElrotorConnectorRandomData0;
                var length = data.Length;

                var data1 = new byte[length / 2];
                var data2 = new byte[length / 2 + length % 2];
                Array.Copy(data, data1, data1.Length);
                Array.Copy(data, data1.Length, data2, 0, data2.Length);

                using (var derive = new Rfc2898DeriveBytes(data1, data2, 12345))
                {
                    var key = derive.GetBytes(32);
                    var iv = derive.GetBytes(16);

                    var nodeData = document.GetElementsByTagName("Data")[1];

                    var bytes = Decrypt(Convert.FromBase64String(nodeData.InnerText), key, iv);
                    var strEnc = System.Text.Encoding.UTF8.GetString(bytes);

                    // The ciphertext node (the second Data element) is removed, and the decrypted
                    // XML root is imported and appended at the end of the root element, so the
                    // signature is checked over the plain content.
                    document.DocumentElement?.RemoveChild(nodeData);

                    var doc = new XmlDocument();
                    doc.LoadXml(strEnc);
                    var data33 = document.ImportNode(doc.DocumentElement ?? throw new InvalidOperationException(),
                        true);
                    document.DocumentElement?.AppendChild(data33);
                }
            }

            // This is the first Data element left after the step above. Its base64 XML is swapped
            // in the same way before the check.
            var node = document.GetElementsByTagName("Data")[0];

            var bytes0 = Convert.FromBase64String(node.InnerText);
            var strEnc0 = System.Text.Encoding.UTF8.GetString(bytes0);

            document.DocumentElement?.RemoveChild(node);

            var doc0 = new XmlDocument();
            doc0.LoadXml(strEnc0);
            var data0 = document.ImportNode(doc0.DocumentElement ?? throw new InvalidOperationException(), true);
            document.DocumentElement?.AppendChild(data0);

            // CheckSignature with an explicit key verifies only against that key and ignores any
            // key info inside the Signature element.
            var sign = new SignedXml(document);
            var signNode = document.GetElementsByTagName("Signature")[0];
            sign.LoadXml((XmlElement)signNode);

            using (var rsa = GetRsaCryptoServiceProviderFromAssembly())
            {
                return sign.CheckSignature(rsa);
            }
        }

        public void OnLoad(IKernel kernel)
        {
            Kernel = kernel;
            kernel.Bind<ILicensesWorker>().To<LicensesWorker>();
        }

        public void OnUnload(IKernel kernel)
        {
        }

        public void OnVerifyRequiredModules()
        {
        }

        /// <summary>
        /// Uses Rijndael's default CBC mode and PKCS7 padding. The CryptoStream must be closed
        /// before ToArray so that the last block is flushed and unpadded; a wrong key or IV ends in
        /// a CryptographicException.
        /// </summary>
        private static byte[] Decrypt(byte[] data, byte[] key, byte[] iv)
        {
            using (var rijndaelAlg = Rijndael.Create())
            {
                rijndaelAlg.Key = key;
                rijndaelAlg.IV = iv;

                using (var msDecrypt = new MemoryStream())
                {
                    using (var csDecrypt = new CryptoStream(msDecrypt, rijndaelAlg.CreateDecryptor(),
                               CryptoStreamMode.Write))
                    {
                        csDecrypt.Write(data, 0, data.Length);
                        csDecrypt.Close();
                        return msDecrypt.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// The strong-name public key blob stores the 4-byte exponent at offset 28 and the 128-byte
        /// modulus at offset 32 in little-endian order. Both are reversed because RSAParameters
        /// expects big-endian. The caller disposes the provider.
        /// </summary>
        private static RSACryptoServiceProvider GetRsaCryptoServiceProviderFromAssembly()
        {
            var bytes = Assembly.GetExecutingAssembly().GetName().GetPublicKey();

            var rsaKeyInfo = new RSAParameters
            {
                Exponent = new byte[4],
                Modulus = new byte[128]
            };

            var rsa = new RSACryptoServiceProvider();

            Buffer.BlockCopy(bytes, 28, rsaKeyInfo.Exponent, 0, 4);
            Buffer.BlockCopy(bytes, 32, rsaKeyInfo.Modulus, 0, 128);
            Array.Reverse(rsaKeyInfo.Exponent);
            Array.Reverse(rsaKeyInfo.Modulus);

            rsa.ImportParameters(rsaKeyInfo);

            return rsa;
        }

        /// <summary>
        /// Any existing zip is deleted first. The archive holds ErrorDescription.xml with the
        /// detailed exception text, plus each data array as an entry named by its index (0, 1,
        /// ...).
        /// </summary>
        private static void PackagingErrorToZipArchive(string fullFileName, Exception e, byte[][] data = null)
        {
            if (File.Exists(fullFileName))
            {
                File.Delete(fullFileName);
            }

            using (var zip = new ZipFile())
            {
                zip.AddEntry("ErrorDescription.xml", e.ToDetailedString(false));

                if (data == null) return;
                var i = 0;
                foreach (var bytes in data)
                {
                    zip.AddEntry((i++).ToString(), bytes);
                }

                zip.Save(fullFileName);
            }
        }

        /// <summary>
        /// Any exception, including a wrong platform, ends in the catch, which writes an error zip
        /// and adds nothing.
        /// </summary>
        private void AddEdiAccountToList(string fullFileName, ICollection<ILicenseEDIAccount> list)
        {
            try
            {
                var document = new XmlDocument();
                document.Load(fullFileName);

                var platformType = document.GetElementsByTagName("PlatformType")[0].InnerText;
                if (platformType != "express")
                {
                    throw new Exception("PlatformType != EDI");
                }

                //для прочтения данных лицензии
                var data = License.Properties.Resources.ElrotorConnectorRandomData0;
                // The decryption is repeated on this method's own document, because IsCorrectFile
                // changes only its private copy.
                var length = data.Length;

                var data1 = new byte[length / 2];
                var data2 = new byte[length / 2 + length % 2];
                Array.Copy(data, data1, data1.Length);
                Array.Copy(data, data1.Length, data2, 0, data2.Length);

                using (var derive = new Rfc2898DeriveBytes(data1, data2, 12345))
                {
                    var key = derive.GetBytes(32);
                    var iv = derive.GetBytes(16);

                    var nodeData = document.GetElementsByTagName("Data")[1];

                    var bytes = Decrypt(Convert.FromBase64String(nodeData.InnerText), key, iv);
                    var strEnc = System.Text.Encoding.UTF8.GetString(bytes);

                    document.DocumentElement?.RemoveChild(nodeData);

                    var doc = new XmlDocument();
                    doc.LoadXml(strEnc);
                    var data33 = document.ImportNode(doc.DocumentElement ?? throw new InvalidOperationException(),
                        true);
                    document.DocumentElement?.AppendChild(data33);
                }

                // The signature check loads the file afresh. If it fails, the method returns with
                // no zip.
                if (!IsCorrectFile(fullFileName))
                {
                    return;
                }

                // The password is the text of the first child of the first PrivateData element,
                // and the directory is the EDI path joined with the login.
                var account = new LicenseEDIAccount()
                {
                    Login = document.GetElementsByTagName("Login")[0].InnerText,
                    Password = document.GetElementsByTagName("PrivateData")[0].ChildNodes[0].InnerText
                };
                account.Directory = Path.Combine(StaticSettings.Paths.EDI, account.Login);

                if (platformType == "express")
                {
                    account.ExchangePlatform = ExchangePlatform.Express;
                }

                var range = new Tuple<DateTime, DateTime>(DateTime.Today.AddYears(-1),
                    DateTime.Parse(document.GetElementsByTagName("LastWorkDate")[0].InnerText));
                account.ExtendRange(range);

                // A date-only LastWorkDate parses to midnight, so the account is added only before
                // that day starts. The static Locker serializes Add across all instances, so
                // parallel callers can share one list.
                if (account.TimeRange() == 0)
                    lock (Locker)
                    {
                        list.Add(account);
                    }
            }
            catch (Exception e)
            {
                var zipName = Path.GetFileNameWithoutExtension(fullFileName) + "_ErrorData.zip";

                PackagingErrorToZipArchive(Path.Combine(StaticSettings.Paths.License, zipName), e,
                    new[] { File.ReadAllBytes(fullFileName) });
            }
        }
    }
}
