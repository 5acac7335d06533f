/*
 * Maps a package card to XML: the package file name, file names of structured documents, and
 * unstructured document cards, which are read as DocumentCard items. The static name properties
 * give the XML names used when building error paths, such as those shown by
 * NotStructLocalDocumentByXmlCard.VerifyCard for package members.
 */
using System;
using System.Xml.Serialization;

namespace CourierPlatform.Core.Courier.Upload
{
    /// <summary>
    /// Карточка пакета документов. 
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "", ElementName = "PackageCard", DataType = "string", IsNullable = true)]
    public class LocalPackageCard
    {
        /// <summary>
        /// Имя файла пакета документов.
        /// </summary>
        [XmlElement("PackageName")]
        public string PackageName { get; set; }

        /// <summary>
        /// Структурированные НЕподписанные документы.
        /// </summary>
        [XmlArray("StructDocuments")]
        [XmlArrayItem("FileName")]
        public string[] StructDocuments { get; set; } = new string[0];

        /// <summary>
        /// Неструктурированные. Должны содержать хотя бы 1 элемент.
        /// </summary>
        [XmlArray("NonStructDocuments")]
        [XmlArrayItem("DocumentCard")]
        public LocalDocumentCard[] NonStructDocuments { get; set; } = new LocalDocumentCard[0];

        #region Имена XML атрибутов для вывода пользователю в случае ошибок
        /// <summary>
        /// Each name is computed by XmlHelper on every get, from this type and, for member names,
        /// the property name passed through nameof. A renamed property therefore still resolves
        /// without editing these lines.
        /// </summary>
        [XmlIgnore]
        public static string XmlName => XmlHelper.GetXmlName<LocalPackageCard>();
        [XmlIgnore]
        public static string PackageNameXmlName => XmlHelper.GetXmlName<LocalPackageCard>(nameof(PackageName));
        [XmlIgnore]
        public static string StructDocumentsXmlName => XmlHelper.GetXmlName<LocalPackageCard>(nameof(StructDocuments));
        /// <summary>
        /// VerifyCard joins this name between XmlName and the document card name to point at a
        /// field of an unstructured document inside a package.
        /// </summary>
        [XmlIgnore]
        public static string NonStructDocumentsXmlName => XmlHelper.GetXmlName<LocalPackageCard>(nameof(NonStructDocuments));
        #endregion Имена XML атрибутов для вывода пользователю в случае ошибок
    }
}
