/*
 * Master switch plus the two section settings. The initializers keep sections non-null for
 * instances built through the constructor.
 */
namespace Connector.Modules.Belritro.Settings
{
    public class BelritroFileSettings
    {
        public const string CompanyName = "Колорлон";
        public bool Enabled { get; set; }

        public AperakSettings Aperak { get; set; } = new AperakSettings();

        public DivergenceActSettings DivergenceAct { get; set; } = new DivergenceActSettings();
    }
}
