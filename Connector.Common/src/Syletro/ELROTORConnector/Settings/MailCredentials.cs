/*
 * Mail server settings for notices, with the password kept in encrypted form. SetPassword encrypts
 * on write, GetPassword decrypts on read, and Clone copies through GetPassword.
 */
using System.Collections.Generic;

using Connector.Common.Settings;

namespace Syletro.ELROTORConnector.Settings
{
    public class MailCredentials
    {
        public string Username { get; set; }

        public string Password { get; set; }

        public string Host { get; set; }

        public long Port { get; set; }

        public bool EnableSsl { get; set; }

        public bool UseAd { get; set; }

        /// <summary>
        /// Адреса для отправки уведомлений об отправке.
        /// </summary>
        public List<string> NotifyRecepients { get; set; }

        /// <summary>
        /// Адреса для отправки уведомлений об ошибках
        /// </summary>
        public List<string> NoticesErrorsRecipients { get; set; }

        /// <summary>
        /// The clone's Password holds the decrypted text from GetPassword. Both recipient lists are
        /// the same list objects as in the original, so changes to them show in both.
        /// </summary>
        public MailCredentials Clone()
        {
            return new MailCredentials
                   {
                       Username = Username,
                       Password = GetPassword(),
                       Host = Host,
                       Port = Port,
                       EnableSsl = EnableSsl,
                       UseAd = UseAd,
                       NotifyRecepients = NotifyRecepients,
                       NoticesErrorsRecipients = NoticesErrorsRecipients
                   };
        }


        public string GetPassword()
        {
            // Null or empty stays null. When Crypter.Decrypt returns null, the stored text is
            // returned unchanged.
            string result = null;
            if (!string.IsNullOrEmpty(Password))
                result = Crypter.Decrypt(Password) ?? Password;
            return result;
        }

        public void SetPassword(string password)
        {
            Password = Crypter.Encrypt(password);
        }
    }
}
