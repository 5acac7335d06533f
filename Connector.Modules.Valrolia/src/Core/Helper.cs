/*
 * Provides file-system and text utilities for document processing. ExternCopy, ExternMove and
 * GetFreeFileName find a free name by adding a counter, AddPrefixToFileName prepends tildes, and
 * GetFreePathName counts for folders; MoveToResultFolder builds on ExternMove. The remaining
 * methods serialize objects to XML, test or decode Base64 files, replace characters that Windows
 * file names do not allow, and classify error messages by code.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace Connector.Modules.Valrolia.Core
{
    /// <summary>
    /// Вспомогательный класс 
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// Moves an existing file out of the way by adding tildes until the name is free, which
        /// leaves the original name unused. With x.txt and ~x.txt present, x.txt is renamed to
        /// ~~x.txt. When the file does not exist, nothing happens.
        /// </summary>
        public static void AddPrefixToFileName(string fullFileName)
        {
            string firstFullFileName = fullFileName;
            while (File.Exists(fullFileName))
            {
                var directoryName = Path.GetDirectoryName(fullFileName);
                if (directoryName == null)
                    break;
                fullFileName = Path.Combine(directoryName,
                    "~" + Path.GetFileName(fullFileName));
            }
            if (fullFileName != firstFullFileName)
                File.Move(firstFullFileName, fullFileName);
        }
        /// <summary>
        /// Copies the text between matches and puts strReplacing in place of each backslash, slash,
        /// colon, asterisk, question mark, quote, angle bracket and bar. lengthOffset marks the
        /// first character not yet copied. For "a::b", the first match copies "a" and adds "_", the
        /// adjacent second match adds only "_", and the tail gives "a__b".
        /// </summary>
        public static string ChangeUnresolvedSymbols(string strIn, string strReplacing = "_")
        {
            var pattern = "[\\\\/:*?\"<>|]";
            var matches = Regex.Matches(strIn, pattern);
            var resultString = string.Empty;
            var lengthOffset = 0;
            foreach (Match match in matches)
            {
                if (match.Index > lengthOffset)
                {
                    resultString += strIn.Substring(lengthOffset, match.Index - lengthOffset);
                    lengthOffset = match.Index;
                }
                resultString += strReplacing;
                ++lengthOffset;
            }
            // Adds whatever follows the last match. The test equals lengthOffset < strIn.Length,
            // so nothing is added when the string ends in a replaced character.
            if (lengthOffset + 1 <= strIn.Length)
            {
                resultString += strIn.Substring(lengthOffset, strIn.Length - lengthOffset);
            }
            return resultString;
        }

        /// <summary>
        /// Копирование файла, с автоматической генерацией имени, если файл уже существует
        /// </summary>
        /// <param name="oldName">старое полное имя файла</param>
        /// <param name="newName">новое полное имя файла</param>
        /// <param name="rewrite">false- подобрать новое имя файла, true - перезаписать файл</param>
        public static void ExternCopy(string oldName, string newName, bool rewrite = false)
        {
            try
            {
                // With rewrite set, the old target is removed first, so Copy meets an existing
                // file only when rewrite is false.
                if (rewrite && File.Exists(newName)) File.Delete(newName);
                File.Copy(oldName, newName);
            }
            catch (IOException)
            {
                // Any IOException leads to renaming. The new name is the source's base name plus
                // "( n )" in the target's folder, so copying in\doc.xml to an existing out\doc.xml
                // gives out\doc( 1 ).xml, then ( 2 ) and so on.
                var count = 1;
                do
                {
                    var directoryName = Path.GetDirectoryName(newName);
                    var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(oldName);
                    if (directoryName != null && fileNameWithoutExtension != null)
                        newName = Path.Combine(directoryName,
                                     fileNameWithoutExtension) +
                                 string.Format("( {0} )", count++) + Path.GetExtension(oldName);
                } while (File.Exists(newName));

                File.Copy(oldName, newName);
            }
        }
        /// <summary>
        /// Безопасный перенос файла
        /// </summary>
        /// <param name="fullfilename">Старое полное имя файла</param>
        /// <param name="newFullFileName">Новое полное имя файла</param>
        public static string ExternMove(string fullfilename, string newFullFileName)
        {
            try
            {
                // A missing source is not an error: nothing moves, and the requested target name
                // is still returned.
                if (File.Exists(fullfilename))
                    File.Move(fullfilename, newFullFileName);
            }
            catch (DirectoryNotFoundException)
            {
                // DirectoryNotFoundException derives from IOException, so its handler must come
                // first. It creates the missing target folder and retries the move once.
                string newFileDirectory = Path.GetDirectoryName(newFullFileName);
                if (!Directory.Exists(newFileDirectory))
                {
                    Directory.CreateDirectory(newFileDirectory);
                }
                File.Move(fullfilename, newFullFileName);
            }
            catch (IOException)
            {
                // Any other IOException, such as an existing target, picks "name (n).ext" from the
                // source's name in the target folder, e.g. doc (1).xml, then doc (2).xml. The name
                // actually used is returned.
                var count = 1;
                do
                {
                    newFullFileName = Path.Combine(Path.GetDirectoryName(newFullFileName), Path.GetFileNameWithoutExtension(fullfilename)) + " (" + (count++) + ")" + Path.GetExtension(fullfilename);

                } while (File.Exists(newFullFileName));

                File.Move(fullfilename, newFullFileName);
            }

            return newFullFileName;
        }

        /// <summary>
        /// Проверка на ожидаемые исклюяения при обработке ошибки одного документа
        /// </summary>
        public static bool IsExpectedException(Exception ex)
        {
            // Matches codes as substrings of the message in the listed order and returns at the
            // first hit. A message that contains none of them gives false.
            var exceptionMessage = ex.Message;
            if (exceptionMessage.Contains("ER-10330"))
                return true; //Документ с id 202 не найден.

            if (exceptionMessage.Contains("Ошибка соединения:"))
                return false; //Ошибка соединения: Connection request was canceled by connection pool.

            if (exceptionMessage.Contains("ER-20000"))
                return false; //Пользователю с логином {0} не сопоставлена доступная роль библиотеке ЭДО Облако

            if (exceptionMessage.Contains("ER-20005"))
                return false; //Компания для клиента с логином {0} не найдена.

            if (exceptionMessage.Contains("ER-20006"))
                return true; //Не указан документ для подписания

            if (exceptionMessage.Contains("ER-20010"))
                return true; //При выполнении операции произошла ошибка

            if (exceptionMessage.Contains("ER-20121"))
                return true; //Согласие уже имеется

            return false;
        }

        /// <summary>
        /// Получить свободное имя файла
        /// </summary>
        /// <param name="dir"> запрос информации о папке </param>
        /// <param name="fileName"> запрос информации о файле </param>
        /// <returns> полное имя файла </returns>
        public static string GetFreeFileName(string dir, string fileName)
        {
            // Creates dir if needed, then returns dir\fileName or, when that is taken, the first
            // free "name (n).ext": with a.xml and a (1).xml present, the result is a (2).xml. The
            // name is only chosen, not reserved.
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            var res = Path.Combine(dir, fileName);
            if (File.Exists(res))
            {
                var count = 1;
                do
                {
                    res = Path.Combine(dir,
                          $"{Path.GetFileNameWithoutExtension(fileName)} ({count++}){Path.GetExtension(fileName)}");
                }
                while (File.Exists(res));
            }

            return res;
        }

        /// <summary>
        /// Получить свободное имя файла
        /// </summary>
        /// <param name="path"> запрос информации о файле </param>
        /// <returns> полное имя файла </returns>
        public static string GetFreePathName(string path)
        {
            // Folder version of the same idea. When path exists as a directory, it tries "name
            // (1)", "name (2)" and so on in the parent. The extension is dropped, so a folder v.1
            // becomes v (1).
            var res = path;
            if (Directory.Exists(res))
            {
                var count = 1;
                do
                {

                    res = Path.Combine(Path.GetDirectoryName(path), $"{Path.GetFileNameWithoutExtension(path)} ({count++})");
                }
                while (Directory.Exists(res));
            }

            return res;
        }

        public static void Serialize<T>(string fileName, T obj)
        {
            try
            {
                // Overwrites fileName. The empty prefix and namespace pair stops the serializer
                // from adding the xsi and xsd declarations. Errors are only logged, so callers
                // cannot tell that a write failed.
                var ser = new XmlSerializer(typeof(T));
                using (System.IO.TextWriter writer = new StreamWriter(fileName))
                {
                    var ns = new XmlSerializerNamespaces();
                    ns.Add(string.Empty, string.Empty);
                    ser.Serialize(writer, obj, ns);
                }
            }
            catch (Exception ex)
            {
                ValroliaLogger.Write("Ошибка создания xml. ", ex);

            }

        }

        public static bool CheckBase64(string fileSign)
        {
            bool res;
            // Only the decoding is guarded: an unreadable file throws to the caller, while text
            // that is not valid Base64 gives false.
            string text = File.ReadAllText(fileSign);
            try
            {
                Convert.FromBase64String(text);
                res = true;
            }
            catch
            {
                res = false;
            }
            return res;
        }

        public static byte[] ReadSqnFileContent(string path)
        {
            byte[] res;
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (FileStream fileStream = new FileStream(path, FileMode.Open))
                {
                    fileStream.CopyTo(memoryStream);
                }
                // Treats the file's bytes as ASCII Base64 text and returns the decoded bytes. Read
                // and decode errors propagate.
                res = Convert.FromBase64String(Encoding.ASCII.GetString(memoryStream.ToArray()));
            }
            return res;
        }

        public static void MoveToResultFolder(string folder, string fileName, bool isError)
        {
            // Uses folder\Sent, or folder\ErrorSent when isError, and creates it first. A name
            // clash is resolved by ExternMove's numbering, and a null fileName only creates the
            // folder.
            var sent = Path.Combine(folder, "Sent");
            if (isError)
                sent = Path.Combine(folder, "ErrorSent");
            if (!Directory.Exists(sent))
                Directory.CreateDirectory(sent);
            if (fileName != null)
                ExternMove(fileName, Path.Combine(sent, Path.GetFileName(fileName)));
        }
    }
}
