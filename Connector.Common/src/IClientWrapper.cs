/*
 * Contract for a disposable client of one exchange account. It is initialised with an Account and
 * logs in, then lists, downloads, signs, accepts, rejects and sends documents, tickets and
 * attachments. Most operations report their outcome as a bool or as a tuple whose first item is a
 * success flag, so callers must check that flag before they use the other items. Company identity,
 * certificate and settings are exposed as properties alongside the operations.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Syletro.Eds.Api;
using Syletro.Eds.Core;
using Connector.Common.Core;
using Connector.Common.Settings;
using Document = Syletro.Eds.Api.Document;
using Ticket = Syletro.Eds.Api.Ticket;

namespace Connector.Common
{
    public interface IClientWrapper : IDisposable
    {
        long CompanyId { get; set; }

        CompanyType CompanyType { get; set; }

        string Thumbprint { get; set; }

        ICert Cert { get; set; }

        Account AccountConfigurations { get; set; }

        ComClient ComClient { get; set; }

        /// <summary>
        /// The signing certificate of the account.
        /// </summary>
        ICertificateInfo CertificateInfo { get; }

        /// <summary>
        /// INN and KPP of the account's company.
        /// </summary>
        string Inn { get; }

        string Kpp { get; }

        [Obsolete()]
        ConnectorSettings Settings { get; set; }

        void Init(Account courierAccount);

        bool Login();

        Company GetMyCompany();

        bool DocumentReject(long documentId, string comment);

        (bool success, Document document) GetDocument(long documentId);

        (bool success, Document document) GetDocumentCard(long documentId);

        (bool Success, string ErrorInfo, Document Document) AddDocument(ILocalDocumentBase doc);

        (bool Success, string ErorInfo, Document[] documents) AddDocumentPackage(string receiverEdiCode, string packageName, List<DocumentCard> documents, bool sendSync);

        bool AcceptDocument(Document doc);

        FileContent CreateClarification(long documentId, string rejectReason);

        /// <summary>
        /// Overload taking free comment text; the next overload takes ticket content that is
        /// already prepared.
        /// </summary>
        bool RejectWithRequestClarification(long documentId, string comment);

        bool RejectWithRequestClarification(long documentId, FileContent ticketContent);

        /// <summary>
        /// Takes a cancellation token, as the other list calls do, so a long listing can be
        /// stopped.
        /// </summary>
        List<Document> GetDocumentList(ApiDocumentFilter filter, CancellationToken cancellationToken);

        /// <summary>
        /// Takes no filter, unlike GetDocumentList.
        /// </summary>
        List<Document> GetDocumentListForAutosigner(CancellationToken cancellationToken);

        /// <summary>
        /// documentCountLimit defaults to 100000 when the caller omits it.
        /// </summary>
        List<Document> GetIterativelyDocumentLimitedList(ApiDocumentFilter filter, CancellationToken cancellationToken, int documentCountLimit = 100000);

        bool ProcessNotStructBySignature(CancellationToken cancellationToken);

        bool ProcessDocument(Document doc, List<long> processedDocList);

        IDocinfo GetDocinfo(long documentId);

        /// <summary>
        /// Needs the local database so that downloaded files can be recorded.
        /// </summary>
        bool DownloadFiles(Document document, List<DocumentEvent> documentEvents, DocumentForm form, ISqliteDatabase dataBase, CancellationToken cancellationToken);

        FileContent GetDocumentContent(long documentId);

        List<Attachment> GetAttachments(long documentId);

        /// <summary>
        /// Looks up an EDI code from inn, ogrn and kpp strings.
        /// </summary>
        string GetEdiCode(string inn, string ogrn, string kpp);

        (bool Success, FileContent Pdf) GetProtocol(long documentId);

        (bool Success, FileContent Pdf) GetPdf(long documentId);

        (bool Success, IReadOnlyCollection<DocumentSign> Signatures) GetSignatures(long documentId);

        (bool Success, IReadOnlyCollection<TicketDetails> TicketDetails) GetTicketsList(long documentId);

        /// <summary>
        /// Parameterless overload that returns Ticket objects, unlike the per-document form above,
        /// which returns a success flag with TicketDetails.
        /// </summary>
        List<Ticket> GetTicketsList();

        /// <summary>
        /// DownloadTicket and SignTicket each take a Ticket, the type the parameterless
        /// GetTicketsList returns, and report success.
        /// </summary>
        bool DownloadTicket(Ticket ticket);

        bool SignTicket(Ticket ticket);

        bool ChangeRoute(long documentId, int stepNumber, string login, UserDirectory directory);

        (bool Success, string ErrorInfo, Company Value) GetCompany(string inn, string ogrn = null, string kpp = null);

        Company GetCompanyByEdiCode(string ediCode);

        List<DocumentEvent> GetDocumentEvents(long documentId);

        /// <summary>
        /// Takes raw bytes and returns bytes; CreateSignature below also takes a document id and
        /// returns a SignatureWithTicket.
        /// </summary>
        byte[] GetSignature(byte[] content);

        SignatureWithTicket CreateSignature(byte[] content, long documentId);

        bool SignDocument(Document document);

        /// <summary>
        /// Signs the document; with parentFirst its parent documents are signed before it.
        /// </summary>
        bool SignDocument(Document document, bool parentFirst);

        /// <summary>
        /// Creates, signs and sends the reply to a ticket.
        /// </summary>
        bool CreateSignedTicketReply(TicketDetails ticketDetails);

        bool CreateSignedTicketReply(Ticket ticket);

        /// <summary>
        /// The two overloads accept a document with either plain ticket content or already signed
        /// content.
        /// </summary>
        bool AcceptDocumentWithTicket(FileContent ticketContent, long documentId);

        bool AcceptDocumentWithTicket(SignedContent signedContent, long documentId);
        
        FileContent CreateDocumentAcceptTitleForUpdAndUcd(long id, UniversalDocumentAcceptInfo acceptInfo);

        bool AddDocumentAttachment(long documentId, FileContent attachment);

        /// <summary>
        /// Returns a Certificate, a separate type from the ICertificateInfo exposed by
        /// CertificateInfo.
        /// </summary>
        Certificate GetCertificate();

        bool DownloadTransportTicket(long documentId);

        bool DownloadTechnologicalTicket(long documentId);
    }
}
