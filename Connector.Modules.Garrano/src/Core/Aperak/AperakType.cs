/*
 * Decision values for DocumentStatus, matched ignoring case by both parsers.
 */
namespace Connector.Modules.Garrano.Core.Aperak
{
    public enum AperakType
    {
        Accept,
        Error
    }
}
