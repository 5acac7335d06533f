// Stand-in for the maker's EDI client library and its server, written from this project's callers; not the real library.
using System;
using System.Xml.Serialization;
using Sphere.Common.Xml;
using Syletro.Eds.Core;

namespace Sphere.Common.Xml
{
    /// <summary>ФИОТип of the FNS formats; the signer fragments below hold it.</summary>
    [Serializable]
    public class PersonName
    {
        public PersonName()
        {
        }

        public PersonName(PersonName other)
        {
            if (other == null)
                return;
            LastName = other.LastName;
            FirstName = other.FirstName;
            MiddleName = other.MiddleName;
        }

        [XmlAttribute("Фамилия")]
        public string LastName { get; set; }

        [XmlAttribute("Имя")]
        public string FirstName { get; set; }

        [XmlAttribute("Отчество")]
        public string MiddleName { get; set; }
    }
}

namespace Syletro.Eds.Workflow.Xml.Common
{
    public interface ISigner
    {
        string Title { get; set; }
        PersonName Person { get; set; }
    }

    public interface IClient
    {
        CompanyType CompanyType { get; }
        string Inn { get; }
        string RegistrationRequisites { get; }
    }

    [Serializable]
    public class OrganizationSignerInfo : ISigner
    {
        [XmlAttribute("ИННЮЛ")]
        public string Inn { get; set; }

        [XmlAttribute("Должн")]
        public string Title { get; set; }

        [XmlElement("ФИО")]
        public PersonName Person { get; set; }
    }

    [Serializable]
    public class IndividualSignerInfo : ISigner
    {
        [XmlAttribute("ИННФЛ")]
        public string Inn { get; set; }

        [XmlAttribute("СвГосРегИП")]
        public string RegistrationRequisites { get; set; }

        [XmlIgnore]
        public string Title { get; set; }

        [XmlElement("ФИО")]
        public PersonName Person { get; set; }
    }

    [Serializable]
    public class PhysicalSignerInfo : ISigner
    {
        [XmlIgnore]
        public string Title { get; set; }

        [XmlElement("ФИО")]
        public PersonName Person { get; set; }
    }
}
