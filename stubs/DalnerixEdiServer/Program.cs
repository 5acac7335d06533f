// Stand-in for the Dalnerix EDI SOAP service (EDIWebService, namespace http://www.dalnerix.com/), written from the
// project's callers (026_RalleRex: the EDIWebService proxy and the router); not the real service.
// Usage: DalnerixEdiServer.exe <port> <data folder>. Users: <data>/<login>/user.xml = <user><password/><iln/></user>,
// their relations: <data>/<login>/relations.xml = <relation-response><relation>...</relation></relation-response>.
// Documents sent through Send are kept in <data>/documents/<tracking-id>.xml and listed to the receiver (by ILN).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace DalnerixEdiServer
{
    public static class Program
    {
        private const string Ns = "http://www.dalnerix.com/";
        private const string Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string DateFormat = "yyyy-MM-ddTHH:mm:ss";
        private static readonly object Lock = new object();

        private static int Main(string[] args)
        {
            if (args.Length < 2 || !int.TryParse(args[0], out var port))
            {
                Console.Error.WriteLine("Usage: DalnerixEdiServer.exe <port> <data folder>");
                return 2;
            }
            Start(port, args[1]);
            Console.WriteLine("Dalnerix EDI stand-in on http://127.0.0.1:" + port + "/, data " + Path.GetFullPath(args[1]));
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        /// <summary>Starts listening on 127.0.0.1:port; Close() the returned listener to stop.</summary>
        public static HttpListener Start(int port, string data)
        {
            data = Path.GetFullPath(data);
            Directory.CreateDirectory(Path.Combine(data, "documents"));
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; }
                    try
                    {
                        lock (Lock) Handle(context, data);
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine(e);
                        Write(context, 500, new XElement(XName.Get("Fault", Soap), new XElement("faultcode", "soap:Server"), new XElement("faultstring", e.Message)));
                    }
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        private static void Handle(HttpListenerContext context, string data)
        {
            XDocument request;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                request = XDocument.Load(reader);
            var op = request.Root.Elements().First(x => x.Name.LocalName == "Body").Elements().First();
            var a = op.Elements().ToDictionary(x => x.Name.LocalName, x => x.Value);
            string Arg(string name) => a.TryGetValue(name, out var v) ? v : null;
            Console.WriteLine(op.Name.LocalName + " " + Arg("Name"));

            var res = Call(op.Name.LocalName, Arg, data);
            Write(context, 200, new XElement(XName.Get(op.Name.LocalName + "Response", Ns),
                new XElement(XName.Get(op.Name.LocalName + "Result", Ns),
                    new XElement(XName.Get("Res", Ns), res.Item1), new XElement(XName.Get("Cnt", Ns), res.Item2))));
        }

        private static Tuple<string, string> Call(string op, Func<string, string> arg, string data)
        {
            var userFile = Path.Combine(data, arg("Name") ?? "", "user.xml");
            var user = string.IsNullOrEmpty(arg("Name")) || !File.Exists(userFile) ? null : XElement.Load(userFile);
            if (user == null || (string)user.Element("password") != (arg("Password") ?? ""))
                return Result("00000001", "Неверное имя пользователя или пароль");
            var iln = (string)user.Element("iln");
            var relationsFile = Path.Combine(data, arg("Name"), "relations.xml");
            var relations = File.Exists(relationsFile) ? XElement.Load(relationsFile) : new XElement("relation-response");
            var docs = Path.Combine(data, "documents");
            var all = Directory.GetFiles(docs, "*.xml").Select(XElement.Load)
                .OrderBy(x => long.Parse((string)x.Element("tracking-id"))).ToList();

            bool Is(XElement d, string element, string value) => string.IsNullOrEmpty(value) || (string)d.Element(element) == value;
            bool Matches(XElement d) => Is(d, "document-type", arg("DocumentType")) && Is(d, "document-version", arg("DocumentVersion"))
                && Is(d, "document-standard", arg("DocumentStandard")) && Is(d, "document-test", arg("DocumentTest"))
                && InRange((string)d.Element("submission-date"), arg("DateFrom"), arg("DateTo"));
            XElement Doc(string trackingId) => all.FirstOrDefault(x => (string)x.Element("tracking-id") == trackingId && (string)x.Element("receiver-iln") == iln);

            switch (op)
            {
                case "Relationships":
                    return Result("00000000", relations.ToString(SaveOptions.DisableFormatting));
                case "Send":
                {
                    var relation = relations.Elements("relation").FirstOrDefault(x => (string)x.Element("direction") == "OUT"
                        && (string)x.Element("partner-iln") == arg("PartnerIln") && (string)x.Element("document-type") == arg("DocumentType"));
                    if (relation == null)
                        return Result("00000002", "Взаимосвязь не найдена");
                    XElement content = null;
                    try { content = XElement.Parse(arg("DocumentContent") ?? ""); }
                    catch (XmlException) { }
                    var now = DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture);
                    var trackingId = (all.Select(x => long.Parse((string)x.Element("tracking-id"))).DefaultIfEmpty(0).Max() + 1).ToString();
                    var handle = Guid.NewGuid().ToString("N");
                    var doc = new XElement("document",
                        new XElement("tracking-id", trackingId), new XElement("submission-handle", handle),
                        new XElement("sender", arg("Name")), new XElement("sender-iln", iln), new XElement("receiver-iln", arg("PartnerIln")),
                        new XElement("document-type", arg("DocumentType")), new XElement("document-version", arg("DocumentVersion") ?? (string)relation.Element("document-version")),
                        new XElement("document-standard", arg("DocumentStandard")), new XElement("document-test", arg("DocumentTest")),
                        new XElement("document-control-number", arg("ControlNumber")),
                        new XElement("document-number", (string)content?.Descendants().FirstOrDefault(x => x.Name.LocalName == "NUMBER")),
                        new XElement("document-date", (string)content?.Descendants().FirstOrDefault(x => x.Name.LocalName == "DATE")),
                        new XElement("submission-date", now), new XElement("document-status", "N"),
                        new XElement("document-status-date", now), new XElement("document-status-description", Describe("N")),
                        new XElement("content", arg("DocumentContent")));
                    doc.Save(Path.Combine(docs, trackingId + ".xml"));
                    return Result("00000000", handle);
                }
                case "ListPB":
                case "ListPBEx":
                {
                    var list = all.Where(x => (string)x.Element("sender") == arg("Name") && Is(x, "receiver-iln", arg("PartnerIln")) && Matches(x));
                    return Result("00000000", Page(list, arg, x => new XElement("document-info",
                        new XElement("partner-iln", (string)x.Element("receiver-iln")),
                        x.Elements().Where(e => e.Name.LocalName.StartsWith("document-") || e.Name == "tracking-id" || e.Name == "submission-handle" || e.Name == "submission-date"))));
                }
                case "ListMB":
                case "ListMBEx":
                {
                    var list = all.Where(x => (string)x.Element("receiver-iln") == iln && Is(x, "sender-iln", arg("PartnerIln"))
                        && Is(x, "document-status", arg("DocumentStatus")) && Matches(x));
                    return Result("00000000", Page(list, arg, x => new XElement("document-info",
                        new XElement("partner-iln", (string)x.Element("sender-iln")),
                        x.Elements().Where(e => e.Name.LocalName.StartsWith("document-") || e.Name == "tracking-id"),
                        new XElement("receive-date", (string)x.Element("submission-date")))));
                }
                case "Receive":
                {
                    var doc = Doc(arg("TrackingId"));
                    if (doc == null)
                        return Result("00000009", "Документ не найден");
                    if (new[] { "true", "1", "y", "t" }.Contains((arg("ChangeDocumentStatus") ?? "").ToLowerInvariant()))
                        SetStatus(doc, "R", docs);
                    return Result("00000000", (string)doc.Element("content"));
                }
                case "ChangeDocumentStatus":
                {
                    var doc = Doc(arg("TrackingId"));
                    if (doc == null)
                        return Result("00000009", "Документ не найден");
                    SetStatus(doc, arg("Status"), docs);
                    return Result("00000000", "");
                }
                default:
                    throw new InvalidOperationException("Неизвестная операция " + op);
            }
        }

        private static string Page(IEnumerable<XElement> list, Func<string, string> arg, Func<XElement, XElement> item)
        {
            if ((arg("OrderBy") ?? "").IndexOf("desc", StringComparison.OrdinalIgnoreCase) >= 0)
                list = list.Reverse();
            if (int.TryParse(arg("ItemFrom"), out var from) && from > 1)
                list = list.Skip(from - 1);
            if (int.TryParse(arg("ItemTo"), out var to))
                list = list.Take(Math.Max(0, to - Math.Max(from, 1) + 1));
            return new XElement("document-list", list.Select(item)).ToString(SaveOptions.DisableFormatting);
        }

        private static bool InRange(string date, string from, string to)
        {
            var d = DateTime.Parse(date, CultureInfo.InvariantCulture);
            return (!DateTime.TryParse(from, CultureInfo.InvariantCulture, DateTimeStyles.None, out var f) || d >= f)
                && (!DateTime.TryParse(to, CultureInfo.InvariantCulture, DateTimeStyles.None, out var t) || d <= t);
        }

        private static void SetStatus(XElement doc, string status, string docs)
        {
            doc.SetElementValue("document-status", status);
            doc.SetElementValue("document-status-date", DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture));
            doc.SetElementValue("document-status-description", Describe(status));
            doc.Save(Path.Combine(docs, (string)doc.Element("tracking-id") + ".xml"));
        }

        private static string Describe(string status)
        {
            switch (status)
            {
                case "N": return "Новый";
                case "R": return "Прочитан получателем";
                case "A": return "Принят";
                case "P": return "Обработан";
                case "E": return "Ошибка";
                default: return status;
            }
        }

        private static Tuple<string, string> Result(string res, string cnt) => Tuple.Create(res, cnt);

        private static void Write(HttpListenerContext context, int status, XElement body)
        {
            var bytes = new UTF8Encoding(false).GetBytes(new XElement(XName.Get("Envelope", Soap), new XAttribute(XNamespace.Xmlns + "soap", Soap),
                new XElement(XName.Get("Body", Soap), body)).ToString(SaveOptions.DisableFormatting));
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }
}
