/*
 * Saved module settings, plus the exact layout that status dates must match.
 */
namespace Connector.Modules.Garrano
{
    public class GarranoSettings
    {
        public const string CompanyName = "Melvania";
        public const string FormatDate = "dd.MM.yyyy";

        public bool EnableProcess { get; set; }

        public string AperakFolder { get; set; }
    }
}
