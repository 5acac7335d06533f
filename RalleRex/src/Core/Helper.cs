/*
 * Static utilities used around the exchange. NameReceivedFile expands %Token% placeholders in a
 * file-name mask from document and relation data, then passes the result through
 * ChangeUnresolvedSymbols to make it a valid Windows file name. PackagingErrorToZipArchive writes
 * an exception plus optional raw payloads into a zip file. The three XML helpers wrap
 * XmlSerializer, but they handle failures differently: Deserialize logs and returns a default
 * object, DeserializeFromFile lets exceptions propagate, and Serialize logs and swallows them.
 */
using Ionic.Zip;
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using Connector.Common;

namespace RalleRex.Core
{
    public static class Helper
    {
        /// <summary>
        /// Copies the text between matches and appends strReplacing for each forbidden character.
        /// For example, "a:b" gives "a_b", and "a::b" gives "a__b", because the second colon starts
        /// where the first ended. A null strIn makes Regex.Matches throw.
        /// </summary>
        public static string ChangeUnresolvedSymbols(string strIn, string strReplacing = "_")
        {
            var pattern = "[\\\\/:*?\"<>|]";
            var strOut = string.Empty;
            var prevMatchEndIndex = 0;

            var matches = Regex.Matches(strIn, pattern);
            foreach (Match m in matches)
            {
                if (m.Index > prevMatchEndIndex)
                {
                    strOut += strIn.Substring(prevMatchEndIndex, m.Index - prevMatchEndIndex);
                    prevMatchEndIndex = m.Index;
                }

                strOut += strReplacing;
                prevMatchEndIndex++;
            }

            // The test is the same as prevMatchEndIndex < Length, so the tail is appended only if
            // characters remain after the last match. Empty input returns empty.
            if (prevMatchEndIndex + 1 <= strIn.Length)
            {
                strOut += strIn.Substring(prevMatchEndIndex, strIn.Length - prevMatchEndIndex);
            }

            return strOut;
        }

        /// <summary>
        /// Walks the mask's placeholder matches in order, copying literal text between them and
        /// appending the value for each token. With mask "%DocType%_%FileID%.xml", DocumentType
        /// ORDERS and fileId 7, the result is "ORDERS_7.xml".
        /// </summary>
        public static string NameReceivedFile(DocumentInfo docInf, IRelation relation, DateTime sendTime, int fileId, string mask)
        {
            var pattern = "%(\\w+)%";
            var nameReceivedFile = string.Empty;
            var prevMatchEndIndex = 0;

            var matches = Regex.Matches(mask, pattern);
            foreach (Match m in matches)
            {
                if (m.Index > prevMatchEndIndex)
                {
                    nameReceivedFile += mask.Substring(prevMatchEndIndex, m.Index - prevMatchEndIndex);
                    prevMatchEndIndex = m.Index;
                }

                switch (m.Groups[1].Value)
                {
                    case "DocType":
                        nameReceivedFile += docInf.DocumentType;
                        break;
                    case "DocNumber":
                        nameReceivedFile += docInf.DocumentNumber;
                        break;
                    // Only the first 10 characters are parsed, using the current culture, and then
                    // rewritten as yyyy-MM-dd. A DocumentDate shorter than 10 characters throws.
                    case "DocDate":
                        nameReceivedFile += Convert.ToDateTime(docInf.DocumentDate.Substring(0, 10)).ToString("yyyy-MM-dd");
                        break;
                    case "ReceivedDate":
                        nameReceivedFile += sendTime.ToString("yyyy-MM-dd");
                        break;
                    case "FileID":
                        nameReceivedFile += fileId.ToString();
                        break;
                    case "TrackingID":
                        nameReceivedFile += docInf.TrackingID;
                        break;
                    case "PartnerIln":
                        nameReceivedFile += docInf.PartnerIln;
                        break;
                    case "PartnerName":
                        nameReceivedFile += relation.PartnerName;
                        break;
                    case "Direction":
                        nameReceivedFile += relation.Direction;
                        break;
                    // Unknown tokens are written back unchanged with their percent signs, so a
                    // mask typo shows up in the file name instead of vanishing.
                    default:
                        nameReceivedFile += "%" + m.Groups[1].Value + "%";
                        break;
                }

                // At this point prevMatchEndIndex equals m.Index, so adding the match length moves
                // it just past the placeholder.
                prevMatchEndIndex += m.Length;
            }

            if (prevMatchEndIndex + 1 <= mask.Length)
            {
                nameReceivedFile += mask.Substring(prevMatchEndIndex, mask.Length - prevMatchEndIndex);
            }

            // Sanitizing after substitution also cleans the inserted values. A partner name "A/B"
            // becomes "A_B", and any backslash in the mask is replaced too, so the mask cannot
            // name subdirectories.
            return ChangeUnresolvedSymbols(nameReceivedFile);
        }

        /// <summary>
        /// Any existing archive is deleted first. ErrorDescription.xml holds the detailed exception
        /// text, and each data array becomes an entry named "1", "2" and so on, in array order. A
        /// null data argument yields only the error entry.
        /// </summary>
        public static void PackagingErrorToZipArchive(string fullFileName, Exception e, byte[][] data = null)
        {
            if (File.Exists(fullFileName))
                File.Delete(fullFileName);

            using (ZipFile zip = new ZipFile())
            {
                zip.AddEntry("ErrorDescription.xml", e.ToDetailedString());
                if (data != null)
                {
                    int i = 0;
                    foreach (var doc in data)
                    {
                        i++;
                        zip.AddEntry(i.ToString(), doc);
                    }
                }

                zip.Save(fullFileName);
            }
        }

        /// <summary>
        /// Создание объекта из XmlDocument
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static T Deserialize<T>(XmlDocument doc) where T : new()
        {
            // The document is round-tripped through its OuterXml string, so XmlSerializer reads
            // the same markup that doc holds.
            try
            {
                var ser = new XmlSerializer(typeof(T));
                using (StringReader reader = new StringReader(doc.OuterXml))
                {
                    return (T)ser.Deserialize(reader);
                }
            }
            catch (Exception e)
            {
                Logger.Write("Ошибка создания обьекта. ", e);
            }
            // Any failure is logged and replaced with a fresh T, so callers cannot tell a failed
            // parse from an empty object.
            return new T();
        }

        /// <summary>
        /// Считывание объектов из файла
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static T DeserializeFromFile<T>(string fileName) where T : class
        {
            // There is no catch here: a missing file or invalid XML reaches the caller.
            T obj;
            using (XmlReader reader = XmlReader.Create(fileName))
            {
                XmlSerializer ser = new XmlSerializer(typeof(T));
                obj = (T)ser.Deserialize(reader);
            }
            return obj;
        }
        /// <summary>
        /// Сериализация объекта в файл
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fileName"></param>
        /// <param name="obj"></param>
        public static void Serialize<T>(string fileName, T obj)
        {
            try
            {
                XmlSerializer ser = new XmlSerializer(typeof(T));
                // StreamWriter overwrites an existing file. If serialization fails midway, the
                // file may be left partly written, and the error is only logged.
                using (TextWriter writer = new StreamWriter(fileName))
                {
                    ser.Serialize(writer, obj);
                }
            }
            catch (Exception e)
            {
                Logger.Write("Ошибка создания xml. ", e);
            }
        }
    }
}
