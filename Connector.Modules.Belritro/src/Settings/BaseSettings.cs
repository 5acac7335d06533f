/*
 * Switch and target directory shared by the aperak and divergence-act settings.
 */
namespace Connector.Modules.Belritro.Settings
{
    public class BaseSettings
    {
        public bool Enabled { get; set; }

        public string Directory { get; set; }
    }
}
