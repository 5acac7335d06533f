using System;
using System.Xml.Serialization;

namespace Connector.Common
{
    /// <summary>
    /// Метаданные машиночитаемой доверенности.
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "", ElementName = "MraMeta", IsNullable = true)]
    public class MchdMetadata
    {
        #region Public Properties
        /// <summary>
        /// Уникальный идентификатор информации о машиночитаемой доверенности в сервисе предоставления информации о МЧД.
        /// </summary>
        [XmlElement(IsNullable = true)]
        public string Uuid { get; set; }

        /// <summary>
        /// Адрес прямого доступа к модулю взаимодействия с сервисом «Модуль обработки юридически значимых сообщений (ФНС России)».
        /// </summary>
        [XmlElement(IsNullable = true)]
        public string StorageSystemUrl { get; set; }
        #endregion
    }
}
