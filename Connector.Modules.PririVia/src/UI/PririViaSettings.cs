/*
 * Settings saved as XML: whether processing runs and which folder to scan.
 */
namespace Connector.Modules.PririVia.UI
{
    public class PririViaSettings
    {
        public const string CompanyName = "ПринтПроф";
        
        public bool EnableProcess { get; set; }
        public string FolderPath { get; set; }
    }
}
