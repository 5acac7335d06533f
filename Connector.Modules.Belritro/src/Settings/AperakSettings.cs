/*
 * Aperak settings: the shared switch and directory, plus fixed date format, authority texts and
 * file extension.
 */
namespace Connector.Modules.Belritro.Settings
{
    public class AperakSettings : BaseSettings
    {
        public const string Authority = "Должностные обязанности";
        public const string FormatDate = "dd.MM.yyyy";
        public const string OrgAuthority = "Устав";
        public const string Extension = "xml";
    }
}
