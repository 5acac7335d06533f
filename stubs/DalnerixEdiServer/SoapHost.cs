// Part of the local stand-ins of the EDI SOAP services (Dalnerix and Express), written from the project's callers;
// not a real service. An HttpListener on 127.0.0.1 that answers SOAP 1.1 envelopes, and the folder store both share:
// <data>/<login>/user.xml = <user><password/><iln/></user>, <data>/<login>/relations.xml, <data>/documents/<id>.xml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace EdiStandIn
{
    public sealed class Box
    {
        public const string DateFormat = "yyyy-MM-ddTHH:mm:ss";

        public string Iln;
        public XElement Relations;
        public string Documents;
        public List<XElement> All;

        /// <summary>The user's box, or null when the login or password is wrong.</summary>
        public static Box Open(string data, string login, string password)
        {
            var userFile = Path.Combine(data, login ?? "", "user.xml");
            var user = string.IsNullOrEmpty(login) || !File.Exists(userFile) ? null : XElement.Load(userFile);
            if (user == null || (string)user.Element("password") != (password ?? ""))
                return null;
            var relationsFile = Path.Combine(data, login, "relations.xml");
            var documents = Path.Combine(data, "documents");
            return new Box
            {
                Iln = (string)user.Element("iln"),
                Relations = File.Exists(relationsFile) ? XElement.Load(relationsFile) : new XElement("relation-response"),
                Documents = documents,
                All = Directory.GetFiles(documents, "*.xml").Select(XElement.Load).OrderBy(x => long.Parse((string)x.Element("tracking-id"))).ToList()
            };
        }

        public string NextTrackingId() => (All.Select(x => long.Parse((string)x.Element("tracking-id"))).DefaultIfEmpty(0).Max() + 1).ToString();

        public XElement Received(string trackingId) => All.FirstOrDefault(x => (string)x.Element("tracking-id") == trackingId && (string)x.Element("receiver-iln") == Iln);

        public void Save(XElement doc) => doc.Save(Path.Combine(Documents, (string)doc.Element("tracking-id") + ".xml"));

        public static string Describe(string status)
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
    }

    public static class SoapHost
    {
        private const string Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly object Lock = new object();

        /// <summary>The program's start: <port> <data folder>.</summary>
        public static int Run(string[] args, string name, Func<int, string, HttpListener> start)
        {
            if (args.Length < 2 || !int.TryParse(args[0], out var port))
            {
                Console.Error.WriteLine("Usage: " + name + "Server.exe <port> <data folder>");
                return 2;
            }
            start(port, args[1]);
            Console.WriteLine(name + " stand-in on http://127.0.0.1:" + port + "/, data " + Path.GetFullPath(args[1]));
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        /// <summary>
        /// Listens on 127.0.0.1:port; each request's body element, SOAPAction and arguments go to handle, whose
        /// element is the response body. Close() the returned listener to stop.
        /// </summary>
        public static HttpListener Start(int port, string data, Func<XElement, string, Func<string, string>, string, XElement> handle)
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
                        XDocument request;
                        using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                            request = XDocument.Load(reader);
                        var op = request.Root.Elements().First(x => x.Name.LocalName == "Body").Elements().First();
                        var a = op.Elements().ToDictionary(x => x.Name.LocalName, x => x.Value);
                        XElement response;
                        lock (Lock)
                            response = handle(op, (context.Request.Headers["SOAPAction"] ?? "").Trim('"'), x => a.TryGetValue(x, out var v) ? v : null, data);
                        Write(context, 200, response);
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
