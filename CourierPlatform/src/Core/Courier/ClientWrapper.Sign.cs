/*
 * Signs documents and builds and sends replies through ComClient. Most public methods log a
 * failure and return false or null instead of throwing. GetSignature makes a detached CMS
 * signature with the account certificate, and Sign combines it with the content and
 * machine-readable power-of-attorney data before anything is sent. The buyer title and the
 * clarification and receipt notices are XML built here and wrapped by Envelope into windows-1251
 * files. ProcessDocument picks one action per document and records handled ids in the caller's
 * list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.Pkcs;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using Connector.Common;
using Connector.Common.Core;
using Connector.Common.UpdAcceptInfo;
using Sphere.Common.Xml;
using Syletro.Eds.Api;
using Syletro.Eds.Core;
using Syletro.Eds.Workflow.Xml.Common;
using Document = Syletro.Eds.Api.Document;
using Ticket = Syletro.Eds.Api.Ticket;
using SignerStatus = Connector.Common.UpdAcceptInfo.SignerStatus;

namespace CourierPlatform.Core.Courier
{
    /// <summary>
    /// Подпись и ответы: открепленная подпись CMS сертификатом учётной записи, титул покупателя,
    /// уведомление об уточнении, извещение о получении.
    /// </summary>
    public partial class ClientWrapper
    {
        /// <summary>
        /// Written into the ВерсПрог attribute of every file that Envelope builds.
        /// </summary>
        private const string ProgramVersion = "ElrotorConnector";
        /// <summary>
        /// Created once and used by Envelope, so every generated file is encoded as windows-1251.
        /// </summary>
        private static readonly Encoding Win1251 = Encoding.GetEncoding(1251);

        public byte[] GetSignature(byte[] content)
        {
            using (var certificate = CryptoUtils.FindCertificate(CertificateInfo.Thumbprint))
            {
                // This throws rather than returning null. Callers that catch, such as
                // SignDocument, log it and return false, while CreateSignature lets the exception
                // propagate.
                if (certificate == null || !certificate.HasPrivateKey)
                    throw new InvalidOperationException($"Не найден сертификат с закрытым ключом, отпечаток {CertificateInfo.Thumbprint}.");
                // Passing true makes the signature detached: the encoded CMS does not contain the
                // content itself.
                var cms = new SignedCms(new ContentInfo(content), true);
                cms.ComputeSignature(new CmsSigner(certificate));
                return cms.Encode();
            }
        }

        /// <summary>
        /// Ticket is the first ticket of the document that needs a reply, or null when none does.
        /// Errors from signing or from TicketsGet propagate.
        /// </summary>
        public SignatureWithTicket CreateSignature(byte[] content, long documentId) =>
            new SignatureWithTicket { Signature = GetSignature(content), Ticket = ComClient.TicketsGet(documentId, true, true).FirstOrDefault(x => x.NeedReply) };

        public bool SignDocument(Document document) => SignDocument(document, false);

        /// <summary>
        /// Подписывает документ; с parentFirst сначала подписываются его родительские документы.
        /// </summary>
        public bool SignDocument(Document document, bool parentFirst)
        {
            try
            {
                // Every parent that still offers Sign is signed first, recursively, so a chain is
                // signed from the top down. The first parent that fails aborts the call before
                // this document is signed. Parents without the Sign action are skipped and do not
                // count as failures.
                if (parentFirst)
                    foreach (var parent in Parents(document))
                        if (parent.Actions.HasFlag(Actions.Sign) && !SignDocument(parent, true))
                            return false;
                // The bytes to sign are fetched from the server by id, not taken from the Document
                // object passed in.
                var content = ComClient.DocumentContent(document.Id);
                ComClient.SignDocument(document.Id, Sign(content, document.Id));
                Logger.Write($"Документ с id [{document.Id}] подписан.");
                return true;
            }
            catch (Exception e)
            {
                // Any failure is logged and reported as false, including a missing certificate or
                // a failed power-of-attorney step in Sign.
                Logger.Error($"Ошибка подписания документа с id [{document.Id}].", e);
                return false;
            }
        }

        public bool AcceptDocumentWithTicket(FileContent ticketContent, long documentId)
        {
            try
            {
                // Only signing errors are caught here. Sending happens in the SignedContent
                // overload, inside Try.
                return AcceptDocumentWithTicket(Sign(ticketContent, documentId), documentId);
            }
            catch (Exception e)
            {
                Logger.Error($"Ошибка подписания титула для документа с id [{documentId}].", e);
                return false;
            }
        }

        public bool AcceptDocumentWithTicket(SignedContent signedContent, long documentId) =>
            Try($"Ошибка принятия документа с id [{documentId}] с титулом.", () => ComClient.DocumentAcceptWithTicket(documentId, signedContent));

        /// <summary>
        /// Титул покупателя к УПД/УКД продавца по модели UpdAcceptInfo.
        /// </summary>
        public FileContent CreateDocumentAcceptTitleForUpdAndUcd(long id, UniversalDocumentAcceptInfo acceptInfo)
        {
            try
            {
                // The seller's file is parsed from the document content. For UCD formats the
                // invoice element is СвКСчФ; otherwise it is СвСчФакт.
                var document = ComClient.Document(id);
                var isUcd = KndFormatCode.IsUcd(document.FormatCode);
                var seller = Load(document.Content.Content).Root;
                // First throws when the seller file has no Документ element. The catch below turns
                // that into null.
                var sellerDocument = seller.Descendants("Документ").First();
                var invoice = sellerDocument.Descendants(isUcd ? "СвКСчФ" : "СвСчФакт").FirstOrDefault();
                // InvoiceNumber falls back to document.Number when the invoice element or its
                // number attribute is missing. AcceptanceDate falls back to today when
                // acceptInfo.Date is null. A null signer array yields an empty Signers list.
                var buyerInfo = new UpdBuyerInfo
                {
                    EconomyContent = new UpdTitleEconomyContent
                    {
                        Function = (string)sellerDocument.Attribute("Функция"),
                        PrimaryDocumentName = (string)sellerDocument.Attribute("НаимДокОпр"),
                        InvoiceNumber = (string)invoice?.Attribute(isUcd ? "НомерКСчФ" : "НомерСчФ") ?? document.Number,
                        InvoiceDate = document.Date,
                        Acceptance = new UpdAcceptanceInfo { AcceptanceDescription = acceptInfo.DealSummary, AcceptanceDate = acceptInfo.Date ?? DateTime.Today }
                    },
                    Signers = (acceptInfo.DocumentSigner ?? new DocumentSignerInfo[0]).Select(ToUpdSigner).ToList()
                };
                // The serializer is given an empty namespace map so no xsi/xsd declarations are
                // written. Only the child elements of the serialized root are copied into ИнфПок,
                // so the root element's own name never reaches the output.
                var buyer = new XDocument();
                using (var writer = buyer.CreateWriter())
                    new XmlSerializer(typeof(UpdBuyerInfo)).Serialize(writer, buyerInfo, new XmlSerializerNamespaces(new[] { XmlQualifiedName.Empty }));

                // One timestamp supplies both the date and the time attributes, so the two cannot
                // fall on different sides of midnight.
                var now = DateTime.Now;
                // ИдФайлИнфПр is the seller file's ИдФайл attribute, or the document's file name
                // without its extension when the root has no such attribute.
                var content = new XElement("ИнфПок",
                    new XAttribute("КНД", isUcd ? "1115128" : "1115132"),
                    new XAttribute("ДатаИнфПок", now.ToFnsDate()),
                    new XAttribute("ВремИнфПок", now.ToString("HH.mm.ss")),
                    new XElement("ИдИнфПрод", new XAttribute("ИдФайлИнфПр", (string)seller.Attribute("ИдФайл") ?? Path.GetFileNameWithoutExtension(document.Filename))),
                    buyer.Root.Elements());
                return Envelope(isUcd ? "ON_NKORSCHFDOPPOK" : "ON_NSCHFDOPPOK", document, "5.01", content);
            }
            catch (Exception e)
            {
                // Unparsable XML, a missing element or a failed server call all end here,
                // returning null. ProcessDocument treats null as a failure.
                Logger.Error($"Ошибка формирования титула покупателя для документа с id [{id}].", e);
                return null;
            }
        }

        /// <summary>
        /// Уведомление об уточнении (DP_UVUTOCH) с причиной отказа.
        /// </summary>
        public FileContent CreateClarification(long documentId, string rejectReason)
        {
            // Nothing here is caught: failures in Document, Company or GetMyCompany reach the
            // caller. The string overload of RejectWithRequestClarification is the one that logs
            // them.
            var document = ComClient.Document(documentId);
            var now = DateTime.Now;
            return Envelope("DP_UVUTOCH", document, "1.02", new XElement("Документ",
                new XAttribute("КНД", "1115113"),
                new XElement("УчастЭДО", new XAttribute("ИдУчастЭДО", GetMyCompany().Code)),
                new XElement("СвУведУточ", new XAttribute("ДатаПол", now.ToFnsDate()), new XAttribute("ВремПол", now.ToString("HH.mm.ss")),
                    new XElement("ТекстУведУточ", rejectReason),
                    new XElement("СведПолФайл", new XAttribute("ИмяПостФайла", document.Filename))),
                Signer()));
        }

        public bool RejectWithRequestClarification(long documentId, string comment)
        {
            try
            {
                // Errors while building the notice are logged here. Signing and sending errors are
                // left to the other overload.
                return RejectWithRequestClarification(documentId, CreateClarification(documentId, comment));
            }
            catch (Exception e)
            {
                Logger.Error($"Ошибка формирования уведомления об уточнении для документа с id [{documentId}].", e);
                return false;
            }
        }

        /// <summary>
        /// Sign runs inside the lambda, so certificate and power-of-attorney failures go through
        /// Try together with send errors.
        /// </summary>
        public bool RejectWithRequestClarification(long documentId, FileContent ticketContent) =>
            Try($"Ошибка отказа с уточнением по документу с id [{documentId}].", () => ComClient.DocumentRequestClarification(documentId, Sign(ticketContent, documentId)));

        /// <summary>
        /// Извещение о получении (DP_IZVPOL) в ответ на квитанцию, подписанное и отправленное на сервер.
        /// </summary>
        public bool CreateSignedTicketReply(TicketDetails ticketDetails) => CreateSignedTicketReply((Ticket)ticketDetails);

        /// <summary>
        /// The ticket is reloaded by id, so the reply decision uses the server's current NeedReply
        /// rather than the object passed in.
        /// </summary>
        public bool CreateSignedTicketReply(Ticket ticket)
        {
            try
            {
                var details = ComClient.TicketGet(ticket.Id, true, true);
                // A ticket that needs no reply counts as success, and nothing is sent.
                if (!details.NeedReply)
                    return true;
                // A ticket without a DocumentId throws, is caught below, and the method returns
                // false.
                var document = ComClient.Document(details.DocumentId ?? throw new InvalidOperationException("Квитанция без документа."));
                // The first signature on the ticket, if any, is embedded in base64 as ЭЦППолФайл.
                // With none, that element is left out, because XElement ignores null content.
                var signature = details.Signature?.FirstOrDefault()?.Content;
                var reply = Envelope("DP_IZVPOL", document, "1.02", new XElement("Документ",
                    new XAttribute("КНД", "1115110"),
                    new XElement("УчастЭДО", new XAttribute("ИдУчастЭДО", GetMyCompany().Code)),
                    new XElement("СведПолФайл", new XAttribute("ИмяПостФайла", details.Content?.Filename ?? string.Empty),
                        signature == null ? null : new XElement("ЭЦППолФайл", Convert.ToBase64String(signature))),
                    Signer()));
                // The notice is signed against the document id and attached to the ticket with the
                // Delivery purpose.
                ComClient.TicketAdd(details.Id, Sign(reply, document.Id), TicketPurpose.Delivery);
                Logger.Write($"Отправлено извещение о получении квитанции с id [{ticket.Id}] документа с id [{document.Id}].");
                return true;
            }
            catch (Exception e)
            {
                Logger.Error($"Ошибка ответа на квитанцию с id [{ticket.Id}].", e);
                return false;
            }
        }

        /// <summary>
        /// Signing a ticket means sending the receipt notice; nothing else is done.
        /// </summary>
        public bool SignTicket(Ticket ticket) => CreateSignedTicketReply(ticket);

        /// <summary>
        /// Действие по документу для модуля обработки: отправка черновика, титул покупателя для УПД/УКД,
        /// подпись или принятие. Документ без доступных действий считается обработанным.
        /// </summary>
        public bool ProcessDocument(Document doc, List<long> processedDocList)
        {
            // An id already in the list counts as handled. This keeps shared parents from being
            // processed twice in one pass.
            if (processedDocList.Contains(doc.Id))
                return true;
            var sign = AccountConfigurations.Sign;
            // Parents are processed first, but their results are ignored. A failed parent does not
            // stop this document, unlike SignDocument with parentFirst.
            if (sign.ParentFirst)
                foreach (var parent in Parents(doc).Where(x => !processedDocList.Contains(x.Id)))
                    ProcessDocument(parent, processedDocList);

            bool result;
            // Only the first matching branch runs. For example, a document offering both Sign and
            // Accept is signed, not accepted. For an own draft, AcceptDocument is called only when
            // SendDraft is set; otherwise the draft counts as done without any call.
            if (doc.SenderId == CompanyId && doc.Status == DocumentStatus.Draft)
                result = !sign.SendDraft || AcceptDocument(doc);
            else if (KndFormatCode.IsUpdOrUcd(doc.FormatCode) && doc.Actions.HasFlag(Actions.AcceptWithTicket))
            {
                // The title declares acceptance without discrepancies in the certificate owner's
                // name. A null title, already logged, gives false without any attempt to send.
                var title = CreateDocumentAcceptTitleForUpdAndUcd(doc.Id, CreateAcceptInfo());
                result = title != null && AcceptDocumentWithTicket(title, doc.Id);
            }
            else if (doc.Actions.HasFlag(Actions.Sign) || doc.Actions.HasFlag(Actions.SignWithTicket))
                result = SignDocument(doc);
            else if (doc.Actions.HasFlag(Actions.Accept))
                result = AcceptDocument(doc);
            else
            {
                // A document with no usable action is logged and still counted as processed.
                Logger.Write($"Для документа с id [{doc.Id}] нет доступных действий ({doc.Actions}).");
                result = true;
            }

            // Only successes are recorded, so a failed document stays out of the list.
            if (result)
                processedDocList.Add(doc.Id);
            return result;
        }

        /// <summary>
        /// Подписание документов внешними файлами подписи: файл &lt;id документа&gt;.sgn в каталоге настройки.
        /// </summary>
        public bool ProcessNotStructBySignature(CancellationToken cancellationToken)
        {
            // Each .sgn file in the folder is handled in turn, and cancellation is checked only
            // between files. The result is true only if every file succeeded, and true for an
            // empty folder. For example, with 123.sgn and abc.sgn, abc is logged as a bad name,
            // counted as failed, and the result is false.
            var folder = AccountConfigurations.Sign.UseExternalSignatureFile.Path;
            var result = true;
            foreach (var file in Directory.GetFiles(folder, "*.sgn"))
            {
                cancellationToken.ThrowIfCancellationRequested();
                var success = false;
                try
                {
                    // The file name must parse as a document id; "123.sgn" gives 123.
                    if (long.TryParse(Path.GetFileNameWithoutExtension(file), out var documentId))
                    {
                        // A file that Helper.CheckBase64 accepts is read through
                        // Helper.ReadSqnFileContent; otherwise its raw bytes are used as the
                        // signature.
                        var signature = Helper.CheckBase64(file) ? Helper.ReadSqnFileContent(file) : File.ReadAllBytes(file);
                        var content = ComClient.DocumentContent(documentId);
                        // The external signature is paired with the server's content as it is,
                        // without signing anything here.
                        var signedContent = new SignedContent { Content = content.Content, Filename = content.Filename, MimeType = content.MimeType, Signature = signature };
                        if (!signedContent.TrySetMchd(AccountConfigurations.Mchd, documentId, this))
                            throw new InvalidOperationException("Не удалось добавить данные о машиночитаемой доверенности.");
                        ComClient.SignDocument(documentId, signedContent);
                        Logger.Write($"Документ с id [{documentId}] подписан внешней подписью [{file}].");
                        success = true;
                    }
                    else
                        Logger.Write($"Имя файла подписи [{file}] не является идентификатором документа.");
                }
                catch (Exception e)
                {
                    Logger.Error($"Ошибка подписания документа внешней подписью [{file}].", e);
                }
                // Every file is moved, with a flag marking failure. The move runs outside the try,
                // so an exception from it ends the whole run.
                Helper.MoveToResultFolder(folder, file, !success);
                result &= success;
            }
            return result;
        }

        /// <summary>
        /// Parents come from relations whose Id is this document, excluding self-links. Each parent
        /// card is fetched, and only parents received by this company whose docflow is not
        /// completed are kept. ToList fetches all the cards once, at this point.
        /// </summary>
        private IEnumerable<Document> Parents(Document document) =>
            document.Relations.Where(x => x.Id == document.Id && x.ParentId != document.Id)
                .Select(x => GetDocumentCard(x.ParentId).Item2)
                .Where(x => x != null && x.ReceiverId == CompanyId && !x.IsDocflowCompleted)
                .ToList();

        /// <summary>
        /// The filename and MIME type are copied with the new signature. A failed TrySetMchd
        /// throws, so no SignedContent is returned without the power-of-attorney data.
        /// </summary>
        private SignedContent Sign(FileContent content, long documentId)
        {
            var signedContent = new SignedContent { Content = content.Content, Filename = content.Filename, MimeType = content.MimeType, Signature = GetSignature(content.Content) };
            if (!signedContent.TrySetMchd(AccountConfigurations.Mchd, documentId, this))
                throw new InvalidOperationException("Не удалось добавить данные о машиночитаемой доверенности к подписи.");
            return signedContent;
        }

        /// <summary>
        /// Сведения о принятии от имени владельца сертификата: товары приняты без расхождений.
        /// </summary>
        private UniversalDocumentAcceptInfo CreateAcceptInfo() => new UniversalDocumentAcceptInfo
        {
            Date = DateTime.Now,
            DealSummary = "Товары (работы, услуги, права) приняты без расхождений (претензий)",
            AcceptanceCode = new AcceptanceCode { ResultCode = AcceptanceResultCode.Successful },
            DocumentSigner = new[]
            {
                new DocumentSignerInfo
                {
                    // The signer is given status GoodsDealer and scope DealDecor, based on job
                    // duties. The INN comes from this wrapper and the name and title from the
                    // certificate.
                    SignerAuthority = new SignerAuthority { Condition = (int)SignerStatus.GoodsDealer, AuthorityScope = (int)SignerRole.DealDecor, Authority = "Должностные обязанности" },
                    Signer = new InfoSigner
                    {
                        Inn = Inn,
                        Title = CertificateInfo.Title,
                        Person = new Person(CertificateInfo.FamilyName, CertificateInfo.FirstName, CertificateInfo.SecondName),
                        SignerType = SignerType.Organization
                    }
                }
            }
        };

        private UpdSignerInfo ToUpdSigner(DocumentSignerInfo info)
        {
            // Null-conditional reads let partial signer data still convert. A missing scope
            // becomes 0, a missing condition becomes GoodsDealer, and a missing INN falls back to
            // this wrapper's Inn.
            var person = new PersonName { LastName = info.Signer?.Person?.LastName, FirstName = info.Signer?.Person?.FirstName, MiddleName = info.Signer?.Person?.MiddleName };
            var signer = new UpdSignerInfo
            {
                PowersArea = (SignerRole)(info.SignerAuthority?.AuthorityScope ?? 0),
                SigerStatus = (SignerStatus)(info.SignerAuthority?.Condition ?? (int)SignerStatus.GoodsDealer),
                PowersBasement = info.SignerAuthority?.Authority,
                OrganizationPowersBasement = info.SignerAuthority?.OrgAuthority
            };
            var inn = info.Signer?.Inn ?? Inn;
            // Exactly one of Individual, Physical or Organization is set. The first two cases
            // match only when Signer is not null. A null Signer, or any other type, takes the
            // organization branch.
            switch (info.Signer?.SignerType)
            {
                case SignerType.Individual:
                    signer.Individual = new IndividualSignerInfo { Inn = inn, Person = person, RegistrationRequisites = info.Signer.RegistrationRequisites };
                    break;
                case SignerType.Person:
                case SignerType.PhysicalPerson:
                    signer.Physical = new PhysicalSignerInfo { Title = info.Signer.Title, Person = person };
                    break;
                default:
                    signer.Organization = new OrganizationSignerUpdInfo { Inn = inn, Title = info.Signer?.Title, Person = person, OrganizationName = info.Signer?.Name };
                    break;
            }
            return signer;
        }

        /// <summary>
        /// Null certificate fields become empty attributes. The exception is Отчество, which is
        /// left out entirely when SecondName is null.
        /// </summary>
        private XElement Signer() =>
            new XElement("Подписант", new XAttribute("Должность", CertificateInfo.Title ?? string.Empty),
                new XElement("ФИО", new XAttribute("Фамилия", CertificateInfo.FamilyName ?? string.Empty), new XAttribute("Имя", CertificateInfo.FirstName ?? string.Empty),
                    CertificateInfo.SecondName == null ? null : new XAttribute("Отчество", CertificateInfo.SecondName)));

        /// <summary>
        /// Файл формата ФНС от этой компании контрагенту по документу, в кодировке windows-1251.
        /// </summary>
        private FileContent Envelope(string prefix, Document document, string formatVersion, XElement content)
        {
            // The counterpart is the receiver when this company sent the document, and the sender
            // otherwise.
            var me = GetMyCompany();
            var counterpart = ComClient.Company(document.SenderId == me.Id ? document.ReceiverId : document.SenderId);
            // The id is the prefix, the counterpart code, the own code, today's date and a new
            // GUID, for example DP_IZVPOL_<counterpart>_<own>_yyyyMMdd_<guid>. The same id names
            // the file, with .xml added.
            var fileId = $"{prefix}_{counterpart.Code}_{me.Code}_{DateTime.Now:yyyyMMdd}_{Guid.NewGuid()}";
            var file = new XElement("Файл", new XAttribute("ИдФайл", fileId), new XAttribute("ВерсФорм", formatVersion), new XAttribute("ВерсПрог", ProgramVersion),
                new XElement("СвУчДокОбор", new XAttribute("ИдОтпр", me.Code), new XAttribute("ИдПол", counterpart.Code)),
                content);
            using (var stream = new MemoryStream())
            {
                // The writer is disposed before ToArray so that all buffered output is flushed
                // into the stream, including the encoding declaration.
                using (var writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = Win1251, Indent = true }))
                    new XDocument(file).Save(writer);
                return new FileContent { Content = stream.ToArray(), Filename = fileId + ".xml", MimeType = "text/xml" };
            }
        }

        /// <summary>
        /// Loading from a stream lets the reader honour the encoding named in the XML declaration.
        /// </summary>
        private static XDocument Load(byte[] content)
        {
            using (var stream = new MemoryStream(content))
                return XDocument.Load(stream);
        }
    }
}
