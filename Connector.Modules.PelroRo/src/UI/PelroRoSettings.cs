namespace Connector.Modules.PelroRo.UI
{
    /// <summary>
    /// Fixed authority and company labels, plus configurable accept and reject folders and a switch
    /// for processing.
    /// </summary>
    public class PelroRoSettings
    {
        public const string Authority = "Должностные обязанности";

        public const string CompanyName = "Северная Звезда";
        public const string OrgAuthority = "Доверенность";
        public string AperakAcceptFolder { get; set; }
        public string AperakRejectFolder { get; set; }
        public bool EnableProcess { get; set; }

    }
}
