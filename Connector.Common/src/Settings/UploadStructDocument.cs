namespace Connector.Common.Settings
{
    /// <summary>
    /// Настройки структурированных.
    /// </summary>
    public class UploadStructDocument : DocExchangeCfg
    {
        /// <summary>
        /// Включено ли автозаполнение данных подписанта при загрузке счетов фактур.
        /// </summary>
        public bool AutoInputDataOfSigner { get; set; }

        /// <summary>
        /// Включено ли отключение фльтра проверки ИНН.
        /// </summary>
        public bool InnDisableCheck { get; set; }
    }
}
