/*
 * Settings stored per login by IxnetorProcess. XmlSerializer writes only AperakFolder and
 * EnableProcess; the constants feed validation and the acceptance title.
 */
namespace Connector.Modules.Ixnetor.UI
{
    public class IxnetorSettings
    {
        public const string Authority = "Должностные обязанности";
        public const int AuthorityScope = 3;
        public const string CompanyName = "Мираторг";
        public const string FormatDate = "dd.MM.yyyy";
        public string AperakFolder { get; set; }
        public bool EnableProcess { get; set; }
    }
}
