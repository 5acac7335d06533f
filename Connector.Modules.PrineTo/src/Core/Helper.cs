namespace Connector.Modules.PrineTo.Core
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;
    using System.Xml.XPath;

    using Connector.Common;
    using Connector.Modules.PrineTo.Core.Aperak;
    using Syletro.Eds.Api;

    using Sphere.Shared.Core;

    /// <summary> Вспомогательный класс. </summary>
    public static class Helper
    {
        /// <summary> Агент принимающий документы. </summary>
        private const string AcceptancePerson = "СвЛицПрин";
        /// <summary> Представитель покупателя. </summary>
        private const string BuyerRepresentative = "РабОргПок";
        /// <summary> Адрес в файле XmlData полувчателя. </summary>
        private const string Consignee = "грузополучатель";
        /// <summary> Имя. </summary>
        private const string FirstName = "Имя";
        /// <summary> ФИО. </summary>
        private const string FullName = "ФИО";
        /// <summary> Индицификатор. </summary>
        private const string Key = "Идентиф";
        /// <summary> Фамилия. </summary>
        private const string LastName = "Фамилия";
        /// <summary> Отчество. </summary>
        private const string MiddleName = "Отчество";
        /// <summary> Пространство имен. </summary>
        private const string NamespaceUri = "";
        /// <summary> Тип элемента. </summary>
        private const string NodeType = "element";
        /// <summary> Основание полномочий. </summary>
        private const string Order = "ОснПолн";
        /// <summary> Название поля содержащего номер заказа. </summary>
        private const string OrderNumber = "номер_заказа";
        /// <summary> Должностные обязанности. </summary>
        private const string OrderValue = "Должностные обязанности";
        /// <summary> Должность. </summary>
        private const string PostOfTrusted = "Должность";
        /// <summary> Имя папки для перемещения поврежденных файлов. </summary>
        private const string ProcessingError = "ERROR";
        /// <summary> Адрес УПД в Xml файле. </summary>
        private const string UcdInfo = "//Документ/СвКСчФ/ИнфПолФХЖ1";
        /// <summary> Адрес УПД в Xml файле. </summary>
        private const string UpdInfo = "//Документ/СвСчФакт/ИнфПолФХЖ1";
        /// <summary> Значение. </summary>
        private const string Value = "Значен";
        /// <summary> Адрес в Xml файле. </summary>
        private const string Xpath = "//СодФХЖ4/СвПрин";

        /// <summary> Перемещает файл в папку ERROR. </summary>
        /// <param name="fullFileName"> Путь к файлу. </param>
        /// <param name="reason"> Причина ошибки. </param>
        public static void MoveFileUnderProcessingError(string fullFileName, string reason)
        {
            // A missing file is not an error here: the reason is still logged, with the path
            // appended.
            if (File.Exists(fullFileName))
            {
                var directoryName = Path.GetDirectoryName(fullFileName);
                var fileName = Path.GetFileName(fullFileName);
                if (directoryName != null)
                {
                    // The ERROR folder sits next to the file; GetFreeFileName creates it when it is
                    // missing.
                    var processingErrorFullName = Path.Combine(directoryName, ProcessingError, fileName);
                    // GetFreeFileName keeps an earlier failed file with the same name from
                    // blocking the move.
                    processingErrorFullName = CommonHelper.GetFreeFileName(processingErrorFullName);
                    File.Move(fullFileName, processingErrorFullName);
                    // The log line is only extended when the file was actually moved, so it
                    // records both the old and the new path.
                    reason += $" [{fullFileName}], xml файл перемещён по адресу [{processingErrorFullName}]";
                }
            }
            else
            {
                reason += $" Файл не найден [{fullFileName}].";
            }

            Logger.Write(reason + ".");
        }

        /// <summary> Трансформирует файл документов. </summary>
        /// <param name="content"> Xml файл. </param>
        /// <param name="documentId"> Идентификатор документа. </param>
        /// <param name="documentTypeCode"> Тип документа </param>
        /// <param name="productsFolder"> Папка получателя. </param>
        /// <param name="servicesFolder"> Сервисная папка. </param>
        public static void SaveDocument(FileContent content, long documentId, string documentTypeCode, string productsFolder, string servicesFolder)
        {
            try
            {
                Ensure.NotNull(content, nameof(content));
                XDocument xDocument;
                // XmlResolver is null so that DTDs and external entities in incoming documents are
                // never fetched while parsing.
                using (var stream = new MemoryStream(content.Content))
                using (var xmlReader = XmlReader.Create(stream, new XmlReaderSettings { XmlResolver = null }))
                {
                    xDocument = XDocument.Load(xmlReader);
                }

                // The invoice block is tried first and the correction-invoice block second; a
                // document with neither goes straight to the services folder.
                var updRootElement = xDocument.XPathSelectElement(UpdInfo) ?? xDocument.XPathSelectElement(UcdInfo);
                // Path.Combine with one argument returns servicesFolder unchanged, so an empty
                // setting yields an empty path and the document is skipped.
                var file = updRootElement != null ? ReadTextInfo(updRootElement.Elements().ToList(), documentTypeCode, productsFolder, servicesFolder) : Path.Combine(servicesFolder);
                // An empty path means ReadTextInfo has already logged why no folder could be
                // chosen; nothing is written then.
                if (string.IsNullOrEmpty(file))
                {
                    Logger.Write($"Не удалось получить путь к файлу для документа {documentId}");
                    return;
                }

                if (!Directory.Exists(file))
                {
                    Directory.CreateDirectory(file);
                }

                // The document id is the file name, so a second download of the same id overwrites
                // the earlier file.
                var fullFileName = Path.Combine(file, documentId + ".xml");
                File.WriteAllBytes(fullFileName, content.Content);
                Logger.Write($"Документ с идентификатором {documentId} загружен: {fullFileName}");
            }
            catch (Exception ex)
            {
                // Every failure, including a null content, is logged and swallowed; the caller
                // gets no signal that the save failed.
                Logger.Write($"Ошибка сохранения файла с id [{documentId}] в директорию.", ex);
            }
        }

        /// <summary> Сохраняет параметры в файл конфигурации. </summary>
        /// <param name="settings"> Параметры. </param>
        /// <param name="settingsFilePath"> Путь к файлу конфигурации. </param>
        public static void SaveSettings(UI.PrineToSettings settings, string settingsFilePath)
        {
            try
            {
                // StreamWriter truncates the existing settings file before serialization starts,
                // so a failure midway can leave it empty or partial.
                using (var file = new StreamWriter(settingsFilePath))
                {
                    var xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(UI.PrineToSettings));
                    // An empty namespace set stops the serializer from writing the xsi and xsd
                    // declarations on the root.
                    var namespaces = new System.Xml.Serialization.XmlSerializerNamespaces();
                    xmlSerializer.Serialize(file, settings, namespaces);
                    Logger.Write($"Настройки модуля сохранены успешно.");
                }
            }
            catch (Exception ex)
            {
                Logger.Write($"Ошибка сохранения настроек в xml.", ex);
            }
        }

        /// <summary> Обновляет УПД с дополнительными реквизитами пользователя. </summary>
        /// <param name="updTicket"> УПД. </param>
        /// <param name="userInfo"> Пользователь. </param>
        public static byte[] UpdateTitle(FileContent updTicket, User userInfo)
        {
            // These checks run outside the try block, so null arguments reach the caller as
            // exceptions rather than a null result.
            Ensure.NotNull(userInfo, nameof(userInfo));
            Ensure.NotNull(userInfo.Person, "Person");
            Ensure.NotNull(updTicket, nameof(updTicket));

            byte[] result = null;
            try
            {
                var updtDocument = new XmlDocument { XmlResolver = null };
                using (var stream = new MemoryStream(updTicket.Content))
                using (var xmlReader = XmlReader.Create(stream, new XmlReaderSettings { XmlResolver = null }))
                {
                    updtDocument.Load(xmlReader);
                }

                // When the acceptance block is absent, the new nodes are built but never attached,
                // and the document is saved unchanged.
                var xmlNodePath = updtDocument.SelectSingleNode(Xpath);
                var acceptancePersonNode = updtDocument.CreateNode(NodeType, AcceptancePerson, NamespaceUri);
                var buyerRepresentativeNode = updtDocument.CreateNode(NodeType, BuyerRepresentative, NamespaceUri);
                acceptancePersonNode.AppendChild(buyerRepresentativeNode);
                var postAttribute = updtDocument.CreateAttribute(PostOfTrusted);
                postAttribute.Value = userInfo.Title;
                // Attributes on a freshly created element is never null; the null-conditional only
                // satisfies the nullable signature.
                buyerRepresentativeNode.Attributes?.SetNamedItem(postAttribute);

                var orderAttribute = updtDocument.CreateAttribute(Order);
                orderAttribute.Value = OrderValue;
                buyerRepresentativeNode.Attributes?.SetNamedItem(orderAttribute);

                var fullNameNode = updtDocument.CreateNode(NodeType, FullName, NamespaceUri);
                var firstNameAttribute = updtDocument.CreateAttribute(FirstName);
                var lastNameAttribute = updtDocument.CreateAttribute(LastName);
                var middleNameAttribute = updtDocument.CreateAttribute(MiddleName);
                firstNameAttribute.Value = userInfo.Person.FirstName;
                lastNameAttribute.Value = userInfo.Person.LastName;
                middleNameAttribute.Value = userInfo.Person.MiddleName;
                // The surname is set before the first name so that they appear in that order in
                // the output.
                fullNameNode.Attributes?.SetNamedItem(lastNameAttribute);
                fullNameNode.Attributes?.SetNamedItem(firstNameAttribute);
                // The patronymic is optional in the title, so it is left out entirely rather than
                // written as an empty attribute.
                if (!string.IsNullOrEmpty(middleNameAttribute.Value))
                {
                    fullNameNode.Attributes?.SetNamedItem(middleNameAttribute);
                }

                //// добавление элементов
                buyerRepresentativeNode.AppendChild(fullNameNode);

                if (xmlNodePath != null)
                {
                    xmlNodePath.AppendChild(acceptancePersonNode);
                }

                using (var memory = new MemoryStream())
                {
                    updtDocument.Save(memory);
                    result = memory.ToArray();
                }
            }
            catch (Exception e)
            {
                Logger.Write($"Ошибка обновление данных титула покупателя с updTicket.Filename [{updTicket.Filename}].", e);
            }

            // Null means the title could not be parsed or saved; the reason is in the log.
            return result;
        }

        /// <summary> Производит валидацию электронного сообщения о состоянии обработки электронного документа.
        /// На основе xsd файла: МОССКУД_Извещение о состоянии обработки электронного документа.xsd. </summary>
        /// <param name="aperak"> Сообщение с состояним документа. </param>
        /// <returns> Успех/Ошибка выполнения. </returns>
        public static bool ValidationAperak(StatusMessage aperak)
        {
            Ensure.NotNull(aperak, nameof(aperak));

            var documentId = aperak.DocumentId;
            // DocumentProcessing is not null-checked, so a message without that element throws
            // here instead of returning false.
            var documentStatus = aperak.DocumentProcessing.DocumentStatus;
            var statusDate = aperak.DocumentProcessing.StatusDate;

            if (documentId == 0L)
            {
                Logger.Write($"В файле указан неверный \"{nameof(StatusMessage.DocumentId)}\" - [{documentId}].");
                return false;
            }

            // Parsing ignores case, and a numeric string such as "1" also parses, even to values
            // outside the enum.
            if (!Enum.TryParse(documentStatus, true, out AperakType aperakType))
            {
                Logger.Write($"В файле указан неверный \"DocumentStatus\" - [{documentStatus}].");
                return false;
            }

            if (string.IsNullOrEmpty(statusDate))
            {
                Logger.Write($"В файле отсутствует дата \"StatusDate\" - [{statusDate}].");
                return false;
            }

            // Only the exact day.month.four-digit-year form passes; a time part or single-digit
            // day is rejected.
            if (!DateTime.TryParseExact(statusDate, "dd.MM.yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out _))
            {
                Logger.Write($"В файле задан не верный формат даты \"StatusDate\" - [{statusDate}].");
                return false;
            }

            // Rejection and hold-for-clarification both need a comment explaining the reason.
            if (aperakType == AperakType.Error || aperakType == AperakType.Specify)
            {
                if (string.IsNullOrEmpty(aperak.DocumentProcessing.Comment))
                {
                    Logger.Write("В файле отсутствует комментарий отклонения.");
                    return false;
                }
            }

            // Acceptance needs the handover description element to be present and non-empty.
            if (aperakType == AperakType.Accept && string.IsNullOrEmpty(aperak.DocumentProcessing.HandoverDescription))
            {
                Logger.Write($"В файле отсутствует комментарий для принятия");
                return false;
            }

            return true;
        }

        /// <summary> В зависимости от типа УПД, получаем путь к папке. </summary>
        /// <param name="elements"> Ноды документа. </param>
        /// <param name="documentTypeCode"> Код типа документа. </param>
        /// <param name="productsFolder"> Папка с УПД. </param>
        /// <param name="servicesFolder"> Папка со служебными файлами. </param>
        /// <returns> Путь к папке. </returns>
        private static string ReadTextInfo(System.Collections.Generic.IReadOnlyCollection<XElement> elements, string documentTypeCode, string productsFolder, string servicesFolder)
        {
            // A correction invoice always goes to a consignee folder; any other type goes there
            // only when it carries an order number field.
            if (documentTypeCode != "UCD_CSF" && elements.FirstOrDefault(x => x.Attribute(Key)?.Value == OrderNumber) == null)
            {
                return servicesFolder;
            }

            var receiver = elements.FirstOrDefault(x => x.Attribute(Key)?.Value == Consignee);
            if (receiver == null)
            {
                Logger.Write("Не удалось найти поле [грузополучатель]");
                return string.Empty;
            }

            // The consignee value is used directly as a sub-folder name under the products folder.
            var path = receiver.Attribute(Value)?.Value;
            if (!string.IsNullOrEmpty(path))
            {
                var folder = Path.Combine(productsFolder, path);
                // Path.Combine returns the value itself when it is rooted, and ".." segments climb
                // out, so the combined path is checked after full resolution.
                if (!IsInsideFolder(productsFolder, folder))
                {
                    Logger.Write($"Значение поля [грузополучатель] указывает за пределы папки получателя: [{path}]");
                    return string.Empty;
                }

                return folder;
            }

            Logger.Write("Не удалось получить значение для поля [Значен]");
            return string.Empty;
        }

        /// <summary> Проверяет, что путь находится внутри базовой папки. </summary>
        /// <param name="baseFolder"> Базовая папка. </param>
        /// <param name="path"> Проверяемый путь. </param>
        /// <returns> Путь находится внутри базовой папки. </returns>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            var separator = Path.DirectorySeparatorChar.ToString();
            // An empty base folder is resolved against the process working directory.
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            // A trailing separator on both paths keeps a sibling folder such as "In2" from passing
            // as inside "In"; the base folder itself also passes.
            if (!basePath.EndsWith(separator, StringComparison.Ordinal))
            {
                basePath += separator;
            }

            var fullPath = Path.GetFullPath(path);
            if (!fullPath.EndsWith(separator, StringComparison.Ordinal))
            {
                fullPath += separator;
            }

            // The comparison ignores case, matching Windows file system behaviour.
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }
    }
}
