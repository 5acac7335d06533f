/*
 * Static helpers for the module's file handling and validation: making sure folders exist, listing
 * files by extension, moving a processed file into a subfolder beside it, writing settings to XML
 * and checking a status message's required fields. The methods share no state except one compiled
 * regex. MoveFileUnderProcessing and SaveSettings catch every exception and only log it.
 * CheckDirectory and ValidationAperak report problems by returning false. SearchFiles and
 * GetFreeFileName let file-system exceptions reach the caller.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

using Connector.Modules.Fennorex.Core.Aperak;

namespace Connector.Modules.Fennorex.Core
{
    public static class Helper
    {
        /// <summary>
        /// Compiled once for the process; it matches any single character from the platform's
        /// invalid file-name set, such as ':' or '*' on Windows.
        /// </summary>
        public static readonly Regex IllegalFilenameCharsRegex =
                    new Regex($"[{Regex.Escape(new string(Path.GetInvalidFileNameChars()))}]", RegexOptions.Compiled);

        /// <summary>
        /// Returns false, after logging, only for a null or empty path; any other path is created
        /// when missing and yields true, while errors from CreateDirectory, such as a malformed
        /// path, are thrown rather than turned into false.
        /// </summary>
        public static bool CheckDirectory(string directory)
        {
            if (string.IsNullOrEmpty(directory))
            {
                Logger.Write("Не удалось найти путь к папке: " + directory + ".");
                return false;
            }

            if (!Directory.Exists(directory))
            {
                // Missing parent folders are created as well.
                Directory.CreateDirectory(directory);
            }

            return true;
        }

        /// <summary>
        /// Переместить файл в соответствии с результатом обработки.
        /// </summary>
        /// <param name="fullFileName">Полное имя файла.</param>
        /// <param name="folder">Каталог.</param>
        /// <param name="processingResult">Результат обработки.</param>
        public static void MoveFileUnderProcessing(string fullFileName, string folder, string processingResult)
        {
            // Every branch sets this text, so exactly one log line is written at the end whatever
            // the outcome.
            string resultMove;
            try
            {
                if (File.Exists(fullFileName))
                {
                    var directoryPath = Path.GetDirectoryName(fullFileName);
                    var fileName = Path.GetFileName(fullFileName);
                    // GetDirectoryName returns null for a root path, so the file cannot be placed
                    // relative to its own folder.
                    if (directoryPath != null)
                    {
                        // The target folder is relative to the file's own folder, so "C:\in\a.xml"
                        // with folder "Done" becomes "C:\in\Done\a.xml"; if folder is an absolute
                        // path, Path.Combine discards the earlier parts.
                        var newPath = Path.Combine(directoryPath, folder, fileName);
                        newPath = Common.CommonHelper.GetFreeFileName(newPath);
                        // The target subfolder is not created here; if it is missing, File.Move
                        // throws and the catch below logs the failure.
                        File.Move(fullFileName, newPath);
                        resultMove = $"Файл [{fullFileName}] перемещен. Новое расположение [{newPath}].";
                    }
                    else
                    {
                        resultMove = $"Не удалось переместить файл [{fullFileName}] в папку [{folder}]. Не определено исходное расположение.";
                    }
                }
                else
                {
                    resultMove = $"Файл [{fullFileName}] не найден для перемещения.";
                }
            }
            catch (Exception e)
            {
                // The caller gets no return value or exception, so the log is the only record of a
                // failed move.
                resultMove = $"Не удалось переместить файл [{fullFileName}] в папку [{folder}]. Ошибка перемещения: {e.Message}";
            }

            // The caller's processing outcome prefixes the move result on the same log line.
            Logger.Write($"{processingResult} {resultMove}");
        }

        /// <summary>
        /// Сохранение настроек в xml.
        /// </summary>
        /// <param name="settings">Экземпляр со значениями настроек.</param>
        /// <param name="settingsFilePath">Путь к настройкам.</param>
        public static void SaveSettings(FennorexSettings settings, string settingsFilePath)
        {
            try
            {
                // The writer overwrites any existing file, so a failure during serialization can
                // leave the settings file truncated or partly written.
                using (var writer = new StreamWriter(settingsFilePath))
                {
                    var serializer = new XmlSerializer(typeof(FennorexSettings));
                    var namespaces = new XmlSerializerNamespaces();
                    serializer.Serialize(writer, settings, namespaces);
                    // Success is logged only after Serialize has returned without an exception.
                    Logger.Write("Настройки модуля сохранены успешно.");
                }
            }
            catch (Exception e)
            {
                Logger.Write("Ошибка сохранения настроек в xml.", e);
            }
        }

        /// <summary>
        /// Поиск файлов определенного типа в указанном каталоге.
        /// </summary>
        /// <param name="directory">Расположение каталога.</param>
        /// <param name="extension">Расширение файла.</param>
        /// <returns>Массив полных имен найденных файлов.</returns>
        public static string[] SearchFiles(string directory, string extension)
        {
            // The extension is appended to the wildcard as given, so "xml" yields "*xml", which
            // matches "a.xml" and also "axml", while ".xml" yields "*.xml".
            var file = $"*{extension}";
            // Subfolders are not searched, and a missing directory throws; finding no files
            // returns an empty array.
            var files = Directory.GetFiles(directory, file, SearchOption.TopDirectoryOnly);
            Logger.Write(!files.Any() ? $"В папке {directory} файлов с расширением {file} не найдено." : $"Найдено файлов с расширением {file}: {files.Length}");
            return files;
        }

        /// <summary>
        /// Метод для проверки всех заполненных полей в аперак документе.
        /// </summary>
        /// <param name="aperak">Статусное сообщение.</param>
        /// <returns>True, если все обязательные поля заполнены, иначе false.</returns>
        public static bool ValidationAperak(StatusMessage aperak)
        {
            // The message and its DocumentProcessing must be non-null, because both are
            // dereferenced here without a check; the checks stop at the first failure.
            Logger.Write($"Проверка аперака на наличие всех обязательных полей. Номер документа статусного сообщения: [{aperak.DocumentNumber}].");
            // Parsing ignores case, so "accept" gives Accept; a null status fails, and a numeric
            // string parses even when it names no member.
            if (!Enum.TryParse(aperak.DocumentProcessing.DocumentStatus, true, out AperakType status))
            {
                Logger.Write($"В файле указан неизвестный статус [{aperak.DocumentProcessing.DocumentStatus}].");
                return false;
            }

            var dateStr = aperak.DocumentProcessing.StatusDate;
            if (string.IsNullOrEmpty(dateStr))
            {
                Logger.Write("В файле отсутствует StatusDate.");
                return false;
            }

            // Only the exact pattern with invariant culture passes, meaning a two-digit day and
            // month and a four-digit year separated by dots, so a single-digit day fails; the
            // parsed value is discarded.
            if (!DateTime.TryParseExact(dateStr, FennorexSettings.FormatDate, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out _))
            {
                Logger.Write($"В файле задан не верный формат даты [{dateStr}].");
                return false;
            }

            // A comment is required only for Accept and Error; other valid statuses pass without
            // one.
            switch (status)
            {
                case AperakType.Accept:
                case AperakType.Error:
                    if (string.IsNullOrEmpty(aperak.DocumentProcessing.Comment))
                    {
                        Logger.Write("В файле отсутствует комментарий.");
                        return false;
                    }

                    break;
            }

            return true;
        }

        /// <summary>
        /// Получить свободное имя файла, чтобы не перезаписать.
        /// </summary>
        /// <param name="dir">Каталог.</param>
        /// <param name="fileName">Имя файла.</param>
        /// <returns>Доступное имя файла.</returns>
        public static string GetFreeFileName(string dir, string fileName)
        {
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            // Numbering starts at 1, and each candidate is built from the original name, so if
            // "a.xml" and "a (1).xml" both exist the result is "a (2).xml".
            var i = 1;
            var filePath = Path.Combine(dir, fileName);

            while (File.Exists(filePath))
            {
                filePath = Path.Combine(dir, string.Format("{0} ({1}){2}", Path.GetFileNameWithoutExtension(fileName), i++, Path.GetExtension(fileName)));
            }

            return filePath;
        }
    }
}
