/*
 * Root XML shape of an aperak: a numeric DocumentID element plus a nested DocumentProcessing block
 * with the status details.
 */
#region Usings

using System;
using System.Xml.Serialization;

#endregion

namespace Connector.Modules.Evnolin.Core.Aperaks
{
    [XmlRoot]
    public class StatusMessage
    {
        #region Properties

        [XmlElement("DocumentID")]
        public Int64 DocumentId { get; set; }

        [XmlElement]
        public DocumentProcessing DocumentProcessing { get; set; }

        #endregion
    }
}
