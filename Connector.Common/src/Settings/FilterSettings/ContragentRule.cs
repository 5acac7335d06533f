using System.Collections.Generic;
using Connector.Common.Core;

namespace Connector.Common.Settings.FilterSettings
{
    /// <summary>
    /// Правило для контрагента: по ИдЭДО (NeedCheckEdiCode) или по идентификатору компании.
    /// </summary>
    public class ContragentRule : IDeepCloneable<ContragentRule>
    {
        public long Id { get; set; }

        public string Inn { get; set; }

        public string Kpp { get; set; }

        public string Ogrn { get; set; }

        public string EdiCode { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Типы документов, обработка которых разрешена или запрещена (DocumentTypesMode)
        /// </summary>
        public List<string> DocumentTypeCodes { get; set; }

        public DocumentTypesProcessingMode DocumentTypesMode { get; set; }

        public bool NeedCheckEdiCode { get; set; }

        /// <summary>
        /// За сколько дней до даты документа (null - независимо от даты)
        /// </summary>
        public int? DaysBefore { get; set; }

        public bool DirectionIn { get; set; } = true;

        public bool DirectionOut { get; set; } = true;

        /// <summary>
        /// Применять также общие фильтры
        /// </summary>
        public bool UseGeneralFilters { get; set; } = true;

        public ContragentRule DeepClone()
        {
            var clone = (ContragentRule)MemberwiseClone();
            clone.DocumentTypeCodes = DocumentTypeCodes?.DeepClone();
            return clone;
        }
    }

    /// <summary>
    /// Тип документа с необязательным ограничением по дате.
    /// </summary>
    public class DocumentTypeRule : IDeepCloneable<DocumentTypeRule>
    {
        public int? DaysBefore { get; set; }

        public string Code { get; set; }

        public DocumentTypeRule DeepClone()
        {
            return (DocumentTypeRule)MemberwiseClone();
        }
    }
}
