namespace Connector.Common.Settings
{
    /// <summary>
    /// HTTP proxy for the server connections; the password is kept encrypted.
    /// </summary>
    public class Proxy
    {
        public string Url { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// A password kept in plain text is returned as it is.
        /// </summary>
        public string GetPassword()
        {
            return string.IsNullOrEmpty(Password) ? string.Empty : Crypter.Decrypt(Password) ?? Password;
        }

        public void SetPassword(string password)
        {
            Password = Crypter.Encrypt(password);
        }
    }
}
