/*
 * Filter on document types: an Enabled flag and a list of DocumentTypeRule entries, copied by
 * DeepClone.
 */
using System.Collections.Generic;

namespace Connector.Common.Settings.FilterSettings
{
    public class DocumentTypeFilter: IDeepCloneable<DocumentTypeFilter>
    {
        /// <summary>
        /// Использовать фильтр
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Коллекция фильтров по типам документов
        /// </summary>
        public List<DocumentTypeRule> DocumentTypeRules { get; set; } = new List<DocumentTypeRule>();

        public DocumentTypeFilter DeepClone()
        {
            var cf = (DocumentTypeFilter)this.MemberwiseClone();

            // The rule list is replaced by its own DeepClone result; a null list stays null.
            cf.DocumentTypeRules = DocumentTypeRules?.DeepClone();

            return cf;
        }
    }
}
