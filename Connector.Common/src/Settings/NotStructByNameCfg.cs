using System.Collections.Generic;

namespace Connector.Common.Settings
{
    /// <summary>
    /// Настройки загрузки неструктурированного
    /// </summary>
    public class NotStructByNameCfg
    {
        /// <summary>
        /// Separator between placeholders in folder masks; Folder.DefaultMask is built from it.
        /// </summary>
        public static readonly string Delimiter = "__";

        /// <summary>
        /// Доступен ли фильтр.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Считывать/не считывать присоединенную подпись.
        /// </summary>
        public bool WithSignature { get; set; }

        /// <summary>
        /// Папки.
        /// </summary>
        public List<Folder> Folders { get; set; } = new List<Folder>();
    }
}
