using System.IO;
using System.Xml.Serialization;

namespace Connector.Common.Settings
{
    /// <summary>
    /// General settings of the connector, the file settings.xml in the program folder.
    /// </summary>
    [XmlRoot("ElrotorConnectorSettings")]
    public class ConnectorSettings
    {
        public const string FileName = "settings.xml";

        public ConnectorSettings()
        {
        }

        /// <summary>
        /// The settings loaded by the decorator (what the kernel gives for ConnectorSettings).
        /// </summary>
        public ConnectorSettings(ISettingsDecorator settingsDecorator)
        {
            settingsDecorator.InitSettings();
            if (settingsDecorator.Settings is ConnectorSettings settings)
            {
                Proxy = settings.Proxy;
                LogSetting = settings.LogSetting;
                ServiceSettings = settings.ServiceSettings;
                AutoUpdate = settings.AutoUpdate;
            }
        }

        public static string FullFileName => Path.Combine(StaticSettings.Paths.Root, FileName);

        public Proxy Proxy { get; set; } = new Proxy();

        public LogSetting LogSetting { get; set; } = new LogSetting();

        public ServiceSettings ServiceSettings { get; set; } = new ServiceSettings();

        /// <summary>
        /// Install a newer version as soon as the update server offers it (the Launcher turns it
        /// off after a recovery).
        /// </summary>
        public bool AutoUpdate { get; set; } = true;

        /// <summary>
        /// Set while these settings are changed in memory and not saved; the file is not reread
        /// over them.
        /// </summary>
        [XmlIgnore]
        public bool IsNeedUpdate { get; set; }

        public static ConnectorSettings Default()
        {
            return new ConnectorSettings();
        }

        public void Save(string fileName)
        {
            using (var stream = new FileStream(fileName, FileMode.Create))
            {
                new XmlSerializer(typeof(ConnectorSettings)).Serialize(stream, this);
            }
        }
    }

    /// <summary>
    /// How long the log files are kept, in days (0 leaves the logging configuration as it is).
    /// </summary>
    public class LogSetting
    {
        public int SystemLogLifeTimeDays { get; set; } = 30;

        public int LogLifeTimeDays { get; set; } = 30;

        public int ErrorLogLifeTimeDays { get; set; } = 30;

        public bool EnabledDeleteArchiveLog { get; set; } = true;

        public bool EnabledLogMemoryDiagnostics { get; set; }
    }

    /// <summary>
    /// The service stops itself when its private memory exceeds the threshold.
    /// </summary>
    public class ServiceSettings
    {
        public bool MemoryUsageControl { get; set; }

        public int MemoryThresholdInMegabytes { get; set; } = 2048;
    }
}
