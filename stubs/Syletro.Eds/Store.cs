// Stand-in for the maker's EDI client library and its server, written from this project's callers; not the real library.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Xml.Linq;
using Syletro.Eds.Core;

namespace Syletro.Eds.Api
{
    /// <summary>
    /// Companies, users and document attributes of the local server, from the hand-written
    /// <c>users.xml</c> in the store root (read again whenever the file changes).
    /// </summary>
    internal sealed class EdsDirectory
    {
        internal sealed class Usr
        {
            public long Id, CompanyId;
            public string Login, Password, ApiKey, Title, Certificate;
            public Person Person;
        }

        internal sealed class Attr
        {
            public long Id;
            public string Name, TypeCode, CompanyCode;
            public bool Required;
            public List<string> Values;
        }

        private static readonly object CacheSync = new object();
        private static readonly Dictionary<string, Tuple<DateTime, long, EdsDirectory>> Cache = new Dictionary<string, Tuple<DateTime, long, EdsDirectory>>();

        public readonly List<Company> Companies = new List<Company>();
        public readonly Dictionary<string, long> Tokens = new Dictionary<string, long>();
        public readonly List<Usr> Users = new List<Usr>();
        public readonly List<Attr> Attributes = new List<Attr>();

        /// <summary>Store root: env SYLETRO_EDS_STORE, else appSettings SyletroEdsStore, else EdsStore beside the program.</summary>
        public static string Root
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("SYLETRO_EDS_STORE");
                if (string.IsNullOrWhiteSpace(path))
                    path = ConfigurationManager.AppSettings["SyletroEdsStore"];
                if (string.IsNullOrWhiteSpace(path))
                    path = "EdsStore";
                return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path));
            }
        }

        public static EdsDirectory Load()
        {
            var path = Path.Combine(Root, "users.xml");
            if (!File.Exists(path))
                throw new ClientException("ER-15000", 503, $"Сервер недоступен: нет файла {path}.");
            lock (CacheSync)
            {
                var file = new FileInfo(path);
                if (Cache.TryGetValue(path, out var cached) && cached.Item1 == file.LastWriteTimeUtc && cached.Item2 == file.Length)
                    return cached.Item3;
                var directory = new EdsDirectory();
                directory.Parse(XDocument.Load(path).Root);
                Cache[path] = Tuple.Create(file.LastWriteTimeUtc, file.Length, directory);
                return directory;
            }
        }

        private static string A(XElement e, string name) => (string)e.Attribute(name);

        private static long? L(XElement e, string name) => long.TryParse(A(e, name), out var v) ? v : (long?)null;

        private void Parse(XElement root)
        {
            long n = 0;
            foreach (var c in root.Elements("Company"))
            {
                var company = new Company
                {
                    Id = L(c, "id") ?? ++n,
                    Inn = A(c, "inn"),
                    Kpp = A(c, "kpp"),
                    Code = A(c, "code"),
                    Name = A(c, "name"),
                    RegistryNumber = A(c, "ogrn"),
                    RegistrationRequisites = A(c, "requisites"),
                    CompanyType = A(c, "type") == null ? CompanyType.Organization : (CompanyType)Enum.Parse(typeof(CompanyType), A(c, "type"), true)
                };
                n = Math.Max(n, company.Id);
                Companies.Add(company);
                var u = 0;
                foreach (var e in c.Elements("User"))
                    Users.Add(new Usr
                    {
                        Id = L(e, "id") ?? company.Id * 1000 + ++u,
                        CompanyId = company.Id,
                        Login = A(e, "login"),
                        Password = A(e, "password"),
                        ApiKey = A(e, "apiKey"),
                        Title = A(e, "title"),
                        Certificate = A(e, "certificate"),
                        Person = new Person(A(e, "lastName"), A(e, "firstName"), A(e, "middleName"))
                    });
                foreach (var s in c.Elements("Subscription"))
                    Tokens[A(s, "token")] = company.Id;
            }
            foreach (var a in root.Elements("Attribute"))
                Attributes.Add(new Attr
                {
                    Id = L(a, "id") ?? 0,
                    Name = A(a, "name"),
                    TypeCode = A(a, "typeCode"),
                    CompanyCode = A(a, "company"),
                    Required = A(a, "required") == "true",
                    Values = a.Elements("Value").Select(v => v.Value).ToList()
                });
        }

        public Company ById(long id) => Companies.FirstOrDefault(c => c.Id == id);

        public Company ByCode(string code) => Companies.FirstOrDefault(c => string.Equals(c.Code, code, StringComparison.OrdinalIgnoreCase));

        public Company Find(string inn, string ogrn, string kpp) => Companies.FirstOrDefault(c => c.Inn == inn
            && (string.IsNullOrEmpty(kpp) || c.Kpp == kpp)
            && (string.IsNullOrEmpty(ogrn) || c.RegistryNumber == ogrn));
    }

    [Serializable]
    internal sealed class DocRecord
    {
        public Document Doc;
        public Actions SenderActions, ReceiverActions;
        public List<KeyValueObject> Attributes, Properties;
        public List<DocumentRouteStage> SenderRoute = new List<DocumentRouteStage>(), ReceiverRoute = new List<DocumentRouteStage>();
        public List<DocumentHistory> History = new List<DocumentHistory>();
        public List<SignRecord> Signs = new List<SignRecord>();
        public List<CommentRecord> Comments = new List<CommentRecord>();
        public List<FileContent> Attachments = new List<FileContent>();
    }

    [Serializable]
    internal sealed class SignRecord
    {
        public long CompanyId;
        public string Login;
        public DocumentSign Sign;
    }

    [Serializable]
    internal sealed class CommentRecord
    {
        public long CompanyId;
        public string Login, Text;
        public DocumentCommentVisibility Visibility;
        public DateTime Date;
    }

    [Serializable]
    internal sealed class TicketRecord
    {
        public TicketDetails Ticket;
        public long From, To;
    }

    [Serializable]
    internal sealed class EventRecord
    {
        public DocumentEvent Event;
        public long CompanyId;
        public List<string> RemovedBy = new List<string>();
    }

    [Serializable]
    internal sealed class DispatchRecord
    {
        public long Id, SenderId;
        public string SenderLogin;
        public DelayedDispatch Dispatch;
        public bool Done;
    }

    /// <summary>Everything the local server keeps for one base URL (host), saved as <c>state.bin</c>.</summary>
    [Serializable]
    internal sealed class StoreState
    {
        public long LastId, LastEventId;
        public List<DocRecord> Docs = new List<DocRecord>();
        public List<TicketRecord> Tickets = new List<TicketRecord>();
        public List<EventRecord> Events = new List<EventRecord>();
        public List<DispatchRecord> Dispatches = new List<DispatchRecord>();
    }

    /// <summary>
    /// The folder of one host: <c>state.bin</c> and document contents in <c>files/</c>. Every
    /// operation runs under a process-wide lock and a lock file (<c>.lock</c>, created exclusively)
    /// so that several processes can share the store; the state is written to a temporary file and
    /// then moved over the old one.
    /// </summary>
    internal sealed class EdsStorage
    {
        private static readonly object Sync = new object();
        private readonly string _dir;

        public EdsStorage(string baseUrl)
        {
            var host = Uri.TryCreate(baseUrl ?? string.Empty, UriKind.Absolute, out var uri) && uri.Host.Length > 0 ? uri.Host : "default";
            _dir = Path.Combine(EdsDirectory.Root, host);
            Directory.CreateDirectory(Path.Combine(_dir, "files"));
        }

        public string ContentPath(long documentId) => Path.Combine(_dir, "files", documentId + ".bin");

        /// <summary>Runs an action on the loaded state; saves it when <paramref name="write"/> or new ids or events appeared.</summary>
        public T Run<T>(bool write, Func<StoreState, T> action)
        {
            lock (Sync)
            {
                using (FileLock())
                {
                    var path = Path.Combine(_dir, "state.bin");
                    var formatter = new BinaryFormatter();
                    StoreState state;
                    if (File.Exists(path))
                        using (var stream = File.OpenRead(path))
                            state = (StoreState)formatter.Deserialize(stream);
                    else
                        state = new StoreState();
                    var lastEvent = state.LastEventId;
                    var lastId = state.LastId;
                    var result = action(state);
                    if (write || state.LastEventId != lastEvent || state.LastId != lastId)
                    {
                        var temp = path + ".tmp";
                        using (var stream = File.Create(temp))
                            formatter.Serialize(stream, state);
                        if (File.Exists(path))
                            File.Replace(temp, path, null);
                        else
                            File.Move(temp, path);
                    }
                    return result;
                }
            }
        }

        private IDisposable FileLock()
        {
            var path = Path.Combine(_dir, ".lock");
            var start = DateTime.UtcNow;
            while (true)
            {
                try
                {
                    return new FileStream(path, FileMode.CreateNew, FileAccess.Write, FileShare.None, 1, FileOptions.DeleteOnClose);
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    try
                    {
                        // A lock left by a process that died is dropped after 30 seconds.
                        if (File.Exists(path) && DateTime.UtcNow - File.GetLastWriteTimeUtc(path) > TimeSpan.FromSeconds(30))
                            File.Delete(path);
                    }
                    catch (IOException)
                    {
                    }
                    if (DateTime.UtcNow - start > TimeSpan.FromSeconds(60))
                        throw new ClientException("ER-15000", 503, "Хранилище занято: " + path);
                    Thread.Sleep(20);
                }
            }
        }
    }
}
