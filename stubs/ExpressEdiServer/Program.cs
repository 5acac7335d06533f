// Stand-in for the Express EDI ("СФЕРА EDI") SOAP service (namespace http://edi-express.zallavio.ru/), written from the
// project's callers (021_ExpressPlatform: the proxies in ExpressEDI/Reference.cs and ExpressRouter); not the real service.
// Usage: ExpressEdiServer.exe <port> <data folder>. Users: <data>/<login>/user.xml = <user><password/><iln/></user>,
// their relations: <data>/<login>/relations.xml = <relation-response><relation>...</relation></relation-response>.
// Documents sent through Send are kept in <data>/documents/<tracking-id>.xml and listed to the receiver (by ILN).
// Each service (Relationships, Send, ListPB, ListMB, Receive, ChangeDocumentStatus) has one operation "process",
// told apart by the SOAPAction "http://edi-express.zallavio.ru/<service>/process".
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

namespace ExpressEdiServer
{
    public static class Program
    {
        private const string Ns = "http://edi-express.zallavio.ru/";
        private const string Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string DateFormat = "yyyy-MM-ddTHH:mm:ss";
        private const string Ok = "00000000";
        private static readonly object Lock = new object();

        private static int Main(string[] args)
        {
            if (args.Length < 2 || !int.TryParse(args[0], out var port))
            {
                Console.Error.WriteLine("Usage: ExpressEdiServer.exe <port> <data folder>");
                return 2;
            }
            Start(port, args[1]);
            Console.WriteLine("Express EDI stand-in on http://127.0.0.1:" + port + "/, data " + Path.GetFullPath(args[1]));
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
            var action = (context.Request.Headers["SOAPAction"] ?? "").Trim('"');
            var service = action.StartsWith(Ns) && action.EndsWith("/process") ? action.Substring(Ns.Length, action.Length - Ns.Length - "/process".Length) : action;
            var op = request.Root.Elements().First(x => x.Name.LocalName == "Body").Elements().First();
            var a = op.Elements().ToDictionary(x => x.Name.LocalName, x => x.Value);
            string Arg(string name) => a.TryGetValue(name, out var v) ? v : null;
            Console.WriteLine(service + " " + Arg("login"));

            var res = Call(service, Arg, data);
            Write(context, 200, new XElement(XName.Get("processResponse", Ns),
                new XElement(XName.Get("processResult", Ns), new XElement(XName.Get("Res", Ns), res.Item1), res.Item2)));
        }

        private static Tuple<string, XElement> Call(string service, Func<string, string> arg, string data)
        {
            var userFile = Path.Combine(data, arg("login") ?? "", "user.xml");
            var user = string.IsNullOrEmpty(arg("login")) || !File.Exists(userFile) ? null : XElement.Load(userFile);
            if (user == null || (string)user.Element("password") != (arg("password") ?? ""))
                return Result("00000001", "Неверное имя пользователя или пароль");
            var iln = (string)user.Element("iln");
            var relationsFile = Path.Combine(data, arg("login"), "relations.xml");
            var relations = File.Exists(relationsFile) ? XElement.Load(relationsFile) : new XElement("relation-response");
            var docs = Path.Combine(data, "documents");
            var all = Directory.GetFiles(docs, "*.xml").Select(XElement.Load)
                .OrderBy(x => long.Parse((string)x.Element("tracking-id"))).ToList();

            bool Is(XElement d, string element, string value) => string.IsNullOrEmpty(value) || string.Equals((string)d.Element(element), value, StringComparison.OrdinalIgnoreCase);
            bool Matches(XElement d) => Is(d, "document-type", arg("documentType")) && Is(d, "document-test", arg("documentTest"));
            XElement Doc(string trackingId) => all.FirstOrDefault(x => (string)x.Element("tracking-id") == trackingId && (string)x.Element("receiver-iln") == iln);

            switch (service)
            {
                case "Relationships":
                    return Result(Ok, relations.ToString(SaveOptions.DisableFormatting));
                case "Send":
                {
                    var relation = relations.Elements("relation").FirstOrDefault(x => (string)x.Element("direction") == "OUT"
                        && (string)x.Element("partner-iln") == arg("partnerIln") && (string)x.Element("document-type") == arg("documentType"));
                    if (relation == null)
                        return Result("00000002", "Взаимосвязь не найдена");
                    XElement content;
                    try { content = XElement.Parse(arg("content") ?? ""); }
                    catch (XmlException e) { return Result("00000003", "Документ не является XML: " + e.Message); }
                    var now = DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture);
                    var trackingId = (all.Select(x => long.Parse((string)x.Element("tracking-id"))).DefaultIfEmpty(0).Max() + 1).ToString();
                    string Find(string name) => (string)content.DescendantsAndSelf().FirstOrDefault(x => x.Name.LocalName.Equals(name, StringComparison.OrdinalIgnoreCase) && !x.HasElements);
                    var doc = new XElement("document",
                        new XElement("tracking-id", trackingId),
                        new XElement("sender", arg("login")), new XElement("sender-iln", iln), new XElement("receiver-iln", arg("partnerIln")),
                        new XElement("document-type", arg("documentType")), new XElement("document-version", arg("documentVersion")),
                        new XElement("document-standard", arg("documentStandard")), new XElement("document-test", arg("documentTest")),
                        new XElement("document-number", Find("NUMBER") ?? trackingId),
                        new XElement("document-date", Find("DATE") ?? now.Substring(0, 10)),
                        new XElement("document-control-number", trackingId),
                        new XElement("submission-date", now), new XElement("document-status", "N"),
                        new XElement("document-status-description", Describe("N")),
                        new XElement("content", arg("content")));
                    doc.Save(Path.Combine(docs, trackingId + ".xml"));
                    return Result(Ok, trackingId);
                }
                case "ListPB":
                {
                    IEnumerable<XElement> list = all.Where(x => (string)x.Element("sender") == arg("login") && Is(x, "receiver-iln", arg("partnerIln")) && Matches(x));
                    if (int.TryParse(arg("itemFrom"), out var from) && from > 1)
                        list = list.Skip(from - 1);
                    if (int.TryParse(arg("itemTo"), out var to))
                        list = list.Take(Math.Max(0, to - Math.Max(from, 1) + 1));
                    return Tuple.Create(Ok, new XElement(XName.Get("Cnt", Ns), list.Select(x => new XElement(XName.Get("document-status-item", Ns),
                        new[] { "tracking-id", "submission-date", "document-status", "document-status-description" }.Select(n => new XElement(XName.Get(n, Ns), (string)x.Element(n)))))));
                }
                case "ListMB":
                {
                    var onlyNew = arg("onlyNew") == "true" || arg("onlyNew") == "1";
                    var list = all.Where(x => (string)x.Element("receiver-iln") == iln && Is(x, "sender-iln", arg("partnerIln"))
                        && (!onlyNew || (string)x.Element("document-status") == "N") && Matches(x));
                    return Result(Ok, new XElement("document-list", list.Select(x => new XElement("document-info",
                        new XElement("partner-iln", (string)x.Element("sender-iln")),
                        x.Elements().Where(e => e.Name.LocalName.StartsWith("document-") || e.Name == "tracking-id"),
                        new XElement("receive-date", (string)x.Element("submission-date"))))).ToString(SaveOptions.DisableFormatting));
                }
                case "Receive":
                {
                    var doc = Doc(arg("trackingId"));
                    return doc == null ? Result("00000009", "Документ не найден") : Result(Ok, (string)doc.Element("content"));
                }
                case "ChangeDocumentStatus":
                {
                    var doc = Doc(arg("trackingId"));
                    if (doc == null)
                        return Result("00000009", "Документ не найден");
                    doc.SetElementValue("document-status", arg("status"));
                    doc.SetElementValue("document-status-description", Describe(arg("status")));
                    doc.Save(Path.Combine(docs, (string)doc.Element("tracking-id") + ".xml"));
                    return Result(Ok, "");
                }
                default:
                    throw new InvalidOperationException("Неизвестная служба " + service);
            }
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

        private static Tuple<string, XElement> Result(string res, string cnt) => Tuple.Create(res, new XElement(XName.Get("Cnt", Ns), cnt));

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
