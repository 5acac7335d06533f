/*
 * Decides whether a local document passes an XML-configured filter: every Condition must hold, and
 * an empty Conditions list lets every document through. A condition with NodesMustExist set holds
 * when each of its XPath expressions finds a node in the document's Xdoc. Without that flag, the
 * condition holds when at least one expression finds nothing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using CourierPlatform.Core.Courier.Upload;
using CourierPlatform.Core.Interfaces;

namespace CourierPlatform.Core.Courier.ExternalFilter
{
    public class UploadDocumentsExternalFilter : IUploadDocumentsExternalFilter
    {
        #region Public methods

        public static string FileName { get; }  = "UploadDocumentsExternalFilter.xml";
        
        public string ExternalFilterFileName => FileName;

        /// <summary>
        /// For example, a condition with NodesMustExist false and paths A and B rejects a document
        /// only when both A and B are present.
        /// </summary>
        public bool CheckDocument(StructLocalDocument structLocalDocument)
        {
            return Conditions.All(filter => 
                filter.NodesMustExist && filter.XPathExpressions.All(x => structLocalDocument.Xdoc.SelectSingleNode(x) != null) ||
                !filter.NodesMustExist && filter.XPathExpressions.All(x => structLocalDocument.Xdoc.SelectSingleNode(x) != null) == false);
        }

        #endregion

        #region Public properties

        [XmlArrayItem("Condition")]
        public List<UploadFilterCondition> Conditions { get; set; } = new List<UploadFilterCondition>();

        #endregion

        #region Nested buildings

        public class UploadFilterCondition
        {
            [XmlAttribute]
            public bool NodesMustExist { get; set; }

            [XmlArrayItem("XPathExpression")]
            public string[] XPathExpressions { get; set; }
        }

        #endregion
    }
}
