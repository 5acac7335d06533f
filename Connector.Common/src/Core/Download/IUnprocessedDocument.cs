/*
 * Contract with two calls: look up a company by INN and KPP, and query document events with an API
 * document filter.
 */
using Syletro.Eds.Api;

namespace Connector.Common.Core.Download
{
    public interface IUnprocessedDocument
    {
        Company GetCompany(string inn, string kpp);

        bool GetDocumentEvents(ApiDocumentFilter apiDocumentFilter);
    }
}
