/*
 * XML-mapped processing block of an aperak, holding status, comment and date as raw strings so
 * that ValidationAperak can check them afterwards.
 */
#region Usings

using System;
using System.Xml.Serialization;

#endregion

namespace Connector.Modules.Evnolin.Core.Aperaks
{
    [XmlRoot]
    public class DocumentProcessing
    {
        #region Properties

        [XmlElement(ElementName = "Comment")]
        public String Comment { get; set; }

        [XmlElement(ElementName = "DocumentStatus")]
        public String DocumentStatus { get; set; }

        /// <summary>
        /// Stored as text and parsed later, in the exact pattern dd.MM.yyyy.
        /// </summary>
        [XmlElement(ElementName = "StatusDate")]
        public String StatusDate { get; set; }

        #endregion
    }
}
