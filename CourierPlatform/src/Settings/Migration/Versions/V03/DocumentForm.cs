namespace CourierPlatform.Settings.Migration.Versions.V03 
{
    /// <summary>
    /// Форма документа диадока
    /// </summary>
    public enum DocumentForm
    {
        /// <summary>
        /// Архив
        /// </summary>
        Archive,

        /// <summary>
        /// Одностадийный обмен
        /// </summary>
        Single,

        /// <summary>
        /// Двухстадийный обмен
        /// </summary>
        TwoStage
    }
}
