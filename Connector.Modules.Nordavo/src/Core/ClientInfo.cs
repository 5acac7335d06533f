/*
 * One spreadsheet row: contract, INN, KPP, company name, and the sheet row it came from.
 */
namespace Connector.Modules.Nordavo.Core
{
    public class ClientInfo
    {
        public string Contract { get; set; }

        public string Inn { get; set; }

        public string Kpp { get; set; }

        public string Name { get; set; }

        public int Number { get; set; }
    }
}
