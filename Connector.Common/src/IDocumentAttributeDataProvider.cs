/*
 * Returns key-value attributes for a document, given its full file name.
 */
using System.Collections.Generic;
using Syletro.Eds.Core;

namespace Connector.Common
{
    public interface IDocumentAttributeDataProvider
    {
        List<KeyValueObject> Get(string documentFullFileName);
    }
}
