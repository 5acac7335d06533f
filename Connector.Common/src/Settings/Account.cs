/*
 * Holds the settings of one connector account and lays out its default folder tree under the
 * courier path. The full constructor derives ConnectorLogin, then Folder from it, then default
 * download, sign, upload and reject paths under Folder. The password or API key is kept only in
 * encrypted form: SetPassword and SetApiKey encrypt it, and GetPassword and GetApiKey decrypt it.
 * CreateDirectories later creates the folders of the enabled sections, and DeepClone gives a copy
 * whose nested settings can be edited on their own.
 */
using System;
using System.IO;
using System.Linq;
using Connector.Common.Core;
using Connector.Common.Settings.UploadSettings;

namespace Connector.Common.Settings
{
    [Serializable]
    public class Account : IDeepCloneable<Account>
    {
        #region Public Properties
        public string ApiKey { get; set; }
        public string ConnectorLogin { get; set; }
        public string Folder { get; set; }
        public string IdEdo { get; set; }
        public string Inn { get; set; }
        public string Kpp { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        public CourierSign Sign { get; set; }
        public DownloadSettings Download { get; set; }
        public UploadSettings.CourierUpload Upload { get; set; }
        public UsePathSetting Reject { get; set; }
        public CourierFactoring Factoring { get; set; }
        public MchdSettings Mchd { get; set; } = new MchdSettings();
        #endregion

        #region .ctor
        public Account()
        {
        }

        public Account(IStaticSettings staticSettings, string login, string password, string ediCode = null,
                       string apiKey = null)
        {
            Login = login;
            IdEdo = ediCode;
            // With no EDI code the connector login is the login alone; otherwise the code is
            // appended after an underscore (login "acc", code "X1" gives "acc_X1"), so one login
            // with two EDI codes gets two separate folders.
            ConnectorLogin = string.IsNullOrEmpty(ediCode) ? login : login + "_" + ediCode;
            // Folder is built from ConnectorLogin, so this line must come after the one above it.
            Folder = GetAccountFolder(staticSettings, ConnectorLogin);

            // Downloaded documents go straight into IN, and tickets go into IN\Tickets.
            var folderIn = Path.Combine(Folder, "IN");

            Download = new DownloadSettings
            {
                Document = new DocumentDownloadSettings
                {
                    Form = DocumentForm.Archive,
                    ExternMask = @"{SenderINN}\{FormType}",
                    Path = folderIn,
                },
                Ticket = new TicketDownloadSettings { Path = Path.Combine(folderIn, "Tickets") }
            };
            Sign = new CourierSign(Folder);
            Upload = new UploadSettings.CourierUpload(Folder);
            Reject = new UsePathSetting { Path = Path.Combine(Folder, "Reject") };

            // Only one secret is stored: with no API key the password is encrypted; otherwise only
            // the API key is encrypted and Password stays null.
            if (string.IsNullOrEmpty(apiKey))
            {
                SetPassword(password);
            }
            else
            {
                SetApiKey(apiKey);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Static, so a folder can be worked out from a connector login without building an
        /// Account.
        /// </summary>
        public static string GetAccountFolder(IStaticSettings staticSettings, string connectorLogin)
        {
            return Path.Combine(staticSettings.GetPathCourier(), connectorLogin);
        }

        /// <summary>
        /// The account folder.
        /// </summary>
        public string GetPath()
        {
            return Folder;
        }

        /// <summary>
        /// Creates only the folders whose own flag and whose parent section are enabled;
        /// CreateDirectory logs each failure, so one bad path does not stop the rest.
        /// </summary>
        public void CreateDirectories()
        {
            if (Download.Enabled)
            {
                if (Download.Document.Enabled)
                {
                    CreateDirectory(Download.Document.Path);
                }

                if (Download.Ticket.Enabled)
                {
                    CreateDirectory(Download.Ticket.Path);
                }
            }

            if (Sign.Enabled && Sign.UseExternalSignatureFile.Enabled)
            {
                CreateDirectory(Sign.UseExternalSignatureFile.Path);
            }

            if (Upload.Enabled)
            {
                if (Upload.DocumentsStruct.Enabled)
                {
                    CreateDirectory(Upload.DocumentsStruct.Path);
                }

                if (Upload.DocumentsNotStructByXmlCard.Enabled)
                {
                    CreateDirectory(Upload.DocumentsNotStructByXmlCard.Path);
                }

                if (Upload.DocumentsNotStructByName.Enabled)
                {
                    // Only the enabled by-name folders are created.
                    foreach (var notStructByNameFolder in Upload.DocumentsNotStructByName.Folders.Where(folder => folder.Enabled))
                    {
                        CreateDirectory(notStructByNameFolder.Path);
                    }
                }

                if (Upload.DocumentPackages.Enabled)
                {
                    CreateDirectory(Upload.DocumentPackages.Path);
                }

                if (Upload.Tickets.Enabled)
                {
                    CreateDirectory(Upload.Tickets.Path);
                }
            }

            // The ticket upload folder is also created when its own flag is set even though the
            // upload section as a whole is off.
            if (Upload.Tickets.Enabled)
            {
                CreateDirectory(Upload.Tickets.Path);
            }

            if (Reject.Enabled)
            {
                CreateDirectory(Reject.Path);
            }
        }

        /// <summary>
        /// Returns an empty string when no key is stored; if Crypter.Decrypt gives null, the stored
        /// text is returned unchanged.
        /// </summary>
        public string GetApiKey()
        {
            var result = string.Empty;

            if (!string.IsNullOrEmpty(ApiKey))
            {
                result = Crypter.Decrypt(ApiKey) ?? ApiKey;
            }

            return result;
        }

        /// <summary>
        /// Same rules as GetApiKey: an empty string when nothing is stored, and the stored text
        /// when decryption gives null.
        /// </summary>
        public string GetPassword()
        {
            var result = string.Empty;

            if (!string.IsNullOrEmpty(Password))
            {
                result = Crypter.Decrypt(Password) ?? Password;
            }

            return result;
        }

        public void SetApiKey(string apiKey)
        {
            ApiKey = Crypter.Encrypt(apiKey);
        }

        public void SetPassword(string password)
        {
            Password = Crypter.Encrypt(password);
        }

        /// <summary>
        /// MemberwiseClone copies the strings and the references; each nested section is then
        /// swapped for its own DeepClone so the copy and the original share none of them, and a
        /// null section stays null.
        /// </summary>
        public Account DeepClone()
        {
            var clone = (Account)MemberwiseClone();
            clone.Sign = Sign?.DeepClone();
            clone.Download = Download?.DeepClone();
            clone.Upload = Upload?.DeepClone();
            clone.Reject = Reject?.DeepClone();
            clone.Factoring = Factoring?.DeepClone();
            clone.Mchd = Mchd?.DeepClone();
            return clone;
        }

        /// <summary>
        /// An existing folder is left alone; any exception is logged together with the path and is
        /// not rethrown.
        /// </summary>
        private static void CreateDirectory(string path)
        {
            try
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }
            catch (Exception ex)
            {
                Logger.CourierError("Не удалось создать каталог по указанному пути: " + path + ".", ex, true);
            }
        }
        #endregion
    }
}
