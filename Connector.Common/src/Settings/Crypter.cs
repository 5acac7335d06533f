using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Connector.Common.Settings
{
    /// <summary>
    /// Reversible encryption of the passwords and API keys kept in the settings files:
    /// AES-256-CBC with a random IV and an HMAC-SHA256 tag, keys derived from a fixed phrase.
    /// </summary>
    public static class Crypter
    {
        private static readonly byte[] Keys =
            new Rfc2898DeriveBytes("Connector.Common.Settings.Crypter", Encoding.UTF8.GetBytes("ElrotorConnector"), 10000).GetBytes(64);

        /// <summary>
        /// Null or empty text is returned as it is.
        /// </summary>
        public static string Encrypt(string plain)
        {
            if (string.IsNullOrEmpty(plain))
            {
                return plain;
            }

            using (var aes = CreateAes())
            {
                aes.GenerateIV();
                var data = Encoding.UTF8.GetBytes(plain);
                using (var encryptor = aes.CreateEncryptor())
                {
                    var body = aes.IV.Concat(encryptor.TransformFinalBlock(data, 0, data.Length)).ToArray();
                    return Convert.ToBase64String(body.Concat(Mac(body)).ToArray());
                }
            }
        }

        /// <summary>
        /// Returns null for text that was not made by Encrypt (plain text, damaged or foreign data).
        /// </summary>
        public static string Decrypt(string cipher)
        {
            try
            {
                var data = Convert.FromBase64String(cipher);
                if (data.Length < 64)
                {
                    return null;
                }

                var body = data.Take(data.Length - 32).ToArray();
                var mac = Mac(body);
                if (data.Skip(body.Length).Where((x, i) => x != mac[i]).Any())
                {
                    return null;
                }

                using (var aes = CreateAes())
                {
                    aes.IV = body.Take(16).ToArray();
                    using (var decryptor = aes.CreateDecryptor())
                    {
                        return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(body, 16, body.Length - 16));
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static Aes CreateAes()
        {
            var aes = Aes.Create();
            aes.Key = Keys.Take(32).ToArray();
            return aes;
        }

        private static byte[] Mac(byte[] body)
        {
            using (var hmac = new HMACSHA256(Keys.Skip(32).ToArray()))
            {
                return hmac.ComputeHash(body);
            }
        }
    }
}
