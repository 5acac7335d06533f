/*
 * Names three status kinds, Accept, Error and Delivery, and nothing else.
 */
namespace Connector.Modules.Fennorex.Core.Aperak
{
    public enum AperakType
    {
        Accept,
        Error,
        Delivery
    }
}
