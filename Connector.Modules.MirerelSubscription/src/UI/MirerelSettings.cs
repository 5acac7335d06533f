/*
 * Per-account XML settings holding the subscription token to poll and whether processing runs.
 */
using System.Xml.Serialization;

namespace Connector.Modules.MirerelSubscription.UI
{
    public class MirerelSettings
    {
        [XmlElement(Namespace = "")]
        public string SubscriptionToken { get; set; }

        [XmlElement(Namespace = "")]
        public bool EnableProcess { get; set; }
    }
}
