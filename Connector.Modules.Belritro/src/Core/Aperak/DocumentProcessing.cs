/*
 * Holds the processing part of a status message as read by XmlSerializer: the status word, the
 * status date text, the rejection comment, and the operation content. The operation content is
 * mapped from an element named СодОпер rather than its property name. Every value stays a string
 * and is parsed and checked by AperakProcessor.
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
    public class DocumentProcessing
    {
        [XmlElement]
        public string Comment { get; set; }

        [XmlElement]
        public string DocumentStatus { get; set; }

        [XmlElement("СодОпер")]
        public string HandoverDescription { get; set; }

        [XmlElement]
        public string StatusDate { get; set; }
    }
}
