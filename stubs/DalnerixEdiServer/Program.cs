// Stand-in for the Dalnerix EDI SOAP service (EDIWebService, namespace http://www.dalnerix.com/), written from the
// project's callers (RalleRex: the EDIWebService proxy and the router); not the real service.
// Usage: DalnerixEdiServer.exe <port> <data folder>. Users: <data>/<login>/user.xml = <user><password/><iln/></user>,
// their relations: <data>/<login>/relations.xml = <relation-response><relation>...</relation></relation-response>.
// Documents sent through Send are kept in <data>/documents/<tracking-id>.xml and listed to the receiver (by ILN).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml;
using System.Xml.Linq;
using EdiStandIn;

namespace DalnerixEdiServer
{
    public static class Program
    {
        private const string Ns = "http://www.dalnerix.com/";

        private static int Main(string[] args) => SoapHost.Run(args, "DalnerixEdi", Start);

        /// <summary>Starts listening on 127.0.0.1:port; Close() the returned listener to stop.</summary>
        public static HttpListener Start(int port, string data) => SoapHost.Start(port, data, (op, action, arg, folder) =>
        {
            var name = op.Name.LocalName;
            Console.WriteLine(name + " " + arg("Name"));
            var res = Call(name, arg, folder);
            return new XElement(XName.Get(name + "Response", Ns), new XElement(XName.Get(name + "Result", Ns),
                new XElement(XName.Get("Res", Ns), res.Item1), new XElement(XName.Get("Cnt", Ns), res.Item2)));
        });

        private static Tuple<string, string> Call(string op, Func<string, string> arg, string data)
        {
            var box = Box.Open(data, arg("Name"), arg("Password"));
            if (box == null)
                return Result("00000001", "Неверное имя пользователя или пароль");
            var iln = box.Iln;
            var relations = box.Relations;
            var all = box.All;

            bool Is(XElement d, string element, string value) => string.IsNullOrEmpty(value) || (string)d.Element(element) == value;
            bool Matches(XElement d) => Is(d, "document-type", arg("DocumentType")) && Is(d, "document-version", arg("DocumentVersion"))
                && Is(d, "document-standard", arg("DocumentStandard")) && Is(d, "document-test", arg("DocumentTest"))
                && InRange((string)d.Element("submission-date"), arg("DateFrom"), arg("DateTo"));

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
                    var now = DateTime.Now.ToString(Box.DateFormat, CultureInfo.InvariantCulture);
                    var trackingId = box.NextTrackingId();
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
                        new XElement("document-status-date", now), new XElement("document-status-description", Box.Describe("N")),
                        new XElement("content", arg("DocumentContent")));
                    box.Save(doc);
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
                    var doc = box.Received(arg("TrackingId"));
                    if (doc == null)
                        return Result("00000009", "Документ не найден");
                    if (new[] { "true", "1", "y", "t" }.Contains((arg("ChangeDocumentStatus") ?? "").ToLowerInvariant()))
                        SetStatus(doc, "R", box);
                    return Result("00000000", (string)doc.Element("content"));
                }
                case "ChangeDocumentStatus":
                {
                    var doc = box.Received(arg("TrackingId"));
                    if (doc == null)
                        return Result("00000009", "Документ не найден");
                    SetStatus(doc, arg("Status"), box);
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

        private static void SetStatus(XElement doc, string status, Box box)
        {
            doc.SetElementValue("document-status", status);
            doc.SetElementValue("document-status-date", DateTime.Now.ToString(Box.DateFormat, CultureInfo.InvariantCulture));
            doc.SetElementValue("document-status-description", Box.Describe(status));
            box.Save(doc);
        }

        private static Tuple<string, string> Result(string res, string cnt) => Tuple.Create(res, cnt);
    }
}
