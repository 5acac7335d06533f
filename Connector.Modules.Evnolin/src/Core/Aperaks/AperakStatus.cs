/*
 * Statuses an aperak can report; ValidationAperak parses DocumentStatus text into these, ignoring
 * case.
 */
namespace Connector.Modules.Evnolin.Core.Aperaks
{
    public enum AperakStatus
    {
        Accept,
        Error,
    }
}
