using System.Collections.Generic;

namespace Connector.Common.Settings
{
    /// <summary>
    /// Загрузка входящих документов счета, акты (ДБФ).
    /// </summary>
    public class UploadByDbf
    {
        /// <summary>
        /// Доступна ли загрузка.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Папки для загрузки документов type + id + fileName.  
        /// </summary>
        public List<string> Paths { get; set; }
    }
}
