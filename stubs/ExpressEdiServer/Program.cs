// Stand-in for the Express EDI ("СФЕРА EDI") SOAP service (namespace http://edi-express.zallavio.ru/), written from the
// project's callers (ExpressPlatform: the proxies in ExpressEDI/Reference.cs and ExpressRouter); not the real service.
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
using System.Xml;
using System.Xml.Linq;
using EdiStandIn;

namespace ExpressEdiServer
{
    public static class Program
    {
        private const string Ns = "http://edi-express.zallavio.ru/";
        private const string Ok = "00000000";

        private static int Main(string[] args) => SoapHost.Run(args, "ExpressEdi", Start);

        /// <summary>Starts listening on 127.0.0.1:port; Close() the returned listener to stop.</summary>
        public static HttpListener Start(int port, string data) => SoapHost.Start(port, data, (op, action, arg, folder) =>
        {
            var service = action.StartsWith(Ns) && action.EndsWith("/process") ? action.Substring(Ns.Length, action.Length - Ns.Length - "/process".Length) : action;
            Console.WriteLine(service + " " + arg("login"));
            var res = Call(service, arg, folder);
            return new XElement(XName.Get("processResponse", Ns),
                new XElement(XName.Get("processResult", Ns), new XElement(XName.Get("Res", Ns), res.Item1), res.Item2));
        });

        private static Tuple<string, XElement> Call(string service, Func<string, string> arg, string data)
        {
            var box = Box.Open(data, arg("login"), arg("password"));
            if (box == null)
                return Result("00000001", "Неверное имя пользователя или пароль");
            var iln = box.Iln;
            var relations = box.Relations;
            var all = box.All;

            bool Is(XElement d, string element, string value) => string.IsNullOrEmpty(value) || string.Equals((string)d.Element(element), value, StringComparison.OrdinalIgnoreCase);
            bool Matches(XElement d) => Is(d, "document-type", arg("documentType")) && Is(d, "document-test", arg("documentTest"));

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
                    var now = DateTime.Now.ToString(Box.DateFormat, CultureInfo.InvariantCulture);
                    var trackingId = box.NextTrackingId();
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
                        new XElement("document-status-description", Box.Describe("N")),
                        new XElement("content", arg("content")));
                    box.Save(doc);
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
                    var doc = box.Received(arg("trackingId"));
                    return doc == null ? Result("00000009", "Документ не найден") : Result(Ok, (string)doc.Element("content"));
                }
                case "ChangeDocumentStatus":
                {
                    var doc = box.Received(arg("trackingId"));
                    if (doc == null)
                        return Result("00000009", "Документ не найден");
                    doc.SetElementValue("document-status", arg("status"));
                    doc.SetElementValue("document-status-description", Box.Describe(arg("status")));
                    box.Save(doc);
                    return Result(Ok, "");
                }
                default:
                    throw new InvalidOperationException("Неизвестная служба " + service);
            }
        }

        private static Tuple<string, XElement> Result(string res, string cnt) => Tuple.Create(res, new XElement(XName.Get("Cnt", Ns), cnt));
    }
}
