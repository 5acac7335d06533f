namespace CourierPlatform.Core
{
    /// <summary>
    /// Статус документа
    /// </summary>
    public enum Status
    {
        /// <summary>
        /// Документ не обработан
        /// </summary>
        NoProcessed = 0,

        /// <summary>
        /// Документ обработан
        /// </summary>
        Processed
    }
}
