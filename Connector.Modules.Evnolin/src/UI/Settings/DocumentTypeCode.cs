using Connector.Common.UpdAcceptInfo;

namespace Connector.Modules.Evnolin.UI.Settings
{
    /// <summary>
    /// Настройки для типа документа.
    /// </summary>
    public class DocumentTypeCode
    {
        /// <summary>
        /// Подписант для типа документа.
        /// </summary>
        public Signer Signer { get; set; } = new Signer();
    }

    /// <summary>
    /// Настройки подписанта для типа документа.
    /// </summary>
    public class Signer
    {
        /// <summary>
        /// Основания полномочий организации.
        /// </summary>
        public string OrgAuthority { get; set; }

        /// <summary>
        /// Основания полномочий.
        /// </summary>
        public string Authority { get; set; } = "Должностные обязанности";
        /// <summary>
        /// Область полномочий.
        /// </summary>
        public string AuthorityScope { get; set; } = SignerRole.Indefinite.ToString();
        /// <summary>
        /// Статус работника.
        /// </summary>
        public string Status { get; set; } = SignerStatus.AuthorizedEntity.ToString();
    }
}
