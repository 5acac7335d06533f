/*
 * Static extension helpers shared by the connector. The two public GetSignFiles overloads reduce a
 * ticket or a list of document signs to pairs of signature bytes and Mchd identity. They strip the
 * extension from the document's file name and pass both to one private builder, which names and
 * collects the files to save. Move relies on AddPrefixForLongFullFileName for both its source and
 * target paths. The other methods are standalone helpers for text search, list cloning, reading
 * sums, defaults for empty text and exception reports.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

using Connector.Common.Core;
using Connector.Common.Settings;

using Syletro.Eds.Api;
using Syletro.Eds.Core;

using Sphere.Shared.Core;

namespace Connector.Common
{
    public static class CommonExtensions
    {
        /// <summary>
        /// Prefix that AddPrefixForLongFullFileName puts in front of paths of 260 characters or
        /// more.
        /// </summary>
        const string PrefixForLongFileName = @"\\?\";
        const string PostfixForMchdFileName = "_mra";
        const string PostfixForMchdMetaFileName = "_mrameta";

        /// <summary>
        /// A given ticketFileName replaces the ticket content's file name as the base name. Only
        /// its extension is dropped, so "act.pdf" gives signature names starting with "act_sgn".
        /// </summary>
        public static IEnumerable<(DownloadedFileType Type, string Name, byte[] File)> GetSignFiles(this TicketDetails ticket, string ticketFileName = null)
        {
            string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(ticketFileName ?? ticket.Content.Filename);
            return GetSignFiles(ticket.Signature.Select(x => (x.Content, (ISignatureMchdIdentify)x)), fileNameWithoutExtension);
        }

        public static IEnumerable<(DownloadedFileType Type, string Name, byte[] File)> GetSignFiles(this IEnumerable<DocumentSign> signs, string documentFileName)
        {
            string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(documentFileName);
            return GetSignFiles(signs.Select(x => (x.Image, (ISignatureMchdIdentify)x)), fileNameWithoutExtension);
        }

        /// <summary>
        /// Builds names of the form "&lt;base&gt;_sgn&lt;n&gt;", where n counts from 1 over every
        /// sign, whether or not it has Mchd data. For base "act", the second sign gives
        /// "act_sgn2.sgn". Depending on its Mchd data, it may also give either
        /// "act_sgn2_mrameta.xml" or the pair "act_sgn2_mra.xml" and "act_sgn2_mra.sgn". The list
        /// is filled eagerly, so the input sequence is walked once per call.
        /// </summary>
        static IEnumerable<(DownloadedFileType Type, string Name, byte[] File)> GetSignFiles(IEnumerable<(byte[] SignBytes, ISignatureMchdIdentify Identify)> signs, string documentFileNameWithoutExtension)
        {
            var files = new List<(DownloadedFileType Type, string Name, byte[] File)>();
            int testedSignCount = 1;

            foreach ((byte[] sign, ISignatureMchdIdentify identify) in signs)
            {
                string pattern = string.Format("{0}_sgn{1}", documentFileNameWithoutExtension, testedSignCount);
                testedSignCount++;
                string signFileName = pattern + FileExtensions.Sgn;
                string mchdMetaFileName = pattern + PostfixForMchdMetaFileName + FileExtensions.Xml;
                string mchdFileName = pattern + PostfixForMchdFileName + FileExtensions.Xml;
                string mchdSignatureFileName = pattern + PostfixForMchdFileName + FileExtensions.Sgn;

                files.Add((DownloadedFileType.Sign, signFileName, sign));

                // Uuid plus access mode take precedence. In that case only the metadata XML is
                // added, even if Mchd file bytes are also present.
                if (!string.IsNullOrEmpty(identify.MchdUuid) && !string.IsNullOrEmpty(identify.MchdAccessMode))
                {
                    var mchdMeta = new MchdMetadata();
                    mchdMeta.Uuid = identify.MchdUuid;
                    mchdMeta.StorageSystemUrl = identify.MchdAccessMode;
                    var xmlNamespaces = new XmlSerializerNamespaces();
                    // Mapping the empty prefix to the empty namespace keeps the default xsi and
                    // xsd declarations off the metadata root.
                    xmlNamespaces.Add(string.Empty, string.Empty);
                    var settings = new XmlWriterSettings { Indent = true };
                    byte[] xmlBytes = SerializationHelper.SerializeObject(mchdMeta, settings, xmlNamespaces);
                    files.Add((DownloadedFileType.Mchd, mchdMetaFileName, xmlBytes));
                }
                else if (identify.MchdFile?.Any() == true
                         && identify.MchdSignature?.Any() == true)
                {
                    // The Mchd file takes the extension of MchdFileName unless that extension is
                    // blank or exactly ".sgn" (the comparison is case-sensitive). For example,
                    // "proxy.pdf" turns "act_sgn1_mra.xml" into "act_sgn1_mra.pdf", while the
                    // signature file name keeps ".sgn".
                    string extension = Path.GetExtension(identify.MchdFileName);
                    if (!string.IsNullOrWhiteSpace(extension) && extension != FileExtensions.Sgn)
                        mchdFileName = Path.ChangeExtension(mchdFileName, extension);
                    files.Add((DownloadedFileType.Mchd, mchdFileName, identify.MchdFile));
                    files.Add((DownloadedFileType.Mchd, mchdSignatureFileName, identify.MchdSignature));
                }
            }

            return files;
        }

        /// <summary>
        /// Перемещает файл. 
        /// В случае создания длинного пути добавляет к полному имени файла префикс для длинных путей.
        /// Для сложных имен файлов может выбросить исключение.
        /// Длина полного пути файла на компьютере (MAX_PATH) ограничена 260 символами.
        /// Дополнительную информацию см. здесь https://docs.microsoft.com/en-us/windows/win32/fileio/naming-a-file
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="newFileName">Новый полный путь, при необходимости содержит префикс для длинных путей(\\?\)</param>
        public static void Move(this FileInfo fileInfo, string newFileName)
        {
            // Each path is checked on its own length, so the source, the target, both or neither
            // may get the long-path prefix.
            File.Move(fileInfo.FullName.AddPrefixForLongFullFileName(), newFileName.AddPrefixForLongFullFileName());
        }

        public static bool Contains(this string source, string value, StringComparison comparisonType)
        {
            if (source == null)
                return false;

            // A null value is searched as the empty string, which any non-null source contains at
            // index 0, so the result is true.
            return source.IndexOf(value ?? string.Empty, comparisonType) >= 0;
        }

        public static List<T> DeepClone<T>(this List<T> list)
            where T : IDeepCloneable<T>
        {
            // Null elements are dropped, so [a, null, b] yields two clones and the result can be
            // shorter than the input.
            return list.Where(x => x != null).Select(x => x.DeepClone()).ToList();
        }

        public static List<string> DeepClone(this List<string> list)
        {
            return new List<string>(list);
        }

        /// <summary>
        /// В Windows есть ограничение на длину полного пути файла. Превышение максимального размера приведет к ошибке.
        /// В том случае, когда длина полного пути файла слишком велика, добавляем префикс необходимый для поддержки длинных имен файлов.
        /// </summary>
        /// <param name="path">Полный путь файла</param>
        /// <returns></returns>
        public static string AddPrefixForLongFullFileName(this string path)
        {
            if(!string.IsNullOrEmpty(path) && !path.StartsWith(PrefixForLongFileName, StringComparison.Ordinal))
            {
                const int maxLengthForWindowsFullFileName = 260;
                // The limit is inclusive: a 260-character path gets the prefix, while a
                // 259-character one does not. Null, empty or already prefixed paths come back
                // unchanged.
                if (path.Length >= maxLengthForWindowsFullFileName)
                {
                    return PrefixForLongFileName + path;
                }
            }

            return path;
        }

        /// <summary>
        /// Reads a sum written with a comma or a dot and with spaces ("1 234,50" gives 1234.50);
        /// null, empty or unreadable text gives 0.
        /// </summary>
        public static decimal ToDecimalForce(this string value)
        {
            // Whitespace is removed first, then every comma becomes a dot. Text with both, such as
            // "1,234.50", becomes "1.234.50" and parses as 0.
            var text = new string((value ?? string.Empty).Where(x => !char.IsWhiteSpace(x)).ToArray()).Replace(',', '.');
            return decimal.TryParse(text, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out var result) ? result : 0m;
        }

        public static string ReplaceNullOrEmpty(this string value, string replacement)
        {
            // Only null and empty are replaced; whitespace-only text is returned as is.
            return string.IsNullOrEmpty(value) ? replacement : value;
        }

        public static string ToDetailedString(this Exception exception, bool newLinePrefix = false)
        {
            // A null exception still yields the requested newline, so callers can append the
            // result without checking.
            if (exception == null)
                return newLinePrefix ? Environment.NewLine : string.Empty;
            
            var message = new StringBuilder();
            
            if (newLinePrefix)
                message = message.AppendLine();
            message.Append("Версия: ").AppendLine(StaticSettings.ProductVersion);
            message.Append("ExceptionType: ").AppendLine(exception.GetType().ToString());
            message.Append("InnerException: ").AppendLine(exception.InnerException?.ToString() ?? string.Empty);
            message.Append("Message: ").AppendLine(exception.Message);
            message.Append("Source: ").AppendLine(exception.Source);
            message.Append("StackTrace: ").AppendLine(exception.StackTrace);
            message.Append("TargetSite: ").AppendLine(exception.TargetSite?.ToString());
            return message.ToString();
        }
    }
}
