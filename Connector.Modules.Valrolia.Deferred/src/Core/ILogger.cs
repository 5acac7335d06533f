/*
 * Logging contract: one plain-message write and one exception-carrying write.
 */
using System;

namespace Connector.Modules.Valrolia.Deferred.Core
{
    public interface ILogger
    {
        void Write(string str);
        void Write(string str, Exception e);
    }
}
