/*
 * Exchange relation setting between two companies: direction, partner, document standard, type and
 * version, encoding, form, path, and activity and test flags.
 */
using System.Text;

namespace Connector.Common
{
    public interface IRelation
    {
        bool Activity { get; set; }
        string Description { get; set; }
        /// <summary>
        /// These three description properties are read-only, unlike every other member here.
        /// </summary>
        string DescriptionSourceCompany { get; }
        string DescriptionTargetCompany { get; }
        string DescriptionType { get; }
        string Direction { get; set; }
        string DocumentStandard { get; set; }
        string DocumentTest { get; set; }
        string DocumentType { get; set; }
        string DocumentVersion { get; set; }
        string Encoding { get; set; }
        string Form { get; set; }
        string PartnerIln { get; set; }
        string PartnerName { get; set; }
        string Path { get; set; }
        /// <summary>
        /// Id is a string, and IEcodDatabaseUI also passes relation ids as strings.
        /// </summary>
        string Id { get; set; }
        string Test { get; set; }
        /// <summary>
        /// Устанавливается по ON/OFF, обязательно только при исходящих
        /// </summary>
        bool WithDeclaration { get; set; } 
    }
}
