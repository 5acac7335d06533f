using System.IO;
using Syletro.ELROTORConnector.Settings;

namespace Connector.Common.Settings
{
    /// <summary>
    /// Gives the modules the general settings (ConnectorSettings) of settings.xml.
    /// </summary>
    public class SettingsDecorator : ISettingsDecorator
    {
        private readonly SettingsBuilder _builder = new SettingsBuilder();

        public event UpdateEvent UpdateEvent;

        public object Settings { get; set; }

        /// <summary>
        /// Saves ConnectorSettings to settings.xml before telling the subscribers.
        /// </summary>
        public void UpdateSettings(object settings)
        {
            Settings = settings;
            (settings as ConnectorSettings)?.Save(ConnectorSettings.FullFileName);
            UpdateEvent?.Invoke();
        }

        /// <summary>
        /// Loads settings.xml, writing the default settings first when it is absent.
        /// </summary>
        public void InitSettings()
        {
            var fileName = ConnectorSettings.FullFileName;
            if (!File.Exists(fileName))
            {
                ConnectorSettings.Default().Save(fileName);
            }

            _builder.BuildFromXmlFile(fileName);
            Settings = _builder.GetResult();
        }
    }
}
