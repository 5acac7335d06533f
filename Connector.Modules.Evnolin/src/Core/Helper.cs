/*
 * Static helpers for the module. They fill combo boxes from enum values with readable labels and
 * dispose of processed aperak files: a file is deleted on success, kept for retry within two days,
 * and after that moved into an ERROR subfolder. They also write settings to XML, insert the buyer
 * signer block into a ticket's XML, and check a deserialized aperak for required fields.
 * BindEnumToCombobox takes labels from GetDescription first, and ProcessResult hands expired files
 * to MoveFileUnderProcessingError. Failures are reported through Logger rather than rethrown,
 * except where noted.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Connector.Common;
using Connector.Common.UpdAcceptInfo;
using Connector.Modules.Evnolin.Core.Aperaks;
using Syletro.Eds.Api;
using Syletro.Eds.Core;
using Sphere.Shared.Core;
using StatusMessage = Connector.Modules.Evnolin.Core.Aperaks.StatusMessage;

#endregion

namespace Connector.Modules.Evnolin.Core
{
    public static class Helper
    {
        private const string AcceptancePerson = "СвЛицПрин";
        private const string BuyerRepresentative = "РабОргПок";
        private const string DescriptionDeal = "Лицо, совершившее сделку, операцию";
        private const string DescriptionDealDecor = "Лицо, совершившее сделку, операцию и ответственное за ее оформление";
        private const string DescriptionDecor = "Лицо, ответственное за оформление свершившегося события";
        private const string DescriptionIndividual = "Индивидуальный предприниматель";
        private const string DescriptionOrganization = "Юридическое лицо";
        private const string FirstName = "Имя";
        private const string FullName = "ФИО";
        private const string LastName = "Фамилия";
        private const string MiddleName = "Отчество";
        /// <summary>
        /// An empty URI makes CreateNode build elements with no namespace.
        /// </summary>
        private const string NamespaceUri = "";
        /// <summary>
        /// Node type text that XmlDocument.CreateNode accepts for element nodes.
        /// </summary>
        private const string NodeType = "element";
        private const string Order = "ОснПолн";
        private const string OrderValue = "Должностные обязанности";
        private const string PostOfTrusted = "Должность";
        /// <summary>
        /// Name of the subfolder, inside the failed file's own folder, that failed files are moved
        /// into.
        /// </summary>
        private const string ProcessingError = "ERROR";
        /// <summary>
        /// The leading // matches the parent anywhere in the document; if it is absent, UpdateTitle
        /// builds the new block but never attaches it.
        /// </summary>
        private const string Xpath = "//СодФХЖ4/СвПрин";

        /// <summary>
        /// T must be an enum type, or Enum.GetValues throws. Only values contained in supported are
        /// bound. The item whose name text equals selection is selected afterwards.
        /// </summary>
        public static void BindEnumToCombobox<T>(this ComboBox comboBox, string selection, HashSet<T> supported)
        {
            // Distinct collapses repeated values, since enum aliases sharing one number would
            // otherwise each produce an item.
            var list = Enum.GetValues(typeof(T))
                .Cast<T>()
                .Where(supported.Contains)
                .Distinct()
                .Select(value =>
                    new
                    {
                        Description = GetDescription(value) ?? (value.GetType().GetField(value.ToString()).GetCustomAttribute(typeof(DescriptionAttribute)) as DescriptionAttribute)?.Description ?? value.ToString(),
                        Value = value,
                    }
                )
                .ToList();
            // DisplayMember and ValueMember name the anonymous type's properties, so renaming
            // Description or Value silently breaks the binding.
            comboBox.DataSource = list;
            comboBox.DisplayMember = "Description";
            comboBox.ValueMember = "Value";

            // Matching uses the member name, e.g. "Organization", not its number. With duplicates
            // removed, at most one item matches. If none matches, the control keeps whatever item
            // binding selected.
            foreach (var n in list.Where(opts => opts.Value.ToString() == selection))
            {
                comboBox.SelectedItem = n;
            }
        }

        /// <summary>
        /// Moves an existing file into the ERROR subfolder of its own folder, under a name produced
        /// by CommonHelper.GetFreeFileName, and adds the source and target paths to the reason. For
        /// a missing file, it only records that the file was not found. Either way the reason is
        /// logged as an error.
        /// </summary>
        public static void MoveFileUnderProcessingError(string fullFileName, string reason)
        {
            var exists = File.Exists(fullFileName);
            if (exists)
            {
                var folder = Path.GetDirectoryName(fullFileName);
                var fileName = Path.GetFileName(fullFileName);
                // GetDirectoryName returns null for a root path; then the file is not moved and
                // only the reason is logged.
                if (folder != null)
                {
                    var corruptDoc = Path.Combine(folder, ProcessingError, fileName);
                    corruptDoc = CommonHelper.GetFreeFileName(corruptDoc);
                    File.Move(fullFileName, corruptDoc);
                    reason += $" [{fullFileName}], xml файл перемещён по адресу [{corruptDoc}]";
                }
            }
            else
            {
                reason += $" Файл не найден [{fullFileName}].";
            }

            // A placeholder exception routes the text to the error loggers; its message is
            // appended after the reason.
            Logger.Write(reason + ".", new Exception("Ошибка"));
        }

        /// <summary>
        /// On success the file is deleted. On failure it stays in place for another attempt until
        /// it is more than two days old by creation time, and is then moved aside. For example, a
        /// file created 47 hours ago is kept, while one created 49 hours ago is moved.
        /// </summary>
        public static void ProcessResult(bool result, string fullFileName)
        {
            if (result)
            {
                File.Delete(fullFileName);
                return;
            }

            var fileInfo = new FileInfo(fullFileName);
            // Both sides are local time; the boundary case, exactly two days old, still counts as
            // retryable.
            if (fileInfo.CreationTime.AddDays(2) >= DateTime.Now)
            {
                return;
            }

            MoveFileUnderProcessingError(fullFileName, "Аперак создан более 2 суток назад, повторной попытки обработки не будет.");
        }

        /// <summary>
        /// Overwrites the file at settingsFilePath with the XML form of settings. Any error is only
        /// logged, so the caller gets no signal that saving failed.
        /// </summary>
        public static void SaveSettings(EvnolinSettings settings, string settingsFilePath)
        {
            try
            {
                using (var w = new StreamWriter(settingsFilePath))
                {
                    var x = new XmlSerializer(typeof(EvnolinSettings));
                    var s = new XmlSerializerNamespaces();

                    x.Serialize(w, settings, s);

                    Logger.Write("Настройки модуля сохранены успешно.");
                }
            }
            catch (Exception ex)
            {
                Logger.Write("Ошибка сохранения настроек в xml.", ex);
            }
        }

        /// <summary>
        /// Parses the ticket bytes, builds AcceptancePerson &gt; BuyerRepresentative &gt; FullName
        /// from userInfo, appends the result under the Xpath node and returns the re-saved bytes.
        /// Returns null if parsing or building throws.
        /// </summary>
        public static byte[] UpdateTitle(FileContent updTicket, User userInfo)
        {
            // These checks run outside the try, so anything they raise bypasses the logging
            // handler below.
            Ensure.NotNull(userInfo, nameof(userInfo));
            Ensure.NotNull(userInfo.Person, nameof(userInfo.Person));

            // Stays null unless every step below succeeds.
            byte[] updTicketByte = null;
            try
            {
                // Clearing the resolver on both the document and the reader stops external
                // resources referenced by the ticket from being fetched during parsing.
                var updTicketXmlDoc = new XmlDocument { XmlResolver = null };
                using (var memoryStr = new MemoryStream(updTicket.Content))
                {
                    using (var readerUpdXml = XmlReader.Create(memoryStr, new XmlReaderSettings { XmlResolver = null }))
                    {
                        updTicketXmlDoc.Load(readerUpdXml);
                    }
                }

                var parentNode = updTicketXmlDoc.SelectSingleNode(Xpath);
                var nodeAcceptancePerson = updTicketXmlDoc.CreateNode(NodeType, AcceptancePerson, NamespaceUri);
                var nodeBuyerRepresentative = updTicketXmlDoc.CreateNode(NodeType, BuyerRepresentative, NamespaceUri);
                var attributePostOfTrusted = updTicketXmlDoc.CreateAttribute(PostOfTrusted);
                // The signer's job title becomes the post attribute; the basis attribute is always
                // the fixed OrderValue text.
                attributePostOfTrusted.Value = userInfo.Title;
                nodeBuyerRepresentative.Attributes?.SetNamedItem(attributePostOfTrusted);
                var attributeOrder = updTicketXmlDoc.CreateAttribute(Order);
                attributeOrder.Value = OrderValue;
                nodeBuyerRepresentative.Attributes?.SetNamedItem(attributeOrder);


                var nodeFullName = updTicketXmlDoc.CreateNode(NodeType, FullName, NamespaceUri);
                var firstName = updTicketXmlDoc.CreateAttribute(FirstName);
                var lastName = updTicketXmlDoc.CreateAttribute(LastName);
                var middleName = updTicketXmlDoc.CreateAttribute(MiddleName);
                firstName.Value = userInfo.Person.FirstName;
                lastName.Value = userInfo.Person.LastName;
                middleName.Value = userInfo.Person.MiddleName;
                // Attributes serialize in insertion order, so the output reads last name, first
                // name, then middle name when one is present.
                nodeFullName.Attributes?.SetNamedItem(lastName);
                nodeFullName.Attributes?.SetNamedItem(firstName);

                // An empty or null middle name leaves the attribute out instead of writing it
                // empty.
                if (!string.IsNullOrEmpty(middleName.Value))
                {
                    nodeFullName.Attributes?.SetNamedItem(middleName);
                }

                nodeBuyerRepresentative.AppendChild(nodeFullName);
                nodeAcceptancePerson.AppendChild(nodeBuyerRepresentative);

                // If the Xpath node is missing, nothing is appended, yet the original document is
                // still saved and returned as a success.
                parentNode?.AppendChild(nodeAcceptancePerson);

                using (var memoryStr = new MemoryStream())
                {
                    updTicketXmlDoc.Save(memoryStr);
                    updTicketByte = memoryStr.ToArray();
                }
            }
            catch (Exception ex)
            {
                Logger.Write($"Ошибка обновление данных титула покупателя с updTicket.Filename [{updTicket.Filename}].", ex);
            }

            return updTicketByte;
        }

        /// <summary>
        /// Requires aperak and its DocumentProcessing to be non-null. Checks run in order, and the
        /// first failure logs a reason and returns false: the status must parse, StatusDate must be
        /// present and in the exact format, and a Comment must be given.
        /// </summary>
        public static bool ValidationAperak(StatusMessage aperak)
        {
            Logger.Write("Проверка аперака на наличие всех обязательных полей.");

            // Parsing ignores case, so "accept" yields Accept. Numeric text such as "1" is also
            // accepted by Enum.TryParse.
            if (!Enum.TryParse(aperak.DocumentProcessing.DocumentStatus, true, out AperakStatus aperakStatus))
            {
                Logger.Write($"В файле указан неизвестный статус [{aperak.DocumentProcessing.DocumentStatus}].");
                return false;
            }

            var statusDateStr = aperak.DocumentProcessing.StatusDate;
            if (string.IsNullOrEmpty(statusDateStr))
            {
                Logger.Write("В файле отсутствует StatusDate.");
                return false;
            }

            // ParseExact requires two-digit day and month and a four-digit year, so a value
            // without leading zeros fails.
            if (!DateTime.TryParseExact(statusDateStr,
                "dd.MM.yyyy",
                CultureInfo.InvariantCulture,
                DateTimeStyles.None,
                out var statusDate)
            )
            {
                Logger.Write($"В файле задан не верный формат даты [{statusDateStr}].");
                return false;
            }

            // Both statuses require a non-empty Comment; only the logged message differs.
            switch (aperakStatus)
            {
                case AperakStatus.Accept:
                    if (string.IsNullOrEmpty(aperak.DocumentProcessing.Comment))
                    {
                        Logger.Write("В файле отсутствует содержание операции.");
                        return false;
                    }
                    break;

                case AperakStatus.Error:
                    if (string.IsNullOrEmpty(aperak.DocumentProcessing.Comment))
                    {
                        Logger.Write("В файле отсутствует комментарий отклонения.");
                        return false;
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// Returns fixed labels for known SignerType and SignerRole members. Any other enum type,
        /// or an unlisted member, returns null so that BindEnumToCombobox falls back to attributes
        /// or names.
        /// </summary>
        private static string GetDescription<T>(T e)
        {
            var @enum = e as Enum;
            switch (@enum)
            {
                case SignerType type:
                    switch (type)
                    {
                        case SignerType.Individual:
                            return DescriptionIndividual;
                        case SignerType.Organization:
                            return DescriptionOrganization;
                        default:
                            return null;
                    }
                case SignerRole role:
                    switch (role)
                    {
                        case SignerRole.DealMaker:
                            return DescriptionDeal;
                        case SignerRole.DealDesigner:
                            return DescriptionDealDecor;
                        case SignerRole.Designer:
                            return DescriptionDecor;
                        default:
                            return null;
                    }
                default:
                    return null;
            }
        }
    }
}
