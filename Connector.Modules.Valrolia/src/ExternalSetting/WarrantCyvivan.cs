using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Connector.Modules.Valrolia.ExternalSetting
{
    /// <summary>
    /// Контейнер списка доверенностей
    /// </summary>
    [XmlType(AnonymousType = true)]
    public class WarrantList
    {
        /// <summary>
        /// Each entry is written as a Warrant element directly inside WarrantList. The class name
        /// WarrantCyvivan never appears in the XML.
        /// </summary>
        [XmlElement(ElementName = "Warrant")]
        public List<WarrantCyvivan> WarrantCyvivanList
        {
            get;
            set;
        }

    }

    /// <summary>
    /// Klass по реализации машиночитаемой доверенности ОСП
    /// </summary>
    public class WarrantCyvivan
    {

        [Obsolete]
        public string certId { get; set; }

        /// <summary>
        /// The lower-case property names become the element names as they stand, so their casing
        /// must be kept. warrantDate is a plain string and passes through unparsed.
        /// </summary>
        public string warrantNumber { get; set; }

        public string warrantDate { get; set; }

        public Trustee trustee { get; set; }

        public Grantor grantor { get; set; }
    }

    /// <summary>
    /// Unlike Trustee, Grantor also carries grantorCompanyName.
    /// </summary>
    public class Grantor
    {
        public GrantorName grantorName { get; set; }
        /// <summary>
        /// Описание полномочий
        /// </summary>
        public string grantorPosition { get; set; }

        public string grantorCompanyName { get; set; }
        /// <summary>
        /// Дополнительная информация
        /// </summary>
        public string grantorAddInfo { get; set; }
    }

    /// <summary>
    /// GrantorName and TrusteeName share the same element names but are separate types, so changing
    /// one leaves the other as it is.
    /// </summary>
    public class GrantorName
    {
        public string familyName { get; set; }

        public string firstName { get; set; }

        public string patronymic { get; set; }
    }

    public class Trustee
    {
        public TrusteeName trusteeName { get; set; }
        /// <summary>
        /// Описание полномочий
        /// </summary>
        public string trusteePosition { get; set; }
        /// <summary>
        /// Дополнительная информация
        /// </summary>
        public string trusteeAddInfo { get; set; }
    }

    public class TrusteeName
    {
        public string familyName { get; set; }

        public string firstName { get; set; }

        public string patronymic { get; set; }

    }

}
