/*
 * Signer block of the buyer's UPD title, serialized as ПодписантТип. The parameterless constructor
 * is there for XML deserialization. The other constructor builds the organization or individual
 * part from an abonent and a signer. Signer() returns whichever of the three parts is filled, as
 * an ISigner.
 */
using System;
using System.Xml.Serialization;
using Syletro.Eds.Core;
using Syletro.Eds.Workflow.Xml.Common;
using Sphere.Common.Xml;
using Sphere.Shared.Core;

namespace Connector.Common.UpdAcceptInfo
{
    /// <summary>
    ///   Класс реализует информацию о лице, подписавшем документ
    /// </summary>
    [Serializable]
    [XmlRoot("ПодписантТип")]
    public class UpdSignerInfo : SignerInfo
    {
        /// <summary>
        ///   Конструктор
        /// </summary>
        public UpdSignerInfo()
        {
        }

        /// <summary>
        /// Конструктор из параметров подписанта.
        /// </summary>
        /// <param name="abonent">Абонент.</param>
        /// <param name="signer">Подписант.</param>
        public UpdSignerInfo(IClient abonent, ISigner signer)
        {
            // Only the Organization company type gets an organization block. Every other type is
            // written as an individual entrepreneur into the inherited Individual element, and
            // Physical is never set here.
            if (abonent.CompanyType == CompanyType.Organization)
            {
                Organization = new OrganizationSignerUpdInfo
                {
                    Inn = abonent.Inn,
                    Title = signer.Title,
                    Person = new PersonName(signer.Person)
                };
            }
            else
            {
                // Unlike the organization branch, this block also carries the abonent's
                // registration requisites and has no title.
                Individual = new IndividualSignerInfo()
                {
                    Inn = abonent.Inn,
                    Person = new PersonName(signer.Person),
                    RegistrationRequisites = abonent.RegistrationRequisites
                };
            }
        }

        /// <summary>
        ///  Юридическое лицо.
        /// </summary>
        [XmlElement("ЮЛ")]
        public OrganizationSignerUpdInfo Organization { get; set; }

        /// <summary>
        ///  Физическое лицо.
        /// </summary>
        [XmlElement("ФЛ")]
        public PhysicalSignerInfo Physical { get; set; }

        /// <summary>
        ///   Получить Подписанта
        /// </summary>
        public ISigner Signer()
        {
            // Priority is Organization, then Individual, then Physical. The cast gives the ??
            // chain a common type, and the result is null when none of the three is set.
            return Organization ?? Individual ?? (ISigner)Physical;
        }
    }
}
