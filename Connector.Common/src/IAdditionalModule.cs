/*
 * Describes a disposable user module that reports a project hash code.
 */
using System;

namespace Connector.Common
{
    public interface IAdditionalModule : IUserModule, IDisposable
    {
        string ProjectHashCode { get; }
    }
}
