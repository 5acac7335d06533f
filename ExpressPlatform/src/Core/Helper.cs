/*
 * Shared file and XML utilities for the exchange: building received-file names from a mask and a
 * document header, replacing characters that file names can't contain, moving files, zipping error
 * details, and XML serialization. Most failures are logged through Logger rather than thrown, so
 * callers get an empty string or a default object instead. SaveErrorXml combines several of these:
 * it moves a failed file into an ErrorSent folder through MoveFile and writes a report beside it.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using Connector.Common;
using Ionic.Zip;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace ExpressPlatform.Core
{
    public static class Helper
    {
       #region Public Methods

        /// <summary>
        /// Замена нечитаемых символов в строке
        /// </summary>
        /// <param name="strIn">исходная строка</param>
        /// <param name="strReplacing">строка на которую будут эти символы заменяться</param>
        /// <returns></returns>
        public static string ChangeUnresolvedSymbols(string strIn, string strReplacing = "_")
        {
           
            // Each of these nine characters is replaced one for one by strReplacing, so "a/b:c"
            // becomes "a_b_c".
            string pattern = @"[\\/:*?""<>|]";           
            var res = String.Empty;
            int prevPos = 0;
            foreach (Match match in Regex.Matches(strIn, pattern))
            {
                // prevPos marks the first character not yet copied. Text between matches is copied
                // unchanged, and each match advances prevPos by one because every match is a
                // single character. With no matches the tail copy below returns the whole string,
                // and an empty input returns empty.
                if (match.Index > prevPos)
                {
                    res += strIn.Substring(prevPos, match.Index - prevPos);
                    prevPos = match.Index;
                }
                res += strReplacing;
                prevPos++;
            }
            if (prevPos + 1 <= strIn.Length)
                res += strIn.Substring(prevPos, strIn.Length - prevPos);
            return res;

        }

        /// <summary>
        ///     Перемещение файла по новому пути
        /// </summary>
        /// <param name="fullFileName"></param>
        /// <param name="newFullFileName"></param>
        public static string MoveFile(string fullFileName, string newFullFileName, bool writeMoveLog = false)
        {
            // Returns the path the file ended up at, or an empty string if the source is missing
            // or the move throws. The destination is first passed through
            // CommonHelper.GetFreeFileName, so the returned name can differ from newFullFileName.
            try
            {
                if (!File.Exists(fullFileName))
                {
                    Logger.Error("Ошибка перемещения файла [" + fullFileName + "]. Файл не существует.");
                    return String.Empty;
                }
                newFullFileName = CommonHelper.GetFreeFileName(newFullFileName);
                File.Move(fullFileName, newFullFileName);
                if (writeMoveLog)
                {
                    Logger.Write("Файл [" + fullFileName + "] перемещен. Новое расположение [" + newFullFileName + "].");
                }
            }
            catch (System.Exception e)
            {
                Logger.Error("Ошибка перемещения файла [" + fullFileName + "]. Файл не перемещен по новому пути [" + newFullFileName + "].", e);
                return string.Empty;
            }
            // If the source still exists after the move appeared to succeed, its times and
            // read-only flag are logged and it is deleted, so the file never stays at the source
            // location.
            if (File.Exists(fullFileName))
            {
                var file = new FileInfo(fullFileName);
                Logger.Write("Файл " + fullFileName + " не был перемещен!");
                Logger.Write($"Время создания текущего файла: {file.CreationTime}");
                Logger.Write($"Время последней операции записи в текущий файл: {file.LastWriteTime}");
                Logger.Write($"Значение, позволяющее определить, является ли текущий файл доступным только для чтения: {file.IsReadOnly}");
                File.Delete(fullFileName);
                Logger.Write("Файл " + fullFileName + " был удален!");
            }

            return newFullFileName;
        }

        /// <summary>
        ///     Формирует имя файла по документу и его свойствам
        /// </summary>
        /// <param name="docInf"></param>
        /// <param name="relation"></param>
        /// <param name="sendTime"></param>
        /// <param name="fileId"></param>
        /// <param name="mask"></param>
        /// <returns></returns>
        public static string NameReceivedFile(DocumentInfo docInf, IRelation relation, DateTime sendTime, int fileId, string mask)
        {
            // Mask tokens have the form %Name%, where Name is made of word characters. Known names
            // are replaced with document or relation values, and unknown ones are kept literally.
            // For example, the default mask "%DocType%%FileID%%DocNumber%.xml" with type ORDERS,
            // file id 5 and number " 12 " gives "ORDERS512.xml".
            string pattern = @"%(\w+)%";
            string res = String.Empty;
            int prevPos = 0;
            foreach (Match match in Regex.Matches(mask, pattern))
            {
                // Copies the plain text before this token and moves prevPos to the token's start,
                // so adding match.Length below skips the whole token.
                if (match.Index > prevPos)
                {
                    res += mask.Substring(prevPos, match.Index - prevPos);
                    prevPos = match.Index;
                }

                switch (match.Groups[1].Value)
                {
                    case "DocType":
                        res += docInf.DocumentType;
                        break;
                    case "DocNumber":
                        res += docInf.DocumentNumber.Trim();
                        break;
                    case "DocDate":
                        // Takes the first ten characters, parses them in the current culture with
                        // Convert.ToDateTime and rewrites them as yyyy-MM-dd. A date that is null
                        // or shorter than ten characters throws.
                        res += Convert.ToDateTime(docInf.DocumentDate.Substring(0, 10)).ToString("yyyy-MM-dd");
                        break;
                    case "ReceivedDate":
                        res += sendTime.ToString("yyyy-MM-dd");
                        break;
                    case "FileID":
                        res += fileId.ToString();
                        break;
                    case "TrackingID":
                        res += docInf.TrackingID;
                        break;
                    case "PartnerIln":
                        res += docInf.PartnerIln;
                        break;
                    case "PartnerName":
                        res += relation.PartnerName;
                        break;
                    case "Direction":
                        res += relation.Direction;
                        break;
                    case "GUID":
                        res += Guid.NewGuid().ToString();
                        break;                    
                    default:
                        res += "%" + match.Groups[1].Value + "%";
                        break;
                }
                prevPos += match.Length;
            }

            if (prevPos + 1 <= mask.Length)
                res += mask.Substring(prevPos, mask.Length - prevPos);

            // Values are inserted raw, so the finished name goes through ChangeUnresolvedSymbols,
            // which turns a number such as "A/1" into "A_1".
            return ChangeUnresolvedSymbols(res);
        }

        public static void PackagingErrorToZipArchive(string fullFileName, Exception e, byte[][] data = null)
        {
            // Replaces any existing archive with one holding ErrorDescription.xml, which contains
            // the exception's detailed text. Each data buffer becomes an entry named by its
            // 1-based position ("1", "2", ...). With null data, only the description is written.
            if (File.Exists(fullFileName))
                File.Delete(fullFileName);
            using (var zip = new ZipFile())
            {
                zip.AddEntry("ErrorDescription.xml", e.ToDetailedString());
                if (!(data is null))
                {
                    int fileNumber = 0;
                    foreach (var bf in data)
                    {
                        fileNumber++;
                        zip.AddEntry(fileNumber.ToString(), bf);
                    }
                }
                zip.Save(fullFileName);
            }
        }

        /// <summary>
        ///     Десериализация объекта
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static T Deserialize<T>(XmlDocument doc) where T : new()
        {
            // Parses the document's full XML text with XmlSerializer. On any failure the error is
            // logged and a new T() is returned, so callers can't tell a failed parse from an empty
            // object.
            try
            {
                var xmlSerializer = new XmlSerializer(typeof(T));
                using (var reader = new StringReader(doc.OuterXml))
                {
                    return (T)xmlSerializer.Deserialize(reader);
                }
            }
            catch (Exception e)
            {
                Logger.Error("Ошибка создания обьекта. ", e);
            }

            return new T();
        }

        /// <summary>
        ///     Сериализация объекта
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fileName"></param>
        /// <param name="obj"></param>
        public static void Serialize<T>(string fileName, T obj)
        {
            // Writes obj as XML to fileName, replacing its content. Exceptions are logged and
            // swallowed, so the caller never sees a failed write.
            try
            {
                var xmlSerializer = new XmlSerializer(typeof(T));
                using (TextWriter writer = new StreamWriter(fileName))
                {
                    xmlSerializer.Serialize(writer, obj);
                }
            }
            catch (Exception e)
            {
                Logger.Error("Ошибка создания xml. ", e);
            }
        }
        

        public static void SaveErrorXml(string error, string fileName, string directory)
        {
            var doc = new XDocument(new XElement(ErrorSend));
            if (doc.Root != null)
            {
                doc.Root.Add(new XElement(FileName, fileName));
                doc.Root.Add(new XElement(Error, error));
            }

            // fileName is relative to directory. The file is moved into the ErrorSent subfolder,
            // which is created if absent, before the report is written there.
            var errorSentDir = Path.Combine(directory, ErrorSent);
            Directory.CreateDirectory(errorSentDir);

            MoveFile(Path.Combine(directory, fileName), Path.Combine(errorSentDir, Path.GetFileName(fileName)), true);
            // The report name drops the last four characters of fileName, which assumes a dot and
            // a three-letter extension: "order.xml" gives "order_ErrorSent.xml".
            doc.Save(Path.Combine(errorSentDir,fileName.Substring(0, fileName.Length - 4) + "_ErrorSent.xml"));
            
            Logger.Error(error, new Exception(error));
        }

       #endregion

       private const string Error = "Error";
       private const string ErrorSent = "ErrorSent";
       private const string ErrorSend = "ErrorSend";
       private const string FileName = "FileName";
    }
}
