/*
 * Whether the Prizma exchange is enabled, and the directory it uses.
 */
namespace ExpressPlatform.Settings.Prizma
{
    public class PrizmaSettings
    {
        public bool Enabled { get; set; }
        public string Directory { get; set; }
    }
}
