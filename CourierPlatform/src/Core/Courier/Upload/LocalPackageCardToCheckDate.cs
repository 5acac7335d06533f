using System;
using System.Xml.Serialization;

namespace CourierPlatform.Core.Courier.Upload
{

    /// <summary>
    /// Карточка пакета документов.  
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "", ElementName = "PackageCard", DataType = "string", IsNullable = true)]
    public class LocalPackageCardToCheckDate
    {
        /// <summary>
        /// Неструктурированные документы, каждый из которых подписывается отдельно. Должны содержать хотя бы 1 элемент.
        /// </summary>
        [XmlArray("NonStructDocuments")]
        [XmlArrayItem("DocumentCard")]
        public LocalDocumentCardToCheckDate[] NonStructDocuments { get; set; } = new LocalDocumentCardToCheckDate[0];
    }
}
