/*
 * Empty marker attribute that can only be applied to an assembly.
 */
using System;

namespace Connector.Common
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public class ConnectorOwnModule : Attribute
    {
    }
}
