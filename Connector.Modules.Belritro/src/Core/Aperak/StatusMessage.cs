/*
 * Root object of a status message file, mapped by XmlSerializer with each element named after its
 * property. FileName is what links the message to a document. DocumentId is excluded from
 * serialization, so it is never read from the XML and keeps its default unless code assigns it.
 */
namespace Connector.Modules.Belritro.Core.Aperak
{
    using System.Diagnostics.CodeAnalysis;
    using System.Xml.Serialization;

    /// <summary>
    ///     Данные аперака.
    ///     ReSharper disable InconsistentNaming
    ///     ReSharper disable CommentTypo
    ///     ReSharper disable IdentifierTypo
    /// </summary>
    [XmlRoot]
    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented",
        Justification = "Обработка курьером.")]
    public class StatusMessage
    {
        [XmlElement]
        public string DocumentDate { get; set; }

        [XmlIgnore]
        public long DocumentId { get; set; }

        [XmlElement]
        public string DocumentNumber { get; set; }

        [XmlElement]
        public DocumentProcessing DocumentProcessing { get; set; }

        [XmlElement]
        public string FileName { get; set; }
    }
}
