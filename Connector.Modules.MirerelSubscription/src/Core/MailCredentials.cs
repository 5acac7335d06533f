/*
 * Holds the outgoing mail server settings read by XmlSerializer from mailSettings.xml, which sits
 * in the folder of the executing assembly. Each property maps to the XML element named in its
 * attribute. LoadCredentialFromXml logs and returns null when the file is missing or cannot be
 * read, so callers treat null as "mail unavailable".
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using Connector.Common;

namespace Connector.Modules.MirerelSubscription.Core
{
    /// <summary>
    /// Учетные данные почты
    /// </summary>
    public class MailCredentials
    {
        [XmlElement(ElementName = "UserName")]
        public string UserName { get; set; }

        [XmlElement(ElementName = "PassWord")]
        public string PassWord { get; set; }

        [XmlElement(ElementName = "Host")]
        public string Host { get; set; }

        /// <summary>
        /// Kept as text; MailSender converts it to an integer port only when it is not empty.
        /// </summary>
        [XmlElement(ElementName = "Port")]
        public string Port { get; set; }

        [XmlElement(ElementName = "IsAsinc")]
        public bool IsAsinc { get; set; }

        [XmlElement(ElementName = "EnableSsl")]
        public bool EnableSsl { get; set; }

        /// <summary>
        /// When true, MailSender ignores UserName, PassWord and EnableSsl and authenticates with
        /// the process's default network credentials.
        /// </summary>
        [XmlElement(ElementName = "UseAd")]
        public bool UseAd { get; set; }

        public static MailCredentials LoadCredentialFromXml()
        {
            try
            {
                var path = Path.Combine(AssemblyFolder, @"mailSettings.xml");
                if (File.Exists(path))
                {
                    using (var reader = new FileStream(Path.Combine(AssemblyFolder, path), FileMode.Open, FileAccess.Read))
                    {
                        var serializer = new XmlSerializer(typeof(MailCredentials));

                        var credentials = (MailCredentials)serializer.Deserialize(reader);
                        reader.Close();
                        return credentials;
                    }
                }
                // A missing file is logged at Info level and yields null, the same result as a
                // read failure.
                MirerelLogger.Logger.Info("Ошибка загрузка настройки почты: отсутствует файл", ExchangePlatform.Courier);
                return null;
            }
            catch (Exception ex)
            {
                // Malformed XML, which Deserialize reports as an exception, ends up here too and
                // is swallowed after logging.
                MirerelLogger.Logger.Error("Ошибка загрузка настройки почты. Message " + ex.Message, ExchangePlatform.Courier);
                return null;
            }
        }

        public static string AssemblyFolder
        {
            get
            {
                var pathBuilder = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                return Path.GetDirectoryName(Uri.UnescapeDataString(pathBuilder.Path));
            }
        }
    }
}
