/*
 * One delivery point row. The grid binds its columns to these properties by name, and rows whose
 * Id is not above zero are dropped when read back.
 */
namespace Connector.Modules.Valrolia.Model
{
    /// <summary>
    /// Точка доставки.
    /// </summary>
    public class DeliveryPoint
    {
        public long Id { get; set; }

        public long Number { get; set; }

        public string City { get; set; }

        public string Adres { get; set; }

        public string Gln { get; set; }

        public string Kpp { get; set; }
    }
}
