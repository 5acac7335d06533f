/*
 * Helpers used by DuckbillProcess: moving a failed reply file into a ProcessingError subfolder,
 * writing settings XML, adding an accepting-person block to a generated UPD buyer title, and
 * checking an Aperak's fields before use. The string constants are the XPath, element and
 * attribute names that UpdateTitle writes into the title. Errors in saving and in title editing
 * are logged rather than thrown, so callers learn of them only through the log or a null result.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Connector.Common;
using Connector.Modules.Duckbill.UI;
using Syletro.Eds.Api;

namespace Connector.Modules.Duckbill.Core
{
    /// <summary>
    /// Класс расширения.
    /// </summary>
    public static class Extensions
    {
        private const string ProcessingError = "ProcessingError";
        /// <summary>
        /// The new block is appended under the first node this XPath matches; any further matches
        /// are ignored.
        /// </summary>
        private const string Xpath = "//СодФХЖ4/СвПрин";
        private const string AcceptancePerson = "СвЛицПрин";
        private const string BuyerRepresentative = "РабОргПок";
        private const string PostOfTrusted = "Должность";
        private const string Order = "ОснПолн";
        private const string OrderValue = "Должностные обязанности";
        private const string FullName = "ФИО";
        private const string FirstName = "Имя";
        private const string LastName = "Фамилия";
        private const string MiddleName = "Отчество";
        /// <summary>
        /// With an empty namespace URI and the "element" node type, CreateNode makes plain elements
        /// that are in no namespace.
        /// </summary>
        private const string NamespaceUri = "";
        private const string NodeType = "element";

        /// <summary>
        /// Перемещение файла в папку с ошибкой обработки.
        /// </summary>
        /// <param name="fullFileName">Полный путь файла.</param>
        /// <param name="reason">Результаты ошибки.</param>
        public static void MoveFileUnderProcessingError(this string fullFileName, string reason)
        {
            // A file dir/x.xml is moved to dir/ProcessingError/x.xml, or to whatever name
            // CommonHelper.GetFreeFileName returns for that path.
            string fileDirectoryPath = Path.GetDirectoryName(fullFileName);
            string fileName = Path.GetFileName(fullFileName);
            // When GetDirectoryName returns null, as for a root path, the file is not moved and
            // only the bare reason is logged.
            if (fileDirectoryPath != null)
            {
                // A file that no longer exists is reported, and the reason itself is not logged.
                if (!File.Exists(fullFileName))
                {
                    Logger.Write($"Ошибка перемещения файла [{fullFileName}]. Файл не существует.");
                    return;
                }

                string pathMove = Path.Combine(fileDirectoryPath, ProcessingError, fileName);

                pathMove = CommonHelper.GetFreeFileName(pathMove);
                File.Move(fullFileName, pathMove);
                // The reason is extended with both paths only after the move has happened.
                reason += $" [{fullFileName}], xml файл перемещён по адресу [{pathMove}]";
            }

            Logger.Write(reason + ".");
        }

        /// <summary>
        /// Сохранение параметров модуля в xml файл.
        /// </summary>
        /// <param name="settings">Параметры модуля.</param>
        /// <param name="settingPath">Путь файла для сохранения.</param>
        public static void SaveSettings(this DuckbillSettings settings, string settingPath)
        {
            try
            {
                // StreamWriter overwrites any existing file at this path.
                using (var writer = new StreamWriter(settingPath))
                {
                    var ser = new XmlSerializer(typeof(DuckbillSettings));
                    // An empty namespace set stops the serializer from adding the default xsi and
                    // xsd declarations to the root element.
                    var ns = new XmlSerializerNamespaces();
                    ser.Serialize(
                        writer,
                        settings,
                        ns);

                    Logger.Write("Настройки модуля сохранены успешно.");
                }
            }
            catch (Exception e)
            {
                // Failures are only logged; callers carry on as if the save had worked.
                Logger.Write("Ошибка сохранения настроек в xml.", e);
            }
        }

        /// <summary>
        /// Обновление титула покупателя.
        /// </summary>
        /// <param name="updTicket">Файл УПД.</param>
        /// <param name="userInfo">Инфо о пользователе.</param>
        /// <returns>Массив байт отредактированного титула покупателя.</returns>
        public static byte[] UpdateTitle(this FileContent updTicket, User userInfo)
        {
            byte[] updTitle = null;
            try
            {
                // External resolution is disabled on both the document and the reader, so outside
                // resources referenced by the title are not fetched during loading.
                var doc = new XmlDocument
                    { XmlResolver = null };

                using (var xmlStreamRu = new MemoryStream(updTicket.Content))
                using (var readerUpdTitle = XmlReader.Create(
                           xmlStreamRu,
                           new XmlReaderSettings { XmlResolver = null }))
                {
                    doc.Load(readerUpdTitle);
                }

                // If the XPath matches nothing, sodFhyNode is null and the new block is built but
                // never attached, so the title is saved without changes.
                var sodFhyNode = doc.SelectSingleNode(Xpath);
                var sodFhyNodeChild = doc.CreateNode(NodeType, AcceptancePerson, NamespaceUri);
                var rabOrgPok = doc.CreateNode(NodeType, BuyerRepresentative, NamespaceUri);
                sodFhyNodeChild.AppendChild(rabOrgPok);

                // Должность takes the user's job title, and ОснПолн takes the fixed duties text.
                var postOfTrusted = doc.CreateAttribute(PostOfTrusted);
                postOfTrusted.Value = userInfo.Title;
                rabOrgPok.Attributes?.SetNamedItem(postOfTrusted);

                var order = doc.CreateAttribute(Order);
                order.Value = OrderValue;
                rabOrgPok.Attributes?.SetNamedItem(order);

                var fullNameNode = doc.CreateNode(NodeType, FullName, NamespaceUri);
                var nameAttribute = doc.CreateAttribute(FirstName);
                var lastNameAttribute = doc.CreateAttribute(LastName);
                var middleNameAttribute = doc.CreateAttribute(MiddleName);
                nameAttribute.Value = userInfo.Person.FirstName;
                lastNameAttribute.Value = userInfo.Person.LastName;
                middleNameAttribute.Value = userInfo.Person.MiddleName;
                // The surname attribute is set before the first name, and the middle name
                // attribute is added only when it is non-empty.
                fullNameNode.Attributes?.SetNamedItem(lastNameAttribute);
                fullNameNode.Attributes?.SetNamedItem(nameAttribute);
                if (!string.IsNullOrEmpty(middleNameAttribute.Value))
                {
                    fullNameNode.Attributes?.SetNamedItem(middleNameAttribute);
                }

                rabOrgPok.AppendChild(fullNameNode);

                sodFhyNode?.AppendChild(sodFhyNodeChild);
                // The whole edited document is serialized back to bytes, which AcceptDocument puts
                // in place of the file content.
                using (var stream = new MemoryStream())
                {
                    doc.Save(stream);
                    updTitle = stream.ToArray();
                }
            }
            catch (Exception e)
            {
                Logger.Write(
                    $"Ошибка обновление данных титула покупателя [{updTicket.Filename}].",
                    e);
            }

            // Null when loading, editing or saving threw an exception.
            return updTitle;
        }

        /// <summary>
        /// Валидация аперака.
        /// </summary>
        /// <param name="aperak">Аперак.</param>
        /// <returns>Признак валидации.</returns>
        public static bool ValidationAperak(this Aperak aperak)
        {
            // Checks run in this order; the first failure logs its reason and returns false, and
            // ProccessAperaks then leaves the file in place.
            if (string.IsNullOrEmpty(aperak.FileName))
            {
                Logger.Write("В файле не указано наименование документа.");
                return false;
            }

            // This TryParse overload is case-sensitive, so "accept" fails while "Accept" passes;
            // numeric strings also parse.
            if (!Enum.TryParse<AperakType>(aperak.Result, out var type))
            {
                Logger.Write($"В файле указан неизвестный статус - [{aperak.Result}].");
                return false;
            }

            if (string.IsNullOrEmpty(aperak.AcceptDate))
            {
                Logger.Write("В файле отсутствует \"AcceptDate\".");
                return false;
            }

            // AcceptDate must match FormatDate exactly: a four-digit year, a two-digit month and a
            // two-digit day, separated by hyphens.
            if (!DateTime.TryParseExact(
                    aperak.AcceptDate,
                    DuckbillSettings.FormatDate,
                    CultureInfo.InvariantCulture,
                    DateTimeStyles.None,
                    out _))
            {
                Logger.Write($"В файле задан не верный формат даты [{aperak.AcceptDate}].");
                return false;
            }

            // Only a rejection needs a comment, because the comment becomes the clarification
            // text; an accept may leave it out.
            if (type == AperakType.Reject && string.IsNullOrEmpty(aperak.TextComment))
            {
                Logger.Write("В файле отсутствует комментарий отклонения.");
                return false;
            }

            if (string.IsNullOrEmpty(aperak.Signer))
            {
                Logger.Write("В файле отсутствует ФИО подписанта.");
                return false;
            }

            return true;
        }
    }
}
