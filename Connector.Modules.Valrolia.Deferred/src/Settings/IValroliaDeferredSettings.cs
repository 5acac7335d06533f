/*
 * Settings contract: enable flag, card folder and days to wait before signing.
 */
namespace Connector.Modules.Valrolia.Deferred.Settings
{
    public interface IValroliaDeferredSettings
    {
        bool EnableProcess { get; set; }

        string SelectedPath { get; set; }

        int WaitDays { get; set; }
    }
}
