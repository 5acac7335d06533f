// Stand-in for the ExpertPdf HTML-to-PDF converter, written from this project's callers; not the real library.
// It writes a plain PDF 1.4 holding the text of the HTML (tags stripped) in Helvetica, Cyrillic through a
// Differences encoding; layout, styles and images are not rendered.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace ExpertPdf.PdfCreator
{
    public static class LicensingManager
    {
        /// <summary>Kept as set; the stand-in checks no key.</summary>
        public static string LicenseKey { get; set; }
    }

    public enum CompressionLevel { NoCompression, BestSpeed, NormalCompression, BestCompression }

    public enum PageOrientation { Portrait, Landscape }

    public sealed class PageSize
    {
        public static readonly PageSize A4 = new PageSize(595, 842);
        public PageSize(float width, float height) { Width = width; Height = height; }
        public float Width { get; }
        public float Height { get; }
    }

    public sealed class Margins
    {
        public Margins(float left, float right, float top, float bottom) { Left = left; Right = right; Top = top; Bottom = bottom; }
        public float Left { get; }
        public float Right { get; }
        public float Top { get; }
        public float Bottom { get; }
    }

    public sealed class PdfSecurityOptions
    {
        public bool CanPrint { get; set; } = true;
        public string UserPassword { get; set; }
    }

    public sealed class PdfDocumentInfo
    {
        public string Author { get; set; }
    }

    public sealed class Template
    {
        internal Template(float width, float height) { Width = width; Height = height; }
        public float Width { get; }
        public float Height { get; }
    }

    public sealed class RectangleF
    {
        internal RectangleF(float width, float height) { Width = width; Height = height; }
        public float Width { get; }
        public float Height { get; }
    }

    public sealed class HtmlToPdfElement
    {
        public HtmlToPdfElement(string url) { Url = url; }
        public string Url { get; }

        /// <summary>The text of the page, one paragraph a line.</summary>
        internal IEnumerable<string> Paragraphs()
        {
            var html = File.ReadAllText(Url.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? new Uri(Url).LocalPath : Url);
            html = Regex.Replace(html, @"<(head|script|style)\b.*?</\1\s*>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            html = Regex.Replace(html, @"<br\s*/?>|</(p|div|tr|li|h\d|table)\s*>", "\n", RegexOptions.IgnoreCase);
            html = Regex.Replace(html, @"<[^>]*>", " ");
            return WebUtility.HtmlDecode(html).Split('\n')
                .Select(p => Regex.Replace(p, @"\s+", " ").Trim()).Where(p => p.Length > 0);
        }
    }

    public sealed class PdfPage
    {
        internal readonly List<HtmlToPdfElement> Elements = new List<HtmlToPdfElement>();

        internal PdfPage(float width, float height, Margins margins)
        {
            Width = width;
            Height = height;
            Margins = margins ?? new Margins(0, 0, 0, 0);
            ClientRectangle = new RectangleF(width - Margins.Left - Margins.Right, height - Margins.Top - Margins.Bottom);
        }

        internal float Width { get; }
        internal float Height { get; }
        internal Margins Margins { get; }
        public RectangleF ClientRectangle { get; }

        public void AddElement(HtmlToPdfElement element) => Elements.Add(element);
    }

    public sealed class PdfPageCollection : List<PdfPage>
    {
        public PdfPage AddNewPage(PageSize size, Margins margins, PageOrientation orientation)
        {
            var landscape = orientation == PageOrientation.Landscape;
            var page = new PdfPage(landscape ? size.Height : size.Width, landscape ? size.Width : size.Height, margins);
            Add(page);
            return page;
        }
    }

    public sealed class Document
    {
        private const float FontSize = 10, Leading = 14;

        // Helvetica's widths of the ASCII codes 32-126; Cyrillic is given 667 (capitals) and 556.
        private const string AsciiWidths = "278 278 355 556 556 889 667 191 333 333 389 584 278 333 278 278 556 556 556 556 556 556 556 556 556 556 278 278 584 584 584 556 1015 667 667 722 722 667 611 778 722 278 500 667 556 833 722 778 667 778 722 667 611 722 667 944 667 667 611 278 278 278 469 556 333 556 556 500 556 556 278 556 556 222 222 500 222 833 556 556 556 556 333 500 278 556 500 722 500 500 500 334 260 334 584";

        /// <summary>
        /// Save never reads this and writes every stream uncompressed, while the library compresses
        /// the PDF at the chosen level.
        /// </summary>
        public CompressionLevel CompressionLevel { get; set; }
        public Margins Margins { get; set; } = new Margins(0, 0, 0, 0);
        /// <summary>
        /// Save never reads these options, so the PDF gets no password or print restriction, while
        /// the library encrypts the document with the user password and applies the print
        /// permission.
        /// </summary>
        public PdfSecurityOptions Security { get; } = new PdfSecurityOptions();
        public PdfDocumentInfo DocumentInformation { get; } = new PdfDocumentInfo();
        public PdfPageCollection Pages { get; } = new PdfPageCollection();
        public Template FooterTemplate { get; set; }

        public Template AddTemplate(float width, float height) => new Template(width, height);

        /// <summary>Writes the document: each page's text flows on as many PDF pages as it needs.</summary>
        public void Save(Stream stream)
        {
            var sheets = new List<Tuple<PdfPage, List<string>>>();
            foreach (var page in Pages)
            {
                var left = Math.Max(36, Margins.Left + page.Margins.Left);
                var width = page.Width - left - Math.Max(36, Margins.Right + page.Margins.Right);
                var perLine = Math.Max(20, (int)(width / (FontSize * 0.6f)));
                var perPage = Math.Max(1, (int)((page.Height - 2 * Math.Max(36, Margins.Top + page.Margins.Top) - FooterHeight) / Leading));
                var lines = page.Elements.SelectMany(e => e.Paragraphs()).SelectMany(p => Wrap(p, perLine)).ToList();
                for (var i = 0; i == 0 || i < lines.Count; i += perPage)
                    sheets.Add(Tuple.Create(page, lines.Skip(i).Take(perPage).ToList()));
            }

            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                $"<< /Type /Pages /Kids [{string.Join(" ", sheets.Select((s, i) => $"{5 + 2 * i} 0 R"))}] /Count {sheets.Count} >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /FirstChar 32 /LastChar 255 /Widths [" + AsciiWidths + " "
                    + string.Join(" ", Enumerable.Range(127, 129).Select(c => c == 168 || c >= 192 && c < 224 ? 667 : 556)) + "] /Encoding << /Type /Encoding /BaseEncoding /WinAnsiEncoding /Differences ["
                    + "168 /afii10023 184 /afii10071 /afii61352 192 " + string.Join(" ", Enumerable.Range(0, 64).Select(i => "/afii" + ((i < 32 ? 10017 : 10033) + i + (i % 32 >= 6 ? 1 : 0)))) + "] >> >>",
                $"<< /Author <{Hex(Encoding.BigEndianUnicode.GetPreamble().Concat(Encoding.BigEndianUnicode.GetBytes(DocumentInformation.Author ?? string.Empty)))}> /Producer (stand-in) >>"
            };
            foreach (var sheet in sheets)
            {
                var page = sheet.Item1;
                var text = new StringBuilder($"BT /F1 {FontSize} Tf {Leading} TL {(int)Math.Max(36, Margins.Left + page.Margins.Left)} {(int)(page.Height - Math.Max(36, Margins.Top + page.Margins.Top))} Td\n");
                foreach (var line in sheet.Item2)
                    text.Append('<').Append(Hex(line.Select(Code))).Append("> Tj T*\n");
                text.Append("ET");
                objects.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {(int)page.Width} {(int)page.Height}] /Resources << /Font << /F1 3 0 R >> >> /Contents {objects.Count + 2} 0 R >>");
                objects.Add($"<< /Length {text.Length} >>\nstream\n{text}\nendstream");
            }

            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (var i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            var xref = pdf.Length;
            pdf.Append($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n");
            offsets.ForEach(o => pdf.Append($"{o:D10} 00000 n \n"));
            pdf.Append($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R /Info 4 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            var bytes = Encoding.ASCII.GetBytes(pdf.ToString());
            stream.Write(bytes, 0, bytes.Length);
        }

        private float FooterHeight => FooterTemplate?.Height ?? 0;

        private static IEnumerable<string> Wrap(string paragraph, int perLine)
        {
            var line = new StringBuilder();
            foreach (var word in paragraph.Split(' '))
            {
                if (line.Length > 0 && line.Length + 1 + word.Length > perLine)
                {
                    yield return line.ToString();
                    line.Clear();
                }
                line.Append(line.Length > 0 ? " " : string.Empty).Append(word);
            }
            yield return line.ToString();
        }

        /// <summary>A character's code in the font's encoding: ASCII as is, Cyrillic and № as in windows-1251.</summary>
        private static byte Code(char c) =>
            c >= ' ' && c < 127 ? (byte)c : c >= 'А' && c <= 'я' ? (byte)(0xC0 + c - 'А') : c == 'Ё' ? (byte)0xA8 : c == 'ё' ? (byte)0xB8 : c == '№' ? (byte)0xB9 : (byte)'?';

        private static string Hex(IEnumerable<byte> bytes) => string.Concat(bytes.Select(b => b.ToString("X2")));
    }
}
