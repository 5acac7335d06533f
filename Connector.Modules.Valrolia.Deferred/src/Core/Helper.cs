/*
 * Shared static helpers for the module: per-login XML settings stored under a Courier folder
 * beside the executing assembly, XML export of any object, and moving processed files into
 * subfolders with a log entry. Every method reports through the static Logger, which must be
 * assigned before first use; ValroliaDeferredModule.OnLoad does this. LoadSettings calls
 * SaveSettings to create a missing file, and both writers log their failures instead of throwing.
 */
using Connector.Common;
using Connector.Modules.Valrolia.Deferred.Settings;
using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace Connector.Modules.Valrolia.Deferred.Core
{
    public static class Helper
    {
        #region Свойства

        /// <summary>
        /// Null until assigned; the methods here call it without a null check.
        /// </summary>
        public static ILogger Logger { get; set; }

        #endregion

        /// <summary>
        /// Settings file is &lt;assembly
        /// folder&gt;\Courier\&lt;login&gt;\ValroliaDeferredSettings.xml. A blank login returns
        /// defaults without touching disk. A missing file is created with defaults, where
        /// EnableProcess is false.
        /// </summary>
        public static IValroliaDeferredSettings LoadSettings(string connectorLogin)
        {
            if (!string.IsNullOrWhiteSpace(connectorLogin))
            {
                var settingsFilePath = SettingsFilePath(connectorLogin);

                // If SaveSettings fails, it logs the error itself and these defaults are still
                // returned.
                if (!File.Exists(settingsFilePath))
                {
                    var defaultSettings = new ValroliaDeferredSettings();
                    SaveSettings(defaultSettings, connectorLogin);
                    return defaultSettings;
                }

                Logger.Write($"Настройки модуля файл {settingsFilePath}.");
                // A null result from the deserializer falls back to defaults, so this method never
                // returns null.
                return Utils.DeserializeFromFile<ValroliaDeferredSettings>(settingsFilePath) ??
                       new ValroliaDeferredSettings();
            }

            return new ValroliaDeferredSettings();
        }

        private static string SettingsFilePath(string connectorLogin)
        {
            string courierDir =
                Path.Combine(
                    Path.GetDirectoryName(
                        Assembly.GetExecutingAssembly().Location) ??
                                 throw new InvalidOperationException(),
                    "Courier");
            return Path.Combine(Path.Combine(courierDir, connectorLogin), "ValroliaDeferredSettings.xml");
        }

        /// <summary>
        /// Перемещает файл в заранее подготовленную папку.
        /// </summary>
        /// <param name="fullFileName">Полное имя файла</param>
        /// <param name="folder">Папка в которую перемещается</param>
        /// <param name="reason">Описание причины перемещения файла</param>
        public static void MoveFileUnderProcessing(string fullFileName, string folder, string reason)
        {
            // The target is a subfolder next to the file, e.g. <day>\a.xml goes to
            // <day>\Processed\a.xml. GetFreeFileName creates that subfolder when it is missing.
            var filePath = Path.GetDirectoryName(fullFileName);
            // A missing file or a path without a directory moves nothing, but the reason is still
            // logged below.
            if (filePath != null && File.Exists(fullFileName))
            {
                var fileName = Path.GetFileName(fullFileName);
                var newPath = Path.Combine(filePath, folder, fileName);
                newPath = CommonHelper.GetFreeFileName(newPath);
                File.Move(fullFileName, newPath);
                // The separating space is added only for a non-empty reason, so an empty reason
                // leaves just the move message.
                reason =
                    $"{reason}{(string.IsNullOrEmpty(reason) ? string.Empty : " ")}{fullFileName} файл перемещён по адресу {newPath}";
            }

            Logger.Write($"{reason}.");
        }

        /// <summary>
        /// Функция записи настроек модуля.
        /// </summary>
        public static void SaveSettings(IValroliaDeferredSettings settings, string connectorLogin)
        {
            // Any failure is logged and swallowed, so callers cannot tell whether the file was
            // written.
            try
            {
                using (var stream = new StreamWriter(SettingsFilePath(connectorLogin)))
                {
                    // The serializer is built for the concrete ValroliaDeferredSettings type, so a
                    // settings object of another type fails here and is logged.
                    var xmlSerializer = new XmlSerializer(typeof(ValroliaDeferredSettings));
                    // No prefix mapping is added, unlike Serialize, so the default xsi and xsd
                    // declarations stay on the root element.
                    var namespaces = new XmlSerializerNamespaces();
                    xmlSerializer.Serialize(stream, settings, namespaces);
                    Logger.Write("Настройки модуля сохранены успешно.");

                }
            }
            catch (Exception ex)
            {
                Logger.Write("Ошибка сохранения настроек в xml.", ex);
            }
        }

        /// <summary>
        /// Сериализует объект в XML-файл.
        /// </summary>
        public static void Serialize<T>(string fullFileName, T obj)
        {
            // Errors are logged and swallowed, so the caller gets no signal when the file was not
            // written.
            try
            {
                var serializer = new XmlSerializer(typeof(T));
                using (TextWriter textWriter = new StreamWriter(fullFileName))
                {
                    var ns = new XmlSerializerNamespaces();

                    // Mapping the empty prefix to the empty namespace keeps the xsi and xsd
                    // declarations off the root element.
                    ns.Add(string.Empty, string.Empty);

                    serializer.Serialize(textWriter, obj, ns);
                    Logger.Write($"Создан файл {fullFileName}.");
                }
            }
            catch (Exception ex)
            {
                Logger.Write("Ошибка создания xml.", ex);
            }
        }
    }
}
