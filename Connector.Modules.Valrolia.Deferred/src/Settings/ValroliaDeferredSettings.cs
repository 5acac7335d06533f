using System;

namespace Connector.Modules.Valrolia.Deferred.Settings
{
    /// <summary>
    /// Written and read as XML by Helper, so only public settable properties persist.
    /// </summary>
    [Serializable]
    public class ValroliaDeferredSettings : IValroliaDeferredSettings
    {
        public bool EnableProcess { get; set; }

        /// <summary>
        /// Имя модуля.
        /// </summary>
        public const string ModuleName = "Метро|Отложенное подписание";

        /// <summary>
        /// Путь для сохранения документов.
        /// </summary>
        public string SelectedPath { get; set; }

        /// <summary>
        /// Days added to a document's creation date to name its signing folder. A folder date
        /// already past is never read, because only today's folder is signed.
        /// </summary>
        public int WaitDays { get; set; }
    }
}
