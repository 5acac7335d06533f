/*
 * Wraps one account's API client. Init builds the client with the configured base URL and optional
 * proxy. Login then authenticates and fills CompanyId, CompanyType and any missing requisites, and
 * every other method sends its request through that client. Many calls catch exceptions, log them
 * and return a false result, a null value or a tuple whose first element is true on failure, so
 * callers check results rather than catch. DownloadFiles and DownloadTicket write files under the
 * account's download settings, and DownloadFiles hands the individual pieces to SaveDocumentHelper
 * and DownloadStringBuilder. Init must run before Login and before any request; Dispose drops the
 * client and the cached certificate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Connector.Common;
using Connector.Common.Core;
using Connector.Common.Settings;
using CourierPlatform.Settings;
using Syletro.Eds.Api;
using Syletro.Eds.Core;
using Document = Syletro.Eds.Api.Document;
using Ticket = Syletro.Eds.Api.Ticket;

namespace CourierPlatform.Core.Courier
{
    /// <summary>
    /// Клиент СФЕРА Курьер одной учётной записи. Кортежи с признаком в первом элементе возвращают true при ошибке.
    /// </summary>
    public partial class ClientWrapper : IClientWrapper
    {
        /// <summary>
        /// Supplies the API base URL that Init gives to each new client.
        /// </summary>
        private readonly ICourierSettings _courierSettings;
        /// <summary>
        /// Source of the proxy settings read by Init; it may be null, and Init handles that through
        /// null-conditional access.
        /// </summary>
        private readonly ConnectorSettings _connectorSettings;
        /// <summary>
        /// Cache behind CertificateInfo, filled on first read; Dispose clears it so the next read
        /// asks the server again.
        /// </summary>
        private ICertificateInfo _certificateInfo;

        public ClientWrapper(ICourierSettings courierSettings, ConnectorSettings connectorSettings)
        {
            _courierSettings = courierSettings;
            _connectorSettings = connectorSettings;
        }

        /// <summary>
        /// Id of the account's own company, set by Login; GetDocumentListForAutosigner and
        /// GetDocinfo compare sender and receiver ids against it, so it only means something after
        /// a successful login.
        /// </summary>
        public long CompanyId { get; set; }

        public CompanyType CompanyType { get; set; }

        public string Thumbprint { get; set; }

        public ICert Cert { get; set; }

        public Account AccountConfigurations { get; set; }

        public ComClient ComClient { get; set; }

        [Obsolete]
        public ConnectorSettings Settings { get; set; }

        /// <summary>
        /// Inn and Kpp are read from the account configuration and are null until Init assigns it.
        /// </summary>
        public string Inn => AccountConfigurations?.Inn;

        public string Kpp => AccountConfigurations?.Kpp;

        /// <summary>
        /// Сертификат пользователя на сервере; закрытый ключ ищется в хранилище по отпечатку.
        /// </summary>
        public ICertificateInfo CertificateInfo
        {
            get
            {
                // Built once, on first read. GetCertificate asks the server, and a missing
                // certificate throws InvalidOperationException instead of caching null. Thumbprint
                // is then overwritten with the certificate's thumbprint so that both stay
                // consistent.
                if (_certificateInfo == null)
                {
                    _certificateInfo = new CertificateInfo(GetCertificate() ?? throw new InvalidOperationException("Для пользователя на сервере не зарегистрирован сертификат."));
                    Thumbprint = _certificateInfo.Thumbprint;
                }
                return _certificateInfo;
            }
        }

        public void Init(Account courierAccount)
        {
            AccountConfigurations = courierAccount;
            Settings = _connectorSettings;
            // Every Init creates a new client and replaces any earlier one, which loses its auth
            // token, so Login must be called again afterwards.
            ComClient = new ComClient();
            ComClient.SetBaseUrl(_courierSettings.ApiUrl);
            var proxy = _connectorSettings?.Proxy;
            // A proxy is attached only when its URL is non-empty; its credentials come from the
            // proxy settings, including the stored password.
            if (!string.IsNullOrEmpty(proxy?.Url))
                ComClient.Proxy = new WebProxy(proxy.Url) { Credentials = new NetworkCredential(proxy.UserName, proxy.GetPassword()) };
        }

        /// <summary>
        /// Вход по ключу API или по логину и паролю; неверные данные дают ClientException.
        /// </summary>
        public bool Login()
        {
            // A non-empty API key takes precedence; otherwise the login, the password and the EDO
            // id are used.
            var apiKey = AccountConfigurations.GetApiKey();
            if (string.IsNullOrEmpty(apiKey))
                ComClient.Login(AccountConfigurations.Login, AccountConfigurations.GetPassword(), AccountConfigurations.IdEdo);
            else
                ComClient.LoginByApiKey(apiKey);
            // An empty auth token after either login call means the server did not authenticate;
            // the method returns false and leaves CompanyId and CompanyType unchanged.
            if (string.IsNullOrEmpty(ComClient.AuthToken))
                return false;

            // The company request needs the token, so it runs only after authentication has
            // succeeded.
            var company = GetMyCompany();
            CompanyId = company.Id;
            CompanyType = company.CompanyType;
            // New accounts learn their requisites here; known ones are synchronized by AccountWorker.
            if (string.IsNullOrEmpty(AccountConfigurations.Inn))
            {
                // Kpp is overwritten together with Inn, even when it already has a value, so both
                // requisites come from the same company record.
                AccountConfigurations.Inn = company.Inn;
                AccountConfigurations.Kpp = company.Kpp;
            }
            return true;
        }

        public Company GetMyCompany() => ComClient.GetMyCompany();

        public Certificate GetCertificate() => ComClient.UserCertificate();

        /// <summary>
        /// Try returns true on success and false after logging the exception, which is the reverse
        /// of the tuple flag returned by Get.
        /// </summary>
        public bool DocumentReject(long documentId, string comment) =>
            Try($"Ошибка отклонения документа с id [{documentId}].", () => ComClient.DocumentReject(documentId, comment));

        /// <summary>
        /// GetDocument and GetDocumentCard fetch the same document object and differ only in the
        /// message that is logged on failure.
        /// </summary>
        public (bool success, Document document) GetDocument(long documentId) => Get(documentId, $"Ошибка получения документа с id [{documentId}].");

        public (bool success, Document document) GetDocumentCard(long documentId) => Get(documentId, $"Ошибка получения карточки документа с id [{documentId}].");

        public (bool Success, string ErrorInfo, Document Document) AddDocument(ILocalDocumentBase doc)
        {
            try
            {
                var card = doc.DocumentCard;
                // A signature already on the card is kept, and only a null one is read from the
                // local file; an exception while reading it also becomes an error tuple.
                card.Signature = card.Signature ?? doc.ReadSignature();
                // The document goes to the recipient given by its Iuedo; a false first element
                // signals success.
                return (false, null, ComClient.DocumentAdd(doc.Iuedo, card));
            }
            catch (Exception e)
            {
                Logger.Error($"Ошибка отправки документа [{doc.FullFileName}].", e);
                return (true, e.Message, null);
            }
        }

        public (bool Success, string ErorInfo, Document[] documents) AddDocumentPackage(string receiverEdiCode, string packageName, List<DocumentCard> documents, bool sendSync)
        {
            try
            {
                // Документы пакета отправляются получателю по одному, в порядке карточек.
                return (false, null, documents.Select(x => ComClient.DocumentAdd(receiverEdiCode, x)).ToArray());
            }
            catch (Exception e)
            {
                // The Select is materialized inside the try, so an exception on any card stops the
                // remaining cards and returns no documents, including those already sent.
                Logger.Error($"Ошибка отправки пакета документов [{packageName}].", e);
                return (true, e.Message, null);
            }
        }

        public bool AcceptDocument(Document doc) =>
            Try($"Ошибка принятия документа с id [{doc.Id}].", () => ComClient.DocumentAccept(doc.Id));

        public bool AddDocumentAttachment(long documentId, FileContent attachment) =>
            Try($"Ошибка добавления вложения [{attachment?.Filename}] к документу с id [{documentId}].", () => ComClient.DocumentAddAttachment(documentId, attachment));

        public List<Document> GetDocumentList(ApiDocumentFilter filter, CancellationToken cancellationToken)
        {
            // Cancellation is checked once, before the request; the request itself receives no
            // token.
            cancellationToken.ThrowIfCancellationRequested();
            return ComClient.DocumentList(filter);
        }

        /// <summary>
        /// Черновики своей компании (отправка по маршруту) и документы, требующие ответа.
        /// </summary>
        public List<Document> GetDocumentListForAutosigner(CancellationToken cancellationToken)
        {
            // Each folder flag adds one request. Draft keeps only drafts whose sender is this
            // company, and OnProcess takes the whole required-response folder.
            var folder = AccountConfigurations.Sign.Folder;
            var documents = new List<Document>();
            if (folder.Draft)
                documents.AddRange(GetDocumentList(new ApiDocumentFilter(), cancellationToken).Where(x => x.Status == DocumentStatus.Draft && x.SenderId == CompanyId));
            if (folder.OnProcess)
                documents.AddRange(GetDocumentList(new ApiDocumentFilter { Folder = DocumentFolder.REQUIRED_RESPONSE }, cancellationToken));
            // A document found in both lists is kept once, and First keeps the draft copy because
            // drafts are added first. For example, ids 5 and 7 from drafts plus 7 and 9 from the
            // response folder give 5, 7, 9.
            return documents.GroupBy(x => x.Id).Select(x => x.First()).ToList();
        }

        public List<Document> GetIterativelyDocumentLimitedList(ApiDocumentFilter filter, CancellationToken cancellationToken, int documentCountLimit = 100000) =>
            GetDocumentList(filter, cancellationToken).Take(documentCountLimit).ToList();

        public IDocinfo GetDocinfo(long documentId)
        {
            // Three requests are made: the document, then its sender and its receiver by company
            // id. Any failure reaches the caller unhandled.
            var document = ComClient.Document(documentId);
            var sender = ComClient.Company(document.SenderId);
            var receiver = ComClient.Company(document.ReceiverId);
            // Folder is Income when this company is the receiver and Archive otherwise; the file
            // name prefers the content's file name over the document's own.
            return new Docinfo
            {
                Id = document.Id,
                Date = document.Date,
                DateCreated = document.Created,
                DateReceived = document.ReceiveDate,
                DocumentTypeCode = document.DocumentTypeCode,
                Filename = document.Content?.Filename ?? document.Filename,
                Folder = document.ReceiverId == CompanyId ? DocumentFolder.Income : DocumentFolder.Archive,
                FormType = document.FormType,
                Number = document.Number,
                NetSum = document.NetSum,
                VatSum = document.VatSum,
                TotalSum = document.TotalSum,
                ParticipantId = document.ParticipantId,
                ParticipantName = document.ParticipantName,
                SenderId = sender.Id,
                SenderInn = sender.Inn,
                SenderName = sender.Name,
                ReceiverId = receiver.Id,
                ReceiverInn = receiver.Inn,
                ReceiverName = receiver.Name
            };
        }

        /// <summary>
        /// Сохраняет документ в каталог загрузки: архивом и/или файлом с подписями, печатной формой, протоколом и квитанциями.
        /// </summary>
        public bool DownloadFiles(Document document, List<DocumentEvent> documentEvents, DocumentForm form, ISqliteDatabase dataBase, CancellationToken cancellationToken)
        {
            try
            {
                // SaveDocumentHelper loads the document info through this wrapper; a null Docinfo
                // means it could not be loaded, and nothing is written.
                var helper = new SaveDocumentHelper(document.Id, this, dataBase);
                helper.SetDocInfo();
                if (helper.Docinfo == null)
                    return false;

                // The builder derives the target path from the document info, the account's
                // download settings and the connector login, and creates its folders.
                var builder = new DownloadStringBuilder(helper.Docinfo, AccountConfigurations.Download, AccountConfigurations.ConnectorLogin);
                builder.CreateFolderStruct();
                // Backslashes in the built name are turned into the platform separator so that the
                // path is valid on any OS.
                var fullFileName = builder.FullFileName.Replace('\\', Path.DirectorySeparatorChar);
                var result = true;
                // form selects the output: SingleFile skips the zip, ArchiveFile skips the
                // separate files, and any other value writes both.
                if (form != DocumentForm.SingleFile)
                    result = helper.SaveToZip(document, documentEvents, Path.ChangeExtension(fullFileName, ".zip"));
                if (form != DocumentForm.ArchiveFile)
                {
                    var directory = Path.GetDirectoryName(fullFileName);
                    // Every step runs even after an earlier one has failed, because &= does not
                    // short-circuit; the result is false if any step failed.
                    result &= helper.SaveContent(fullFileName);
                    // Cancellation is checked only after the main content is saved, and the
                    // OperationCanceledException is rethrown below instead of being logged as a
                    // download error.
                    cancellationToken.ThrowIfCancellationRequested();
                    result &= helper.SaveContentSign(directory);
                    result &= helper.SavePdf(document, documentEvents, directory);
                    result &= helper.SaveProtocol(document, documentEvents, directory);
                    result &= helper.SaveTicketAndSign(directory);
                    result &= helper.SaveMetadata(directory, documentEvents);
                }
                return result;
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception e)
            {
                Logger.Error($"При скачивании документа с id {document.Id} возникла ошибка.", e);
                return false;
            }
        }

        public FileContent GetDocumentContent(long documentId)
        {
            try
            {
                return ComClient.DocumentContent(documentId);
            }
            catch (Exception e)
            {
                // Failures become null instead of an exception, so callers must check the result
                // for null.
                Logger.Error($"Ошибка получения контента документа с id [{documentId}].", e);
                return null;
            }
        }

        public List<Attachment> GetAttachments(long documentId) => ComClient.DocumentAttachments(documentId).ToList();

        /// <summary>
        /// A failed lookup and a company that was not found both give null here, since only Value
        /// is read.
        /// </summary>
        public string GetEdiCode(string inn, string ogrn, string kpp) => GetCompany(inn, ogrn, kpp).Value?.Code;

        /// <summary>
        /// As with every Get-based tuple, the first element is true when the request failed, and
        /// the value is then null.
        /// </summary>
        public (bool Success, FileContent Pdf) GetProtocol(long documentId) => Get(() => ComClient.GetProtocol(documentId), $"Ошибка получения протокола документа с id [{documentId}].");

        public (bool Success, FileContent Pdf) GetPdf(long documentId) => Get(() => ComClient.GetPrintForm(documentId), $"Ошибка получения печатной формы документа с id [{documentId}].");

        public (bool Success, IReadOnlyCollection<DocumentSign> Signatures) GetSignatures(long documentId) =>
            Get<IReadOnlyCollection<DocumentSign>>(() => ComClient.GetSignatures(documentId, true, true), $"Ошибка получения подписей документа с id [{documentId}].");

        public (bool Success, IReadOnlyCollection<TicketDetails> TicketDetails) GetTicketsList(long documentId) =>
            Get<IReadOnlyCollection<TicketDetails>>(() => ComClient.TicketsGet(documentId, true, true), $"Ошибка получения квитанций документа с id [{documentId}].");

        /// <summary>
        /// Квитанции, ожидающие ответа этой учётной записи.
        /// </summary>
        public List<Ticket> GetTicketsList() => ComClient.TicketsToReply();

        /// <summary>
        /// Сохраняет квитанцию с подписями в каталог квитанций по маске.
        /// </summary>
        public bool DownloadTicket(Ticket ticket)
        {
            try
            {
                // The full details, with content and signatures, are fetched by id; the ticket
                // from the reply list supplies only that id.
                var details = ComClient.TicketGet(ticket.Id, true, true);
                var settings = AccountConfigurations.Download.Ticket;
                Directory.CreateDirectory(settings.Path);
                // The name comes from the ticket mask plus the extension of the server file name,
                // in the configured ticket folder.
                var fileName = CommonHelper.GetFreeFileName(Path.Combine(settings.Path,
                    DownloadStringBuilder.BuildTicketFileName(settings.Mask, details) + Path.GetExtension(details.Content.Filename)));
                File.WriteAllBytes(fileName, details.Content.Content);
                // Each signature file is named after the ticket's file name without its extension;
                // only the file part of the returned name is kept, so the file lands in the ticket
                // folder too.
                foreach (var (_, signFileName, content) in CommonExtensions.GetSignFiles(details, Path.GetFileNameWithoutExtension(fileName)))
                    File.WriteAllBytes(CommonHelper.GetFreeFileName(Path.Combine(settings.Path, Path.GetFileName(signFileName))), content);
                Logger.Write($"Квитанция с id [{ticket.Id}] загружена {fileName}.");
                return true;
            }
            catch (Exception e)
            {
                Logger.Error($"Ошибка загрузки квитанции с id [{ticket.Id}].", e);
                return false;
            }
        }

        /// <summary>
        /// Последняя входящая транспортная (технологическая) квитанция документа.
        /// </summary>
        public bool DownloadTransportTicket(long documentId) =>
            SaveMarkingTicket(documentId, x => x.Type != TransportDocumentType.TicketGeneral, AccountConfigurations.Download.Ticket.TransportTicketMask, true);

        /// <summary>
        /// Transport tickets are every type except TicketGeneral and fill the transport id in the
        /// mask; technological tickets are TicketGeneral only and fill the other id.
        /// </summary>
        public bool DownloadTechnologicalTicket(long documentId) =>
            SaveMarkingTicket(documentId, x => x.Type == TransportDocumentType.TicketGeneral, AccountConfigurations.Download.Ticket.TechnologicalTicketMask, false);

        public bool ChangeRoute(long documentId, int stepNumber, string login, UserDirectory directory) =>
            Try($"Ошибка изменения маршрута документа с id [{documentId}].", () => ComClient.ChangeRoute(documentId, stepNumber, login, directory));

        /// <summary>
        /// Компания, не найденная по реквизитам, не ошибка: значение null.
        /// </summary>
        public (bool Success, string ErrorInfo, Company Value) GetCompany(string inn, string ogrn = null, string kpp = null)
        {
            try
            {
                // A null result from FindCompany is passed on as success with a null Value.
                return (false, null, ComClient.FindCompany(inn, ogrn, kpp));
            }
            catch (Exception e)
            {
                Logger.Error($"Ошибка поиска компании (ИНН:{inn}, КПП:{kpp}).", e);
                return (true, e.Message, null);
            }
        }

        public Company GetCompanyByEdiCode(string ediCode) => ComClient.Company(ediCode);

        public List<DocumentEvent> GetDocumentEvents(long documentId) => ComClient.DocumentEvents(documentId);

        public void Dispose()
        {
            // After Dispose, requests fail until Init runs again, and CertificateInfo queries the
            // server anew.
            ComClient = null;
            _certificateInfo = null;
        }

        private bool SaveMarkingTicket(long documentId, Func<TicketDetails, bool> kind, string mask, bool transport)
        {
            try
            {
                // Among incoming tickets (any direction but Out) of the requested kind, the one
                // with the highest id is taken as the latest; for example, ids 3, 8 and 5 select
                // 8.
                var ticket = ComClient.TicketsGet(documentId, true, true).Where(x => x.Direction != Direction.Out && kind(x)).OrderBy(x => x.Id).LastOrDefault()?.Content;
                if (ticket?.Content == null)
                {
                    Logger.Write($"Квитанция для документа с id [{documentId}] отсутствует.");
                    // A missing ticket or empty content still returns true, so the caller does not
                    // treat it as an error.
                    return true;
                }
                var path = AccountConfigurations.Download.Ticket.Path;
                Directory.CreateDirectory(path);
                // The server file name without extension fills either the transport id or the
                // technological id, depending on transport; the other one is null.
                var id = Path.GetFileNameWithoutExtension(ticket.Filename);
                var fileName = CommonHelper.GetFreeFileName(Path.Combine(path, DownloadStringBuilder.BuildMarkingTicketFileName(mask, documentId,
                    Path.GetExtension(ticket.Filename), transport ? id : null, transport ? null : id)));
                File.WriteAllBytes(fileName, ticket.Content);
                Logger.Write($"Квитанция для документа с id [{documentId}] загружена {fileName}.");
                return true;
            }
            catch (Exception e)
            {
                Logger.Error($"Ошибка загрузки квитанции для документа с id [{documentId}].", e);
                return false;
            }
        }

        private (bool, Document) Get(long documentId, string error) => Get(() => ComClient.Document(documentId), error);

        private (bool, T) Get<T>(Func<T> get, string error) where T : class
        {
            try
            {
                // Exceptions whose message contains one of CommonHelper.ExpectedExceptions are
                // logged as a plain entry without the exception; all others are logged as errors.
                // Either way the result is (true, null).
                return (false, get());
            }
            catch (Exception e)
            {
                if (CommonHelper.ExpectedExceptions?.Any(x => e.Message.Contains(x)) == true)
                    Logger.Write($"{error} {e.Message}");
                else
                    Logger.Error(error, e);
                return (true, null);
            }
        }

        private static bool Try(string error, Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception e)
            {
                Logger.Error(error, e);
                return false;
            }
        }
    }
}
