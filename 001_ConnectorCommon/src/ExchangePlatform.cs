namespace Connector.Common
{
    public enum ExchangePlatform
    {
        Ecod,
        Courier,
        EdiExpress,
        /// <summary>
        /// Pseudo-value used when reading settings, not a real platform.
        /// </summary>
        Any, // для корректного чтения настроек
    }
}
