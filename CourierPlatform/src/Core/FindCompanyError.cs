namespace CourierPlatform.Core
{
    using Syletro.Eds.Api;

    /// <summary>
    /// Представляет класс с информацией об ошибках при поиске компании.
    /// </summary>
    public class FindCompanyError : Company
    {
        /// <summary>
        /// Only the error text is set; the Company members keep their defaults.
        /// </summary>
        public FindCompanyError(string textError)
        {
            ErrorMessage = textError;
        }

        /// <summary>
        /// Текст ошибки.
        /// </summary>
        public string ErrorMessage { get; set; }
    }
}
