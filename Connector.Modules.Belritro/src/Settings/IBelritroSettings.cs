/*
 * Exposes two read-only settings: a path string and a file-settings object.
 */
namespace Connector.Modules.Belritro.Settings
{
    public interface IBelritroSettings
    {
        string FilePath { get; }

        BelritroFileSettings BelritroFileSettings { get; }
    }
}
