/*
 * Holds the module settings that are serialized to the per-login XML file and edited through the
 * settings control.
 */
namespace Connector.Modules.SignBuyerTitleModule.UI
{
    public class SignBuyerTitleSettings
    {
        public const string ModuleName = "Подписание титула";

        public string CardPath { get; set; }

        public bool EnableProcess { get; set; }

        /// <summary>
        /// Card age limit in days; defaults use 1.
        /// </summary>
        public int MaxDayAllow { get; set; } 

        public string TitlePath { get; set; }
    }
}
