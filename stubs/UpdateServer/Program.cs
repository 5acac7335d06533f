// Stand-in for the update server, written from the project's callers (Service UpdateWatcherProcess); not the real server.
// Usage: UpdateServer.exe <port> <data folder>. Each subfolder of the data folder named as a version (e.g. 24.2.0.0)
// holds the files of that version; GET connectors/getversionlist lists them, GET connectors/getupdate/24_2_0_0 zips one.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace UpdateServer
{
    internal static class Program
    {
        private static string _data;

        private static int Main(string[] args)
        {
            if (args.Length < 2 || !int.TryParse(args[0], out var port))
            {
                Console.Error.WriteLine("Usage: UpdateServer.exe <port> <data folder>");
                return 2;
            }
            _data = Path.GetFullPath(args[1]);
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Update server on http://127.0.0.1:" + port + "/, data " + _data);
            while (true)
            {
                var context = listener.GetContext();
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        private static string[] Versions() =>
            Directory.GetDirectories(_data).Select(Path.GetFileName)
                .Where(x => Version.TryParse(x, out _)).OrderBy(x => new Version(x)).ToArray();

        private static void Handle(HttpListenerContext context)
        {
            var path = context.Request.Url.AbsolutePath;
            var i = path.IndexOf("connectors/", StringComparison.Ordinal);
            var command = i < 0 ? path : path.Substring(i + "connectors/".Length);
            Console.WriteLine(context.Request.HttpMethod + " " + path);
            byte[] body;
            if (command == "getversionlist")
            {
                var versions = Versions();
                var tree = new XElement("VersionTree", versions.Select((v, n) => new XElement("Update",
                    new XAttribute("CurrentVersion", v),
                    new XAttribute("ActualVersion", v),
                    new XAttribute("PreviousVersion", n > 0 ? versions[n - 1] : v))));
                body = Encoding.UTF8.GetBytes("\"" + Convert.ToBase64String(Encoding.UTF8.GetBytes(tree.ToString(SaveOptions.DisableFormatting))) + "\"");
                context.Response.ContentType = "application/json";
            }
            else if (command.StartsWith("getupdate/") &&
                     Versions().FirstOrDefault(x => x.Replace('.', '_') == command.Substring("getupdate/".Length)) is string version)
            {
                body = Zip(Path.Combine(_data, version));
                context.Response.ContentType = "application/zip";
            }
            else
            {
                context.Response.StatusCode = 404;
                return;
            }
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
        }

        private static byte[] Zip(string folder)
        {
            using (var stream = new MemoryStream())
            {
                using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
                {
                    foreach (var file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                    {
                        var entry = zip.CreateEntry(file.Substring(folder.Length + 1).Replace('\\', '/'));
                        using (var target = entry.Open())
                        using (var source = File.OpenRead(file))
                            source.CopyTo(target);
                    }
                }
                return stream.ToArray();
            }
        }
    }
}
