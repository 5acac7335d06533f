/*
 * Helpers for the status-file workflow. They move a failing input file into a ProcessingError
 * subfolder beside it and log why, write module settings as XML, add a buyer acceptance-person
 * block to a generated title's XML, and check an Aperak's required fields. Validate and
 * MoveFileUnderProcessingError share a FluentValidation ValidationResult, so the failures found by
 * Validate end up in the single log line written after the move.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Connector.Common;
using Connector.Modules.Ixnetor.UI;
using FluentValidation;
using FluentValidation.Results;
using Syletro.Eds.Api;
using Syletro.Eds.Core;
using User = Syletro.Eds.Api.User;

namespace Connector.Modules.Ixnetor.Core
{
    public static class Extensions
    {
        /// <summary>
        /// Element and attribute names and fixed values that UpdateTitle uses to build the
        /// acceptance-person fragment.
        /// </summary>
        private const string AcceptancePerson = "СвЛицПрин";
        private const string BuyerRepresentative = "РабОргПок";
        private const string FirstName = "Имя";
        private const string FullName = "ФИО";
        private const string LastName = "Фамилия";
        private const string MiddleName = "Отчество";
        /// <summary>
        /// An empty namespace URI makes CreateNode produce elements with no namespace.
        /// </summary>
        private const string NamespaceUri = "";
        private const string NodeType = "element";
        private const string Order = "ОснПолн";
        private const string OrderValue = "Должностные обязанности";
        private const string PostOfTrusted = "Должность";
        private const string ProcessingError = "ProcessingError";

        // ReSharper disable once InconsistentNaming
        private const string Xpath = "//СодФХЖ4/СвПрин";

        /// <summary>
        /// Adds one failure to validationResult in every case. A missing file gets a not-found
        /// failure and nothing is moved. An existing file is moved to the path returned by
        /// CommonHelper.GetFreeFileName for &lt;dir&gt;\ProcessingError\&lt;name&gt;. The whole
        /// result, including failures added earlier, is then logged once.
        /// </summary>
        public static void MoveFileUnderProcessingError(string fullFileName, ValidationResult validationResult)
        {
            var directory = Path.GetDirectoryName(fullFileName);
            var fileName = Path.GetFileName(fullFileName);

            if (!File.Exists(fullFileName))
            {
                validationResult.Errors.Add(new ValidationFailure(string.Empty,
                    $"Не найден файл {fullFileName} для перемещения."));
            }
            else
            {
                // GetFreeFileName creates the ProcessingError subfolder when it is missing.
                var path = Path.Combine(directory, ProcessingError, fileName);
                path = CommonHelper.GetFreeFileName(path);
                // Exceptions from File.Move are not caught here and reach the caller.
                File.Move(fullFileName, path);
                validationResult.Errors.Add(new ValidationFailure(string.Empty,
                    $"[{fullFileName}], xml файл перемещён по адресу [{path}]"));
            }

            // FluentValidation's ValidationResult.ToString joins the failure messages, so every
            // reason appears in this one entry.
            Logger.Write($"{validationResult}.");
        }

        /// <summary>
        /// Convenience overload for a single reason, such as an unreadable file or an unsupported
        /// document type.
        /// </summary>
        public static void MoveFileUnderProcessingError(string fullFileName, string reason)
        {
            var result = new ValidationResult(new List<ValidationFailure>
            {
                new ValidationFailure(string.Empty, reason)
            });

            MoveFileUnderProcessingError(fullFileName, result);
        }

        /// <summary>
        /// Overwrites settingPath with the serialized settings. Any failure, such as a missing
        /// directory, is only logged, so callers cannot tell whether the file was written.
        /// </summary>
        public static void SaveSettings(IxnetorSettings settings, string settingPath)
        {
            try
            {
                using var streamWriter = new StreamWriter(settingPath);

                var xmlSerializer = new XmlSerializer(typeof(IxnetorSettings));

                var namespaces = new XmlSerializerNamespaces();

                xmlSerializer.Serialize(streamWriter, settings, namespaces);
                Logger.Write("Настройки модуля сохранены успешно.");
            }
            catch (Exception e)
            {
                Logger.Write("Ошибка сохранения настроек в xml.", e);
            }
        }

        /// <summary>
        /// Loads the title XML with external resolution disabled and appends a СвЛицПрин/РабОргПок
        /// block under the first match of Xpath. That block holds the user's title, a fixed basis
        /// attribute and a ФИО child with the user's names. It returns the saved bytes. Any
        /// exception is logged and null is returned, including when Xpath matches nothing, because
        /// node is then null.
        /// </summary>
        public static byte[] UpdateTitle(FileContent updTicket, User userInfo)
        {
            byte[] result = null;

            try
            {
                var xmlDoc = new XmlDocument {XmlResolver = null};
                using (var ms = new MemoryStream(updTicket.Content))
                using (var xmlReader = XmlReader.Create(ms, new XmlReaderSettings {XmlResolver = null}))
                    xmlDoc.Load(xmlReader);

                //принявшей организации
                var node = xmlDoc.SelectSingleNode(Xpath);

                var newNode = xmlDoc.CreateNode(NodeType, AcceptancePerson, NamespaceUri);
                var newNodeSign = xmlDoc.CreateNode(NodeType, BuyerRepresentative, NamespaceUri);
                newNode.AppendChild(newNodeSign);

                var newAttr = xmlDoc.CreateAttribute(PostOfTrusted);
                newAttr.Value = userInfo.Title;
                newNodeSign.Attributes?.SetNamedItem(newAttr);

                var newAttr2 = xmlDoc.CreateAttribute(Order);
                newAttr2.Value = OrderValue;
                newNodeSign.Attributes?.SetNamedItem(newAttr2);

                var fio = xmlDoc.CreateNode(NodeType, FullName, NamespaceUri);

                var nameAtr = xmlDoc.CreateAttribute(FirstName);
                var lastNameAtr = xmlDoc.CreateAttribute(LastName);
                var middleNameAtr = xmlDoc.CreateAttribute(MiddleName);

                nameAtr.Value = userInfo.Person.FirstName;
                lastNameAtr.Value = userInfo.Person.LastName;
                middleNameAtr.Value = userInfo.Person.MiddleName;

                // Last and first name are always set; the middle name is added only when it is
                // non-empty.
                fio.Attributes?.SetNamedItem(lastNameAtr);
                fio.Attributes?.SetNamedItem(nameAtr);

                if (!string.IsNullOrEmpty(middleNameAtr.Value))
                {
                    fio.Attributes?.SetNamedItem(middleNameAtr);
                }

                newNodeSign.AppendChild(fio);
                // Attaching newNode only after its children are built means the fragment appears
                // in the document complete.
                node.AppendChild(newNode);

                using var ms2 = new MemoryStream();
                xmlDoc.Save(ms2);
                result = ms2.ToArray();
            }
            catch (Exception e)
            {
                Logger.Write($"Ошибка обновление данных титула покупателя [{updTicket.Filename}].", e);
            }

            return result;
        }

        /// <summary>
        /// Collects every failure instead of stopping at the first, so one log line lists them all.
        /// For example, an empty AcceptDate yields two failures: it is missing, and TryParseExact
        /// also fails on the empty string.
        /// </summary>
        public static ValidationResult Validate(this Aperak aperak)
        {
            var result = new ValidationResult();

            Logger.Write(
                $"Проверка аперака на наличие всех обязательных полей. Номер документа статусного сообщения: [{aperak.DocumentParentId}].");

            if (aperak.DocumentParentId == 0)
            {
                result.Errors.Add(new ValidationFailure(string.Empty, "В файле отсутствует id документа."));
            }

            // This overload is case-sensitive and accepts numeric strings. "accept" fails, "1"
            // parses to Reject, and an undefined number like "7" parses successfully and later
            // reaches the default branch in ProcessAperaks. When parsing fails, aperakType keeps
            // its default value Accept, so the reject-comment check below does not fire.
            if (!Enum.TryParse(aperak.Result, out AperakType aperakType))
            {
                result.Errors.Add(new ValidationFailure(string.Empty,
                    $"В файле указан неизвестный статус - [{aperak.Result}]."));
            }

            if (string.IsNullOrEmpty(aperak.AcceptDate))
            {
                result.Errors.Add(new ValidationFailure(string.Empty, "В файле отсутствует \"AcceptDate\"."));
            }

            // The exact pattern is IxnetorSettings.FormatDate (day.month.four-digit year), so
            // single-digit days without a leading zero fail.
            if (!DateTime.TryParseExact(aperak.AcceptDate, IxnetorSettings.FormatDate, CultureInfo.InvariantCulture,
                DateTimeStyles.None, out _))
            {
                result.Errors.Add(new ValidationFailure(string.Empty,
                    $"В файле задан не верный формат даты [{aperak.AcceptDate}]."));
            }

            if (aperakType == AperakType.Reject && string.IsNullOrEmpty(aperak.TextComment))
            {
                result.Errors.Add(new ValidationFailure(string.Empty, "В файле отсутствует комментарий отклонения."));
            }

            return result;
        }
    }
}
