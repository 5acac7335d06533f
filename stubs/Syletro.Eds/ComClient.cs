// Stand-in for the maker's EDI client library and its server, written from this project's callers; not the real library.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml.Linq;
using Syletro.Eds.Core;

namespace Syletro.Eds.Api
{
    public interface IComClient
    {
        DocumentRouteStage[] DocumentRoute(long documentId);
        TicketDetails TicketGet(long ticketId, bool withContent = false, bool withSignatures = false);
    }

    /// <summary>
    /// Client of the EDI server. The server is local: a store folder (see <see cref="EdsDirectory.Root"/>)
    /// with <c>users.xml</c> and one subfolder per host of the base URL; nothing goes over the network.
    /// </summary>
    public partial class ComClient : IComClient
    {
        private string _baseUrl;
        private EdsStorage _storage;
        private EdsDirectory.Usr _user;

        public IWebProxy Proxy { get; set; }

        /// <summary>Token of the session; empty until a login succeeds.</summary>
        public string AuthToken { get; private set; }

        public void SetBaseUrl(string url)
        {
            _baseUrl = url;
            _storage = null;
        }

        /// <summary>Login by login and password; the EDI code chooses the company when the login is in several.</summary>
        public void Login(string login, string password, string ediCode = null)
        {
            var directory = Open();
            var users = directory.Users.Where(u => Same(u.Login, login) && u.Password == password
                && (string.IsNullOrEmpty(ediCode) || Same(directory.ById(u.CompanyId)?.Code, ediCode))).ToList();
            if (users.Count != 1)
                throw new ClientException("ER-15001", 401, users.Count == 0
                    ? "Неверный логин или пароль."
                    : "Пользователь зарегистрирован в нескольких организациях, укажите ИдЭДО.");
            Start(users[0]);
        }

        public void LoginByApiKey(string apiKey)
        {
            var user = Open().Users.FirstOrDefault(u => !string.IsNullOrEmpty(apiKey) && u.ApiKey == apiKey);
            Start(user ?? throw new ClientException("ER-15001", 401, "Неверный ключ API."));
        }

        public UserIdentity GetSelfUser() => new UserIdentity { Id = Session.Id };

        public long UserIdByLogin(string login, UserDirectory directory = UserDirectory.Local)
        {
            var me = Session.CompanyId;
            var user = Dir.Users.Where(u => Same(u.Login, login)).OrderBy(u => u.CompanyId == me ? 0 : 1).FirstOrDefault();
            return user?.Id ?? throw new ClientException("ER-15001", 404, $"Пользователь {login} не найден.");
        }

        public User UserInfo(long userId)
        {
            var _ = Session;
            var dir = Dir;
            var u = dir.Users.FirstOrDefault(x => x.Id == userId) ?? throw new ClientException("ER-15001", 404, $"Пользователь {userId} не найден.");
            return new User
            {
                Id = u.Id,
                Login = u.Login,
                Title = u.Title,
                Company = dir.ById(u.CompanyId)?.Name,
                Person = new Person(u.Person.LastName, u.Person.FirstName, u.Person.MiddleName)
            };
        }

        /// <summary>The certificate registered for the user (a file named in users.xml), or null.</summary>
        public Certificate UserCertificate()
        {
            var file = Dir.Users.FirstOrDefault(u => u.Id == Session.Id)?.Certificate;
            if (string.IsNullOrEmpty(file))
                return null;
            var cert = new X509Certificate2(Path.Combine(EdsDirectory.Root, file));
            return new Certificate { Subject = cert.Subject, Thumbprint = cert.Thumbprint, NotBefore = cert.NotBefore, NotAfter = cert.NotAfter };
        }

        public Company Company(string ediCode)
        {
            var _ = Session;
            return Dir.ByCode(ediCode)?.Copy() ?? throw new ClientException("ER-15001", 404, $"Компания с ИдЭДО {ediCode} не найдена.");
        }

        public Company Company(long companyId)
        {
            var _ = Session;
            return Dir.ById(companyId)?.Copy() ?? throw new ClientException("ER-15001", 404, $"Компания {companyId} не найдена.");
        }

        /// <summary>The company (box) of the logged-in user.</summary>
        public Company GetMyCompany() => MyCompany.Copy();

        /// <summary>Null when no company has this INN (and KPP/OGRN, when given).</summary>
        public Company FindCompany(string inn, string ogrn, string kpp)
        {
            var _ = Session;
            return Dir.Find(inn, ogrn, kpp)?.Copy();
        }

        public ClassifierTemplate[] ClassifierTemplate(string typeCode, string ediCode)
        {
            var _ = Session;
            return Dir.Attributes
                .Where(a => (string.IsNullOrEmpty(a.TypeCode) || Same(a.TypeCode, typeCode)) && (string.IsNullOrEmpty(a.CompanyCode) || Same(a.CompanyCode, ediCode)))
                .Select(a => new ClassifierTemplate { Id = a.Id, Name = a.Name, IsRequired = a.Required, IsSelectOnly = a.Values.Count > 0 })
                .ToArray();
        }

        public Classifier[] Classifiers()
        {
            var _ = Session;
            return Dir.Attributes.Where(a => a.Values.Count > 0).Select(a => new Classifier { Id = a.Id }).ToArray();
        }

        public ClassifierValue[] ClassifierValues(long classifierId, bool all = false)
        {
            var _ = Session;
            return Dir.Attributes.Where(a => a.Id == classifierId).SelectMany(a => a.Values).Select(v => new ClassifierValue { Value = v }).ToArray();
        }

        /// <summary>Uploads a document to the receiver's box; it is delivered at once.</summary>
        public Document DocumentAdd(string receiverEdiCode, DocumentCard card)
        {
            var sender = MyCompany;
            var receiver = Dir.ByCode(receiverEdiCode) ?? throw new ClientException("ER-15001", 404, $"Получатель с ИдЭДО {receiverEdiCode} не найден.");
            return Write(st => View(AddDocument(st, sender, Session.Login, receiver, card), false));
        }

        public Document Document(long documentId) => Read(st => View(Find(st, documentId), true));

        public FileContent DocumentContent(long documentId) => Read(st => View(Find(st, documentId), true).Content);

        public List<Document> DocumentList(ApiDocumentFilter filter) =>
            Read(st => st.Docs.Where(r => InBox(r) && Matches(st, r, filter ?? new ApiDocumentFilter())).Select(r => View(r, false)).ToList());

        /// <summary>Documents between the two companies with this number, dated within the range (whole days).</summary>
        public List<Document> SearchDocumentsByParams(Search.DocumentSearchArguments args) => Read(st => st.Docs
            .Where(r => InBox(r)
                && (r.Doc.SenderId == args.FirstCompanyId && r.Doc.ReceiverId == args.SecondCompanyId || r.Doc.SenderId == args.SecondCompanyId && r.Doc.ReceiverId == args.FirstCompanyId)
                && (args.Number == null || r.Doc.Number == args.Number)
                && (args.Date == null || r.Doc.Date.Date >= args.Date.From.Date && r.Doc.Date.Date <= args.Date.To.Date))
            .Select(r => View(r, false)).ToList());

        public List<DocumentEvent> DocumentEvents(long documentId) => Read(st =>
        {
            Find(st, documentId);
            return st.Events.Where(e => e.CompanyId == Me && e.Event.DocumentId == documentId).Select(e => e.Event).ToList();
        });

        public DocumentHistory[] DocumentHistory(long documentId) => Read(st => Find(st, documentId).History.ToArray());

        /// <summary>Transfer protocol of the document (statuses and signatures), as XML.</summary>
        public FileContent GetProtocol(long documentId) => Read(st =>
        {
            var r = Find(st, documentId);
            var x = new XElement("Протокол", new XAttribute("ИдДок", r.Doc.Id), new XAttribute("ИмяФайла", r.Doc.Filename ?? string.Empty),
                new XAttribute("Отправитель", r.Doc.SenderName ?? string.Empty), new XAttribute("Получатель", r.Doc.ReceiverName ?? string.Empty),
                r.History.Select(h => new XElement("Статус", new XAttribute("Дата", h.Date.ToString("s")), h.StatusName)),
                r.Signs.Select(x2 => new XElement("Подпись", new XAttribute("Компания", Dir.ById(x2.CompanyId)?.Name ?? string.Empty), new XAttribute("Логин", x2.Login ?? string.Empty))));
            return new FileContent { Filename = Path.GetFileNameWithoutExtension(r.Doc.Filename) + "_protocol.xml", MimeType = "text/xml", Content = Encoding.UTF8.GetBytes(x.ToString()) };
        });

        /// <summary>Printable form of the document: its card as an HTML page.</summary>
        public FileContent GetPrintForm(long documentId) => Read(st =>
        {
            var d = Find(st, documentId).Doc;
            var rows = new[] { ("Документ", d.TypeName), ("Номер", d.Number), ("Дата", d.Date.ToString("dd.MM.yyyy")), ("Отправитель", d.SenderName),
                ("Получатель", d.ReceiverName), ("Сумма", d.TotalSum?.ToString()), ("Статус", d.StatusName), ("Файл", d.Filename) };
            var html = new XElement("html", new XElement("body", new XElement("table", rows.Select(x => new XElement("tr", new XElement("td", x.Item1), new XElement("td", x.Item2 ?? string.Empty))))));
            return new FileContent { Filename = Path.GetFileNameWithoutExtension(d.Filename) + ".html", MimeType = "text/html", Content = Encoding.UTF8.GetBytes(html.ToString()) };
        });

        public DocumentRouteStage[] DocumentRoute(long documentId) => Read(st => Route(Find(st, documentId)).ToArray());

        public DocumentSign[] GetSignatures(long documentId, bool withImages, bool withMchd) => Read(st => Find(st, documentId).Signs.Select(s => s.Sign).ToArray());

        public void DocumentAddRelation(DocumentRelation relation) => Write(st =>
        {
            var r = Find(st, relation.Id);
            Find(st, relation.ParentId);
            if (!r.Doc.Relations.Any(x => x.ParentId == relation.ParentId))
                r.Doc.Relations.Add(new DocumentRelation { Id = relation.Id, ParentId = relation.ParentId, Relation = relation.Relation, Description = relation.Description });
            return 0;
        });

        public void AddDocumentComment(long documentId, string comment, DocumentCommentVisibility visibility) => Write(st =>
        {
            Find(st, documentId).Comments.Add(new CommentRecord { CompanyId = Me, Login = Session.Login, Text = comment, Visibility = visibility, Date = DateTime.Now });
            return 0;
        });

        public void DocumentAddAttachment(long documentId, FileContent attachment) => Write(st =>
        {
            var r = Find(st, documentId);
            r.Attachments.Add(attachment);
            EmitBoth(st, r, null, DocumentEventType.AddAttachment);
            return 0;
        });

        public Attachment[] DocumentAttachments(long documentId) =>
            Read(st => Find(st, documentId).Attachments.Select((a, i) => new Attachment { Id = i + 1, Content = a }).ToArray());

        /// <summary>Plain acceptance by the receiver.</summary>
        public void DocumentAccept(long documentId) => Write(st =>
        {
            Complete(st, Pending(st, documentId, Actions.Accept | Actions.Отправить_подписание_ЗД, "Accept"), DocumentStatus.Accepted, DocumentEventType.Accepted);
            return 0;
        });

        /// <summary>Acceptance with a signed answer (buyer title), sent to the sender as a ticket.</summary>
        public void DocumentAccept(long documentId, SignedContent ticket) => DocumentAcceptWithTicket(documentId, ticket);

        public void DocumentAcceptWithTicket(long documentId, SignedContent ticket) => Write(st =>
        {
            var r = Pending(st, documentId, AcceptActions, "AcceptWithTicket");
            var t = SendTicket(st, documentId, Counterpart(r), Require(ticket), TransportDocumentType.TicketAccept, ExtendedDocumentType.Ticket,
                DocumentEventType.TransportTicketReceived, DocumentEventType.BuyerTitlePosted);
            Complete(st, r, DocumentStatus.Accepted, DocumentEventType.Accepted);
            return t;
        });

        /// <summary>Signature of a document: the receiver's completes it; the sender's is only added.</summary>
        public void SignDocument(long documentId, SignedContent signature) => Write(st =>
        {
            var r = Find(st, documentId);
            var sign = new DocumentSign { Image = Require(signature).Signature }.CopyFrom(signature);
            if (r.Signs.Any(s => s.CompanyId == Me))
                throw new ClientException("ER-20121", 409, $"Документ с id {documentId} уже подписан.");
            if (r.Doc.ReceiverId == Me)
                Pending(st, documentId, AcceptActions, "Sign");
            r.Signs.Add(new SignRecord { CompanyId = Me, Login = Session.Login, Sign = sign });
            if (r.Doc.ReceiverId != Me)
                Emit(st, Me, documentId, null, DocumentEventType.Signed);
            else
            {
                Complete(st, r, DocumentStatus.Signed, DocumentEventType.Signed, DocumentEventType.DocumentSigned);
                Emit(st, r.Doc.SenderId, documentId, null, DocumentEventType.SUBSCRIPTION_NEW_DOCUMENT);
            }
            return 0;
        });

        public void DocumentReject(long documentId, string comment) => Write(st =>
        {
            var r = Pending(st, documentId, RejectActions, "Reject");
            r.Doc.RejectReason = comment;
            Complete(st, r, DocumentStatus.Rejected, DocumentEventType.Rejected);
            return 0;
        });

        /// <summary>Rejection with a signed clarification request sent to the sender as a ticket.</summary>
        public void DocumentRequestClarification(long documentId, SignedContent ticket) => Write(st =>
        {
            var r = Pending(st, documentId, RejectActions, "RequestClarification");
            r.Doc.RejectReason = ReadText(Require(ticket).Content, "ТекстУведУточ");
            SendTicket(st, documentId, Counterpart(r), ticket, TransportDocumentType.TicketDecline, ExtendedDocumentType.Ticket, DocumentEventType.TransportTicketReceived);
            Complete(st, r, DocumentStatus.ClarificationRequested, DocumentEventType.ReceivedRequestReview);
            return 0;
        });

        /// <summary>Puts a login on a stage of this box's route; a pending document goes on agreement.</summary>
        public void ChangeRoute(long documentId, int stepNumber, string login, UserDirectory directory) => Write(st =>
        {
            var r = Find(st, documentId);
            if (stepNumber < 1)
                throw new ClientException("ER-20010", 400, $"Неверный номер этапа {stepNumber}.");
            var route = Route(r);
            while (route.Count < stepNumber)
                route.Add(new DocumentRouteStage { Number = route.Count + 1 });
            route[stepNumber - 1].UserLogin = login;
            route[stepNumber - 1].ProcessedByLogin = null;
            if (r.Doc.ReceiverId == Me && !r.Doc.IsDocflowCompleted)
            {
                r.ReceiverActions |= Actions.Отправить_подписание_ЗД | Actions.Не_согласовать;
                SetStatus(r, DocumentStatus.OnAgreement);
            }
            Emit(st, Me, documentId, null, DocumentEventType.DocumentRouteChanged);
            return 0;
        });

        public TicketDetails[] TicketsGet(long documentId, bool withContent, bool withSignatures) => Read(st =>
        {
            Find(st, documentId);
            return st.Tickets.Where(t => t.Ticket.DocumentId == documentId && Visible(t)).Select(View).ToArray();
        });

        public TicketDetails TicketGet(long ticketId, bool withContent = false, bool withSignatures = false) =>
            Read(st => View(st.Tickets.FirstOrDefault(t => t.Ticket.Id == ticketId && Visible(t))
                ?? throw new ClientException("ER-10330", 404, $"Квитанция с id {ticketId} не найдена.")));

        /// <summary>Tickets of this box that wait for its reply.</summary>
        public List<Ticket> TicketsToReply() => Read(st => st.Tickets.Where(t => t.To == Me && t.Ticket.NeedReply).Select(t => (Ticket)View(t)).ToList());

        /// <summary>Ids of the tickets of the documents with this file name (with or without extension).</summary>
        public long[] GetTicketIdList(string fileName) => Read(st =>
        {
            var ids = new HashSet<long>(st.Docs.Where(r => InBox(r) && (Same(r.Doc.Filename, fileName) || Same(Path.GetFileNameWithoutExtension(r.Doc.Filename), fileName))).Select(r => r.Doc.Id));
            return st.Tickets.Where(t => t.Ticket.DocumentId.HasValue && ids.Contains(t.Ticket.DocumentId.Value) && Visible(t)).Select(t => t.Ticket.Id).ToArray();
        });

        /// <summary>
        /// Sends a signed ticket for a document, or in reply to a ticket (<paramref name="parentId"/> is
        /// a document or a ticket id); it answers this box's tickets that wait for a reply.
        /// </summary>
        public void TicketAdd(long parentId, SignedContent ticket, TicketPurpose purpose) => Write(st =>
        {
            Require(ticket);
            var parent = st.Tickets.FirstOrDefault(t => t.Ticket.Id == parentId && Visible(t));
            var documentId = parent == null ? Find(st, parentId).Doc.Id : parent.Ticket.DocumentId;
            var to = parent != null ? (parent.From == Me ? parent.To : parent.From) : Counterpart(Find(st, parentId));
            foreach (var t in st.Tickets.Where(t => t.To == Me && t.Ticket.NeedReply && (t == parent || parent == null && t.Ticket.DocumentId == documentId)))
                t.Ticket.NeedReply = false;
            // A delivery receipt answers a receipt (the notice) or the document itself.
            var delivery = purpose == TicketPurpose.Delivery;
            return SendTicket(st, documentId, to, ticket,
                !delivery ? TransportDocumentType.TicketGeneral : parent != null ? TransportDocumentType.RECEIPT : TransportDocumentType.DELIVERY_NOTIFICATION,
                !delivery ? ExtendedDocumentType.Ticket : parent != null ? ExtendedDocumentType.DOCUMENT_RECEIPT_RECEIPT : ExtendedDocumentType.ATTACHED_DOCUMENT_RECEIPT,
                delivery ? DocumentEventType.TransportTicketReceived : DocumentEventType.TechnologicalTicketReceived, DocumentEventType.RECEIPT_DELIVERED);
        });

        /// <summary>Unacknowledged events of the subscription (a token of this company in users.xml).</summary>
        public SubscriptionEventsWithTotals GetSubscriptionEventsWithTotalsByCount(string subscriptionToken, int count) => Read(st =>
        {
            CheckToken(subscriptionToken);
            var pending = st.Events.Where(e => e.CompanyId == Me && !e.RemovedBy.Contains(subscriptionToken)).ToList();
            return new SubscriptionEventsWithTotals { Totals = pending.Count, Events = pending.Take(count).Select(e => e.Event).ToArray() };
        });

        public void RemoveSubscriptionEvents(string subscriptionToken, long[] eventIds) => Write(st =>
        {
            CheckToken(subscriptionToken);
            var ids = new HashSet<long>(eventIds ?? new long[0]);
            foreach (var e in st.Events.Where(e => e.CompanyId == Me && ids.Contains(e.Event.Id) && !e.RemovedBy.Contains(subscriptionToken)))
                e.RemovedBy.Add(subscriptionToken);
            return 0;
        });

        /// <summary>Stores a dispatch; each receiver gets the document once <c>From</c> has come (until <c>To</c>).</summary>
        public long AddDelayedDispatch(DelayedDispatch dispatch)
        {
            if (dispatch?.Content == null || dispatch.Receivers == null || dispatch.Receivers.Count == 0)
                throw new ClientException("ER-20010", 400, "Отложенная отправка без содержимого или получателей.");
            return Write(st =>
            {
                var record = new DispatchRecord { Id = ++st.LastId, SenderId = Me, SenderLogin = Session.Login, Dispatch = dispatch };
                st.Dispatches.Add(record);
                return record.Id;
            });
        }
    }
}
