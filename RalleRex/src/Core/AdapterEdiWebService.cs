using System;
using System.Net;
using Connector.Common;
using Connector.Common.Settings;
using RalleRex.DalnerixEDI;
using RalleRex.Settings;

namespace RalleRex.Core
{
    /// <summary>
    /// The router's calls to the Dalnerix EDI web service, made with the account's login and password. A result
    /// code other than success throws, with the code and the server's text.
    /// </summary>
    public class AdapterEdiWebService : IDisposable
    {
        private const string Success = "00000000";
        private const int PageSize = 100;
        private readonly ILicenseEDIAccount _account;
        private readonly IDalnerixSettings _settings;
        private readonly EDIWebService _service = new EDIWebService();

        public AdapterEdiWebService(ILicenseEDIAccount account, IDalnerixSettings settings, ConnectorSettings connectorSettings)
        {
            _account = account;
            _settings = settings;
            if (settings.ServerTimeout > 0)
                _service.Timeout = settings.ServerTimeout * 1000;
            var proxy = connectorSettings?.Proxy;
            if (!string.IsNullOrEmpty(proxy?.Url))
                _service.Proxy = new WebProxy(proxy.Url) { Credentials = new NetworkCredential(proxy.UserName, proxy.GetPassword()) };
        }

        /// <summary>Server-side timeout in milliseconds; 0 leaves it to the server.</summary>
        private int Timeout => _settings.ServerTimeout * 1000;

        private static string Check(RetRes result)
        {
            if (result == null)
                throw new Exception("Сервис DALNERIX EDI не вернул ответ");
            if (result.Res != Success)
                throw new Exception($"Ошибка сервиса DALNERIX EDI {result.Res}: {result.Cnt}");
            return result.Cnt;
        }

        public string GetXmlRelationships() => Check(_service.Relationships(_account.Login, _account.Password, Timeout));

        /// <summary>One page (items start..start+99) of the documents sent under the relation, with their statuses.</summary>
        public string GetXmlDocumentsSended(IRelation relation, int start) =>
            Check(_service.ListPB(_account.Login, _account.Password, relation.PartnerIln, relation.DocumentType, relation.DocumentVersion,
                relation.DocumentStandard, relation.DocumentTest, null, null, start.ToString(), (start + PageSize - 1).ToString(), Timeout));

        /// <summary>Documents to receive under the relation: only new ones (status N) when ReceiveOnlyNewDocuments.</summary>
        public string GetXmlNewDocumentsReceived(IRelation relation) =>
            Check(_service.ListMB(_account.Login, _account.Password, relation.PartnerIln, relation.DocumentType, relation.DocumentVersion,
                relation.DocumentStandard, relation.DocumentTest, _settings.ReceiveOnlyNewDocuments ? "N" : null, Timeout));

        /// <summary>The document's text; its status is left as it is (the router sets it).</summary>
        public string ReceiveDocument(IRelation relation, DocumentInfo documentInfo) =>
            Check(_service.Receive(_account.Login, _account.Password, relation.PartnerIln, documentInfo.DocumentType ?? relation.DocumentType,
                documentInfo.TrackingID, relation.DocumentStandard, "false", Timeout));

        public string AddDeclaration(string document, IRelation relation) =>
            relation.WithDeclaration && !document.TrimStart().StartsWith("<?xml")
                ? $"<?xml version=\"1.0\" encoding=\"{relation.Encoding}\"?>{Environment.NewLine}{document}"
                : document;

        public void SetDocumentStatus(string trackingId, string status) =>
            Check(_service.ChangeDocumentStatus(_account.Login, _account.Password, trackingId, status));

        /// <summary>Sends the document under the relation and returns its submission handle.</summary>
        public string SendDocument(IRelation relation, string content) =>
            Check(_service.Send(_account.Login, _account.Password, relation.PartnerIln, relation.DocumentType, relation.DocumentVersion,
                relation.DocumentStandard, relation.DocumentTest, Guid.NewGuid().ToString("N"), content, Timeout));

        public void Dispose() => _service.Dispose();
    }
}
