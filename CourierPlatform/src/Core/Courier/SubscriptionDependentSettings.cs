/*
 * Holds on/off flags for five subscription-driven features. DeepClone's memberwise copy is a full
 * copy because every property is a bool.
 */
namespace CourierPlatform.Core.Courier
{
    public class SubscriptionDependentSettings
    {
        public bool DownloadDocumentsSubscriptionEnabled { get; set; }
        public bool DownloadTicketsSubscriptionEnabled { get; set; }
        public bool SignDocumentsSubscriptionEnabled { get; set; }
        public bool SignTicketsSubscriptionEnabled { get; set; }
        public bool StatusMonitoringSubscriptionEnabled { get; set; }

        public SubscriptionDependentSettings DeepClone()
        {
            return (SubscriptionDependentSettings) MemberwiseClone();
        }
    }
}
