namespace Connector.Modules.Valrolia.Deferred.Core
{
    /// <summary>
    /// Константы.
    /// </summary>
    internal static class ValroliaDeferredConstants
    {
        /// <summary>
        /// Папка с подписанными карточками.
        /// </summary>
        internal const string FolderProcessed = "Processed";

        /// <summary>
        /// Папка с ошибками.
        /// </summary>
        internal const string FolderError = "ProcessingError";

        /// <summary>
        /// Формат даты.
        /// </summary>
        internal const string DateFormat = @"yyyy-MM-dd";
    }
}
