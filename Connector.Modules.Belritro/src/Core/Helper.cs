/*
 * Static utilities shared by the module's processors: directory checks, file search, moving failed
 * files into an ERROR subfolder, saving and loading the settings XML, validating a document card,
 * and adding a responsible-person block to a buyer title. Every method that logs goes through the
 * static Logger property, so it must be assigned before any of them is called.
 */
namespace Connector.Modules.Belritro.Core
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using Connector.Common;
    using Connector.Modules.Belritro.Settings;
    using Syletro.Eds.Api;
    using Sphere.Shared.Core;

    /// <summary>
    ///     Вспомогательный класс для типового кода
    /// </summary>
    [SuppressMessage("ReSharper", "ReturnTypeCanBeEnumerable.Global", Justification = "Оставляем return type List.")]
    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented",
        Justification = "Обработка курьером.")]
    public static class Helper
    {
        private const string NamespaceUri = "";
        private const string NodeType = "element";
        private const string ProcessingError = "ERROR";

        /// <summary>
        /// Node under which UpdateTitle appends the responsible-person block.
        /// </summary>
        private const string Xpath = "//СодФХЖ4/СвПрин";

        public static ILogger Logger { get; set; }

        /// <summary>
        /// Returns false only for a null or empty path. A missing directory is created, so true
        /// means the directory exists afterwards.
        /// </summary>
        public static bool CheckDirectory(string directory)
        {
            if (string.IsNullOrEmpty(directory))
            {
                Logger.Write($"Не удалось найти путь к папке: {directory}.");
                return false;
            }

            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            return true;
        }

        /// <summary>
        /// Moves the file into an ERROR subfolder beside it, under a name obtained from
        /// CommonHelper.GetFreeFileName. A file that does not exist is only logged and left alone.
        /// When GetDirectoryName returns null, just the reason is logged.
        /// </summary>
        public static void MoveFileUnderProcessingError(string fullFileName, string reason)
        {
            var sourceDir = Path.GetDirectoryName(fullFileName);
            var fileName = Path.GetFileName(fullFileName);
            if (sourceDir != null)
            {
                if (!File.Exists(fullFileName))
                {
                    Logger.Write($"Ошибка перемещения файла [{fullFileName}]. Файл не существует.");
                    return;
                }

                // GetFreeFileName creates the ERROR subfolder when it does not exist yet.
                var toMove = Path.Combine(sourceDir, ProcessingError, fileName);
                toMove = CommonHelper.GetFreeFileName(toMove);
                File.Move(fullFileName, toMove);
                // The reason is extended with both paths, so the log records where the file went.
                reason += $" [{fullFileName}], xml файл перемещён по адресу [{toMove}]";
            }

            Logger.Write($"{reason}.");
        }

        /// <summary>
        /// Overwrites the settings file with BelritroFileSettings only, passing an explicit
        /// namespaces object to the serializer. Any failure is logged and not rethrown.
        /// </summary>
        public static void SaveSettings(IBelritroSettings settings)
        {
            try
            {
                using var streamWriter = new StreamWriter(settings.FilePath);
                var serializer = new System.Xml.Serialization.XmlSerializer(typeof(BelritroFileSettings));
                var ns = new System.Xml.Serialization.XmlSerializerNamespaces();
                serializer.Serialize(streamWriter, settings.BelritroFileSettings, ns);
                Logger.Write("Настройки модуля сохранены успешно.");
            }
            catch (Exception e)
            {
                Logger.Write("Ошибка сохранения настроек в xml.", e);
            }
        }

        public static string[] SearchFiles(string directory, string extension)
        {
            // The pattern is "*" plus the extension with no dot, so "xml" becomes "*xml", which
            // matches any top-level file name ending in those letters.
            var fileNamePattern = "*" + extension;
            var files = Directory.GetFiles(directory, fileNamePattern, SearchOption.TopDirectoryOnly);
            Logger.Write(files.Any()
                ? $"Найдено файлов с расширением {fileNamePattern}: {files.Length}"
                : $"В папке {directory} файлов с расширением {fileNamePattern} не найдено.");

            return files;
        }

        /// <summary>
        /// Loads the title XML with external resolution disabled and builds СвЛицПрин containing
        /// РабОргПок. РабОргПок carries the position and ОснПолн attributes and a ФИО child holding
        /// last name, first name and, when non-empty, middle name. The block is appended under the
        /// XPath node, and the re-serialized bytes are returned. Any exception is logged and yields
        /// null.
        /// </summary>
        public static byte[] UpdateTitle(FileContent updTicket, User userInfo)
        {
            Ensure.NotNull(userInfo, nameof(userInfo));
            Ensure.NotNull(userInfo.Person, nameof(userInfo.Person));
            byte[]? result = null;
            try
            {
                var doc = new XmlDocument {XmlResolver = null};
                using (var stream = new MemoryStream(updTicket.Content))
                {
                    var readerSettings = new XmlReaderSettings {XmlResolver = null};

                    using (var reader = XmlReader.Create(stream, readerSettings))
                    {
                        doc.Load(reader);
                    }
                }

                var sellerTitle = doc.SelectSingleNode(Xpath);
                var responsiblePerson = doc.CreateNode(NodeType, "СвЛицПрин", NamespaceUri);

                //  РабОргПок
                var officialData = doc.CreateNode(NodeType, "РабОргПок", NamespaceUri);
                responsiblePerson.AppendChild(officialData);

                // Должность
                var position = doc.CreateAttribute("Должность");
                position.Value = userInfo.Title;

                officialData.Attributes?.SetNamedItem(position);

                // ОснПолн
                var powerBase = doc.CreateAttribute("ОснПолн");
                powerBase.Value = "Должностные обязанности";

                officialData.Attributes?.SetNamedItem(powerBase);

                // ФИО

                var personNode = doc.CreateNode(NodeType, "ФИО", NamespaceUri);

                var firstName = doc.CreateAttribute("Имя");
                var lastName = doc.CreateAttribute("Фамилия");
                var middleName = doc.CreateAttribute("Отчество");

                firstName.Value = userInfo.Person.FirstName;
                lastName.Value = userInfo.Person.LastName;
                middleName.Value = userInfo.Person.MiddleName;

                personNode.Attributes?.SetNamedItem(lastName);
                personNode.Attributes?.SetNamedItem(firstName);

                // Отчество не указываем, если его нет.
                if (!string.IsNullOrEmpty(middleName.Value))
                {
                    personNode.Attributes?.SetNamedItem(middleName);
                }

                officialData.AppendChild(personNode);

                // If the XPath finds nothing, the built block is discarded and the loaded document
                // is saved back without it.
                if (sellerTitle != null)
                {
                    sellerTitle.AppendChild(responsiblePerson);
                }

                using var memoryStream = new MemoryStream();
                doc.Save(memoryStream);
                result = memoryStream.ToArray();
            }
            catch (Exception e)
            {
                Logger.Write(
                    $"Ошибка обновление данных титула покупателя с updTicket.Filename [{updTicket.Filename}].",
                    e);
            }

            return result;
        }

        /// <summary>
        /// Throws a plain Exception naming the first missing field, checked in the order TypeCode,
        /// Number, Date. Date counts as missing when it equals default(DateTime).
        /// </summary>
        public static void VerificationCard(DocumentCard documentCard)
        {
            Ensure.NotNull(documentCard, nameof(documentCard));

            if (string.IsNullOrEmpty(documentCard.TypeCode))
            {
                throw new Exception("Элемент TypeCode не обнаружен или пустой");
            }

            if (string.IsNullOrEmpty(documentCard.Number))
            {
                throw new Exception("Элемент Number не обнаружен или пустой");
            }

            if (documentCard.Date == default)
            {
                throw new Exception("Элемент Date не обнаружен или пустой или заполнен неверно");
            }
        }

        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented",
            Justification = "Обработка курьером.")]
        public static IBelritroSettings LoadSettings(IClientWrapper clientWrapper)
        {
            // The settings file sits beside the executing assembly, under a fixed folder and then
            // a subfolder named after the account's ConnectorLogin, so each connector login keeps
            // its own file.
            var directory = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location)
                            ?? throw new InvalidOperationException();

            var path = Path.Combine(
                Path.Combine(Path.Combine(directory, "Courier"), clientWrapper.AccountConfigurations.ConnectorLogin),
                "BelritroFileSettings.xml");

            // On first load a missing file is written with default settings. An existing file that
            // deserializes to null also falls back to defaults, but the file is not rewritten.
            if (!File.Exists(path))
            {
                var settings = new BelritroSettings
                {
                    FilePath = path,
                    BelritroFileSettings = new BelritroFileSettings()
                };
                SaveSettings(settings);
                return settings;
            }

            return new BelritroSettings
            {
                FilePath = path,
                BelritroFileSettings = Utils.DeserializeFromFile<BelritroFileSettings>(path)
                                       ?? new BelritroFileSettings()
            };
        }
    }
}
