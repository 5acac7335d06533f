// Stand-in for the maker's EDI client library and its server, written from this project's callers; not the real library.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Syletro.Eds.Core;

namespace Syletro.Eds.Api
{
    /// <summary>The local server's side of <see cref="ComClient"/>: boxes, document states, tickets and events.</summary>
    public partial class ComClient
    {
        private const Actions Kept = Actions.Remove | Actions.RemoveWithComment;
        private const Actions AcceptActions = Actions.Accept | Actions.AcceptWithTicket | Actions.SignAccept | Actions.SendReceiveTicket
            | Actions.Sign | Actions.SignWithTicket | Actions.Отправить_подписание_ЗД;
        private const Actions RejectActions = Actions.Reject | Actions.RejectWithTicket | Actions.Не_согласовать;

        private EdsDirectory.Usr Session => _user ?? throw new ClientException("ER-15001", 401, "Вход не выполнен.");

        private long Me => Session.CompanyId;

        private EdsDirectory Dir => EdsDirectory.Load();

        private Company MyCompany => Dir.ById(Me) ?? throw new ClientException("ER-20005", 404, "Компания пользователя не найдена.");

        private static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        private EdsDirectory Open()
        {
            AuthToken = null;
            _user = null;
            return EdsDirectory.Load();
        }

        private void Start(EdsDirectory.Usr user)
        {
            _user = user;
            AuthToken = Guid.NewGuid().ToString("N");
        }

        private EdsStorage Storage
        {
            get
            {
                var _ = Session;
                return _storage ?? (_storage = new EdsStorage(_baseUrl));
            }
        }

        private T Read<T>(Func<StoreState, T> action) => Storage.Run(false, st => { SendDispatches(st); return action(st); });

        private T Write<T>(Func<StoreState, T> action) => Storage.Run(true, st => { SendDispatches(st); return action(st); });

        private bool InBox(DocRecord r) => r.Doc.SenderId == Me || r.Doc.ReceiverId == Me;

        private bool Visible(TicketRecord t) => t.From == Me || t.To == Me;

        private long Counterpart(DocRecord r) => r.Doc.SenderId == Me ? r.Doc.ReceiverId : r.Doc.SenderId;

        private List<DocumentRouteStage> Route(DocRecord r) => r.Doc.ReceiverId == Me ? r.ReceiverRoute : r.SenderRoute;

        private DocRecord Find(StoreState st, long id) =>
            st.Docs.FirstOrDefault(r => r.Doc.Id == id && InBox(r)) ?? throw new ClientException("ER-10330", 404, $"Документ с id {id} не найден.");

        /// <summary>An incoming document of this box that still offers one of the actions.</summary>
        private DocRecord Pending(StoreState st, long id, Actions any, string action)
        {
            var r = Find(st, id);
            if (r.Doc.ReceiverId != Me || (r.ReceiverActions & any) == 0)
                throw new ClientException("ER-20010", 400, $"Действие {action} недоступно для документа с id {id} (статус {r.Doc.Status}).");
            return r;
        }

        private static SignedContent Require(SignedContent content) =>
            content?.Content != null || content?.Signature != null ? content : throw new ClientException("ER-20006", 400, "Не передан подписанный документ.");

        private void CheckToken(string token)
        {
            if (token == null || !Dir.Tokens.TryGetValue(token, out var company) || company != Me)
                throw new ClientException("ER-20006", 400, $"Неверный токен подписки [{token}].");
        }

        /// <summary>The document as this box sees it: its actions and counterparty.</summary>
        private Document View(DocRecord r, bool withContent)
        {
            var d = r.Doc.Copy();
            var incoming = d.ReceiverId == Me;
            d.Actions = incoming ? r.ReceiverActions : r.SenderActions;
            d.ParticipantId = incoming ? d.SenderId : d.ReceiverId;
            d.ParticipantName = incoming ? d.SenderName : d.ReceiverName;
            d.Relations = new List<DocumentRelation>(r.Doc.Relations);
            var path = Storage.ContentPath(d.Id);
            d.Content = new FileContent
            {
                Filename = r.Doc.Content.Filename,
                MimeType = r.Doc.Content.MimeType,
                Content = withContent && File.Exists(path) ? File.ReadAllBytes(path) : null
            };
            return d;
        }

        private TicketDetails View(TicketRecord t)
        {
            var v = t.Ticket.Copy();
            v.NeedReply = t.To == Me && t.Ticket.NeedReply;
            v.Direction = t.To != Me ? Direction.Out : v.NeedReply ? Direction.Outgoing : Direction.In;
            return v;
        }

        private bool Matches(StoreState st, DocRecord r, ApiDocumentFilter f)
        {
            var d = r.Doc;
            return (f.FileName == null || Same(d.Filename, f.FileName))
                && (f.DocumentTypeCode == null || Same(d.DocumentTypeCode, f.DocumentTypeCode))
                && (f.From == null || d.Date >= f.From) && (f.To == null || d.Date <= f.To)
                && (f.CreatedFrom == null || d.Created >= f.CreatedFrom) && (f.CreatedTo == null || d.Created <= f.CreatedTo)
                && (f.IsDocflowCompleted == null || d.IsDocflowCompleted == f.IsDocflowCompleted)
                && (f.ParticipantId == null || Counterpart(r) == f.ParticipantId)
                && (f.Folder == null || InFolder(st, r, f.Folder.Value));
        }

        private bool InFolder(StoreState st, DocRecord r, DocumentFolder folder)
        {
            var incoming = r.Doc.ReceiverId == Me;
            var receipt = st.Tickets.Any(t => t.To == Me && t.Ticket.NeedReply && t.Ticket.DocumentId == r.Doc.Id);
            switch (folder)
            {
                case DocumentFolder.Archive:
                case DocumentFolder.Open_Area:
                    return true;
                case DocumentFolder.ErrorDataArchive:
                case DocumentFolder.ErrorFormatArchive:
                    return r.Doc.Status == DocumentStatus.Rejected || r.Doc.Status == DocumentStatus.ClarificationRequested;
                case DocumentFolder.REQUIRED_RESPONSE:
                    return incoming && !r.Doc.IsDocflowCompleted;
                case DocumentFolder.REQUIRED_RECEIPT:
                    return receipt;
                case DocumentFolder.NO_REQUIRED_RESPONSE_OR_RECEIPT:
                    return incoming && r.Doc.IsDocflowCompleted && !receipt;
                default:
                    return incoming;
            }
        }

        private static void Emit(StoreState st, long companyId, long? documentId, TicketDetails ticket, params DocumentEventType[] types)
        {
            foreach (var type in types)
                st.Events.Add(new EventRecord
                {
                    CompanyId = companyId,
                    Event = new DocumentEvent
                    {
                        Id = ++st.LastEventId,
                        DocumentId = documentId ?? 0,
                        EventType = type,
                        Date = DateTime.Now,
                        DocumentRelationType = ticket == null ? DocumentRelationType.Main : DocumentRelationType.Related,
                        TicketId = ticket?.Id,
                        TicketType = ticket?.Type,
                        ExtendedTicketType = ticket?.ExtendedType ?? (Invoiced(st.Docs.FirstOrDefault(r => r.Doc.Id == documentId)?.Doc.DocumentTypeCode)
                            ? ExtendedDocumentType.INVOICE : (ExtendedDocumentType?)null)
                    }
                });
        }

        private static void EmitBoth(StoreState st, DocRecord r, TicketDetails ticket, params DocumentEventType[] types)
        {
            Emit(st, r.Doc.SenderId, r.Doc.Id, ticket, types);
            if (r.Doc.ReceiverId != r.Doc.SenderId)
                Emit(st, r.Doc.ReceiverId, r.Doc.Id, ticket, types);
        }

        private static TicketDetails AddTicket(StoreState st, long? documentId, long from, long to, TransportDocumentType type,
            ExtendedDocumentType extendedType, FileContent content, Signature[] signatures, bool needReply)
        {
            var ticket = new TicketDetails
            {
                Id = ++st.LastId,
                Date = DateTime.Now,
                DocumentId = documentId,
                Type = type,
                ExtendedType = extendedType,
                Content = content,
                Signature = signatures ?? new Signature[0],
                NeedReply = needReply
            };
            st.Tickets.Add(new TicketRecord { Ticket = ticket, From = from, To = to });
            Emit(st, to, documentId, ticket, DocumentEventType.CreateTicket, DocumentEventType.NewIncomingReceipt);
            return ticket;
        }

        /// <summary>A signed ticket from this box to another; the receiver gets TicketReceived and the given events.</summary>
        private TicketDetails SendTicket(StoreState st, long? documentId, long to, SignedContent content, TransportDocumentType type,
            ExtendedDocumentType extendedType, params DocumentEventType[] received)
        {
            var signatures = content.Signature == null ? null : new[] { new Signature { Content = content.Signature }.CopyFrom(content) };
            var ticket = AddTicket(st, documentId, Me, to, type, extendedType,
                new FileContent { Content = content.Content, Filename = content.Filename, MimeType = content.MimeType }, signatures, false);
            Emit(st, Me, documentId, ticket, DocumentEventType.TicketSended);
            Emit(st, to, documentId, ticket, new[] { DocumentEventType.TicketReceived }.Concat(received).ToArray());
            return ticket;
        }

        private static string StatusName(DocumentStatus status)
        {
            switch (status)
            {
                case DocumentStatus.Sended: return "Отправлен";
                case DocumentStatus.Accepted: return "Принят";
                case DocumentStatus.Signed: return "Подписан";
                case DocumentStatus.Rejected: return "Отклонён";
                case DocumentStatus.ClarificationRequested: return "Запрошено уточнение";
                case DocumentStatus.OnAgreement: return "На согласовании";
                default: return status.ToString();
            }
        }

        private static void SetStatus(DocRecord r, DocumentStatus status)
        {
            var now = DateTime.Now;
            r.Doc.Status = status;
            r.Doc.StatusName = StatusName(status);
            r.Doc.StatusChanged = now;
            r.History.Add(new DocumentHistory { Date = now, Status = status, StatusName = r.Doc.StatusName });
        }

        /// <summary>Ends the docflow of an incoming document: status, route step of this login, events for both boxes.</summary>
        private void Complete(StoreState st, DocRecord r, DocumentStatus status, params DocumentEventType[] types)
        {
            SetStatus(r, status);
            r.Doc.IsDocflowCompleted = true;
            r.ReceiverActions &= Kept;
            var login = Session.Login;
            var stage = r.ReceiverRoute.FirstOrDefault(s => s.ProcessedByLogin == null && (string.IsNullOrEmpty(s.UserLogin) || Same(s.UserLogin, login)));
            if (stage != null)
            {
                stage.UserLogin = stage.UserLogin ?? login;
                stage.ProcessedByLogin = login;
            }
            EmitBoth(st, r, null, types.Concat(new[] { DocumentEventType.DocumentStateChanged, DocumentEventType.DocumentFlowCompleted }).ToArray());
            // The sender's status tracking learns of the answer.
            Emit(st, r.Doc.SenderId, r.Doc.Id, null, DocumentEventType.DOCUMENT_DELIVERED_TO_SENDER);
        }

        private static bool IsFormal(string typeCode) =>
            typeCode.StartsWith("UPD", StringComparison.OrdinalIgnoreCase) || typeCode.StartsWith("UCD", StringComparison.OrdinalIgnoreCase)
            || new[] { "SF", "CSF", "TN", "WAYBILL", "ACTFNS", "TOVTORG", "PRIRASXPRIN" }.Contains(typeCode.ToUpperInvariant());

        /// <summary>Documents that carry an invoice (УПД/УКД with the СЧФ/КСЧФ function, СФ, КСФ); their events have the extended type INVOICE.</summary>
        private static bool Invoiced(string typeCode) => typeCode != null && IsFormal(typeCode) && typeCode.ToUpperInvariant().Contains("SF");

        private static TransportDocumentType TransportType(string typeCode)
        {
            var code = typeCode.ToUpperInvariant();
            if (code.StartsWith("UPD"))
                return TransportDocumentType.InvoiceProductUpd;
            if (code.StartsWith("UCD"))
                return TransportDocumentType.InvoiceProductUcd;
            if (code == "SF" || code == "CSF")
                return TransportDocumentType.Invoice;
            return code == "TN" || code == "WAYBILL" || code == "TOVTORG" ? TransportDocumentType.ConsignmentNote : TransportDocumentType.CommonDocument;
        }

        private static XDocument Xml(byte[] content)
        {
            try
            {
                using (var stream = new MemoryStream(content ?? new byte[0]))
                    return XDocument.Load(stream);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static string ReadText(byte[] xml, string element) => Xml(xml)?.Descendants().FirstOrDefault(e => e.Name.LocalName == element)?.Value;

        /// <summary>A document listing veterinary certificates (ТекстИнф with Идентиф "ВСД"): its receiver confirms them in Mercury.</summary>
        private static bool Mercury(byte[] xml) =>
            Xml(xml)?.Descendants().Any(e => e.Name.LocalName == "ТекстИнф" && Same((string)e.Attribute("Идентиф"), "ВСД")) == true;

        /// <summary>Reads FNS format data (КНД, version) from XML content; other files get their form by extension.</summary>
        private static void ReadFormat(Document d, byte[] content)
        {
            try
            {
                using (var stream = new MemoryStream(content))
                {
                    var root = XDocument.Load(stream).Root;
                    d.FormType = DocumentFormType.Xml;
                    d.FormatVersion = (string)root.Attribute("ВерсФорм");
                    d.FormatCode = (string)root.Element("Документ")?.Attribute("КНД");
                }
            }
            catch (Exception)
            {
                var ext = Path.GetExtension(d.Filename ?? string.Empty).ToLowerInvariant();
                d.FormType = ext == ".csv" ? DocumentFormType.Csv : ext == ".json" ? DocumentFormType.Json : ext == ".txt" ? DocumentFormType.Txt : DocumentFormType.Other;
            }
        }

        /// <summary>Delivers an uploaded document to the receiver's box.</summary>
        private DocRecord AddDocument(StoreState st, Company sender, string senderLogin, Company receiver, DocumentCard card)
        {
            var content = card?.Content?.Content ?? throw new ClientException("ER-20006", 400, "Не передано содержимое документа.");
            if (string.IsNullOrEmpty(card.TypeCode))
                throw new ClientException("ER-20010", 400, "Не указан тип документа.");
            var now = DateTime.Now;
            var formal = IsFormal(card.TypeCode);
            var d = new Document
            {
                Id = ++st.LastId,
                DocumentTypeCode = card.TypeCode,
                TypeName = card.TypeCode,
                Type = TransportType(card.TypeCode),
                Filename = card.Content.Filename,
                Content = new FileContent { Filename = card.Content.Filename, MimeType = card.Content.MimeType },
                Number = card.Number,
                Date = card.Date,
                Created = now,
                SendDate = now,
                ReceiveDate = now,
                Comment = card.Comment,
                Description = card.Comment,
                SenderId = sender.Id,
                SenderName = sender.Name,
                SellerCode = sender.Code,
                ReceiverId = receiver.Id,
                ReceiverName = receiver.Name,
                BuyerCode = receiver.Code,
                RequestSign = card.RequestSign,
                ExistRouteSigner = card.ExistRouteSigner,
                NetSum = card.NetSum,
                VatSum = card.VatSum,
                TotalSum = card.TotalSum,
                BarcodeType = string.IsNullOrEmpty(card.Barcode?.Value) ? (BarcodeType?)null : card.Barcode.Type,
                BarcodeValue = card.Barcode?.Value,
                ContractNumber = card.Contract?.Number,
                ContractDate = card.Contract?.Date,
                IsPrintable = true
            };
            ReadFormat(d, content);
            if (card.ParentDocumentId > 0)
                d.Relations.Add(new DocumentRelation { Id = d.Id, ParentId = card.ParentDocumentId, Relation = card.Relation });
            File.WriteAllBytes(Storage.ContentPath(d.Id), content);

            var r = new DocRecord
            {
                Doc = d,
                Attributes = card.Attributes,
                Properties = card.Properties,
                SenderActions = Kept,
                ReceiverActions = Kept | Actions.Accept | Actions.Reject | Actions.RejectWithTicket | (formal
                    ? Actions.AcceptWithTicket | Actions.SendReceiveTicket | Actions.SignAccept
                    : card.RequestSign ? Actions.Sign | Actions.SignWithTicket : 0)
            };
            // An УПД/УКД is signed with the buyer's title; one listing veterinary certificates also asks for their confirmation.
            if (d.Type == TransportDocumentType.InvoiceProductUpd || d.Type == TransportDocumentType.InvoiceProductUcd)
                r.ReceiverActions |= Actions.SignWithTicket | (Mercury(content) ? Actions.ConfirmMercury : 0);
            r.SenderRoute.Add(new DocumentRouteStage { Number = 1, UserLogin = senderLogin, ProcessedByLogin = senderLogin });
            r.ReceiverRoute.Add(new DocumentRouteStage { Number = 1 });
            SetStatus(r, DocumentStatus.Sended);
            if (card.Signature?.Content != null)
                r.Signs.Add(new SignRecord { CompanyId = sender.Id, Login = senderLogin, Sign = new DocumentSign { Image = card.Signature.Content }.CopyFrom(card.Signature) });
            if (card.Attachments != null)
                r.Attachments.AddRange(card.Attachments);
            st.Docs.Add(r);

            Emit(st, sender.Id, d.Id, null, DocumentEventType.Created, DocumentEventType.Sended, DocumentEventType.DOCUMENT_SENT, DocumentEventType.DOCUMENT_RECEIVED_BY_RECEIVER);
            var events = new List<DocumentEventType>
            {
                DocumentEventType.Received, DocumentEventType.Send, DocumentEventType.NewEdmDocument,
                DocumentEventType.SUBSCRIPTION_NEW_DOCUMENT, DocumentEventType.DocumentStateChanged
            };
            if (formal || card.RequestSign)
                events.AddRange(new[] { DocumentEventType.AvailableForSigning, DocumentEventType.SignRequest });
            Emit(st, receiver.Id, d.Id, null, events.ToArray());

            if (Invoiced(d.DocumentTypeCode))
            {
                // The operator confirms the date of an invoice to both sides: to the sender under the document's type, to the receiver as incoming.
                foreach (var (to, code) in new[] { (sender.Id, d.DocumentTypeCode), (receiver.Id, "IN_" + d.DocumentTypeCode) })
                {
                    var confirmation = new XElement("Подтверждение", new XAttribute("ИдДок", d.Id), new XAttribute("ИмяФайла", d.Filename ?? string.Empty), new XAttribute("ДатаВремя", now.ToString("s")));
                    AddTicket(st, d.Id, 0, to, TransportDocumentType.RECEIPT, Enum.TryParse(code, true, out ExtendedDocumentType type) ? type : ExtendedDocumentType.INVOICE,
                        new FileContent { Content = System.Text.Encoding.UTF8.GetBytes(confirmation.ToString()), Filename = $"Подтверждение_{d.Id}_{to}.xml", MimeType = "text/xml" }, null, false);
                }
            }
            if (formal)
            {
                // The receiver owes a signed receipt notice for a formalized document.
                var notice = new XElement("Извещение",
                    new XAttribute("ИдДок", d.Id), new XAttribute("ИмяФайла", d.Filename ?? string.Empty),
                    new XAttribute("Отправитель", sender.Code ?? string.Empty), new XAttribute("Получатель", receiver.Code ?? string.Empty),
                    new XAttribute("ДатаВремя", now.ToString("s")));
                var type = d.Type == TransportDocumentType.Invoice ? TransportDocumentType.XMLSCHF
                    : d.Type == TransportDocumentType.CommonDocument || d.Type == TransportDocumentType.ConsignmentNote ? TransportDocumentType.XML : TransportDocumentType.XMLUPD;
                var ticket = AddTicket(st, d.Id, sender.Id, receiver.Id, type, ExtendedDocumentType.IncomingMessage,
                    new FileContent { Content = System.Text.Encoding.UTF8.GetBytes(notice.ToString()), Filename = $"Извещение_{d.Id}.xml", MimeType = "text/xml" }, null, true);
                Emit(st, receiver.Id, d.Id, ticket, DocumentEventType.NewTicket);
            }
            return r;
        }

        /// <summary>Sends the delayed dispatches whose window has opened.</summary>
        private void SendDispatches(StoreState st)
        {
            var now = DateTime.Now;
            foreach (var record in st.Dispatches.Where(x => !x.Done && x.Dispatch.From <= now))
            {
                record.Done = true;
                var sender = Dir.ById(record.SenderId);
                if (record.Dispatch.To < now || sender == null)
                    continue;
                foreach (var receiver in record.Dispatch.Receivers.Select(q => Dir.Find(q.Inn, null, q.Kpp)).Where(c => c != null))
                    AddDocument(st, sender, record.SenderLogin, receiver, new DocumentCard
                    {
                        Content = new FileContent { Content = record.Dispatch.Content, Filename = record.Dispatch.FileName, MimeType = record.Dispatch.MimeType },
                        TypeCode = record.Dispatch.TypeCode,
                        Number = record.Dispatch.Number,
                        Date = now,
                        RequestSign = record.Dispatch.IsNeedSign
                    });
            }
        }
    }
}
