/*
 * Static helpers for the status-file pass: finding and reading files, checking a status file and
 * its document, moving failed files into a ProcessingError folder beside them, saving settings,
 * and adding the receiving person's block to a buyer title. CheckCreateTimeAperak delays the move
 * until a file is more than two days old, while the other failure paths call
 * MoveFileUnderProcessingError directly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Connector.Common;
using Connector.Modules.Garrano.Core.Aperak;
using Ninject;
using Syletro.Eds.Api;
using Sphere.Shared.Core;

namespace Connector.Modules.Garrano.Core
{
    /// <summary>
    /// File handling, settings storage, validation and the buyer-title edit used by
    /// GarranoProccess.
    /// </summary>
    public static class Helper
    {
        #region Consts

        private const string AcceptancePerson = "СвЛицПрин";
        private const string BuyerRepresentative = "РабОргПок";
        private const string Fio = "ФИО";
        private const string FirstName = "Имя";
        private const string LastName = "Фамилия";
        private const string MiddleName = "Отчество";
        /// <summary>
        /// Empty, so every element created by UpdateTitle gets no namespace URI.
        /// </summary>
        private const string NamespaceUri = "";
        private const string NodeType = "element";
        private const string Order = "ОснПолн";
        private const string OrderValue = "Должностные обязанности";
        private const string PostOfTrusted = "Должность";
        private const string ProcessingError = "ProcessingError";
        /// <summary>
        /// UpdateTitle appends the new block under the first element this path finds anywhere in
        /// the title.
        /// </summary>
        private const string Xpath = "//СодФХЖ4/СвПрин";

        /// <summary>
        /// ValidationDocument rejects any type code not listed here. The match is case-sensitive.
        /// </summary>
        private static readonly HashSet<string> SupportedDocumentTypes = new HashSet<string>
        {
            "UPD_SF_DOP",
            "UCD_CSF_DIC",
            "PRICE_CATALOG",
        };

        #endregion

        /// <summary>
        /// Moves the file only when its creation time plus two days is earlier than now, both in
        /// local time. For example, a file created 49 hours ago is moved, while one created 47
        /// hours ago stays for another pass.
        /// </summary>
        public static void CheckCreateTimeAperak(string fullFileName, string reason)
        {
            FileInfo fileInfo = new FileInfo(fullFileName);
            if (fileInfo.CreationTime.AddDays(2) < DateTime.Now)
            {
                Helper.MoveFileUnderProcessingError(fullFileName, reason);
            }
        }

        /// <summary>
        /// When the reader returns null, the file is moved to ProcessingError and the null is still
        /// returned to the caller.
        /// </summary>
        public static StatusMessage DeserializeAperak(string fileName)
        {
            var aperakObject = Utils.DeserializeFromFile<StatusMessage>(fileName);

            if (aperakObject == null)
            {
                MoveFileUnderProcessingError(fileName, $"Не удалось прочитать XML файл.");
            }

            return aperakObject;
        }

        /// <summary>
        /// If the path has no directory part, nothing is moved and only the reason is logged. A
        /// file that no longer exists is logged and skipped. After a move, both paths are appended
        /// to the logged reason.
        /// </summary>
        public static void MoveFileUnderProcessingError(string fullFileName, string reason)
        {
            var path = Path.GetDirectoryName(fullFileName);
            var file = Path.GetFileName(fullFileName);
            if (path != null)
            {
                if (!File.Exists(fullFileName))
                {
                    Logger.Write($"Ошибка перемещения файла [{fullFileName}]. Файл не существует.");
                    return;
                }

                // The target is a ProcessingError subfolder beside the file. GetFreeFileName
                // creates that folder when it is missing.
                var processingError = Path.Combine(path, ProcessingError, file);
                processingError = CommonHelper.GetFreeFileName(processingError);
                File.Move(fullFileName, processingError);
                reason = $"{reason} [{fullFileName}], xml файл перемещён по адресу [{processingError}]";
            }

            Logger.Write($"{reason}.");
        }

        /// <summary>
        /// Overwrites the file with XML written with empty namespace declarations. Errors are
        /// logged and swallowed, so callers are not told whether the save worked.
        /// </summary>
        public static void SaveSettings(GarranoSettings settings, string settingsFilePath)
        {
            try
            {
                using (var stream = new StreamWriter(settingsFilePath))
                {
                    var serializer = new XmlSerializer(typeof(GarranoSettings));
                    var emptyNamespace = new XmlSerializerNamespaces();

                    serializer.Serialize(stream, settings, emptyNamespace);

                    Logger.Write("Настройки модуля сохранены успешно.");
                }
            }
            catch (Exception ex)
            {
                Logger.Write("Ошибка сохранения настроек в xml.", ex);
            }
        }

        /// <summary>
        /// The pattern is "*" plus the extension, so ".xml" gives "*.xml". Only the top folder is
        /// searched, and an empty array comes back when nothing matches.
        /// </summary>
        public static string[] SearchFiles(string directory, string extension)
        {
            var fileType = $"*{extension}";
            var files = Directory.GetFiles(directory, fileType, SearchOption.TopDirectoryOnly);

            Logger.Write(
                files.Any()
                    ? $"Найдено файлов с расширением {fileType}: {files.Length}"
                    : $"В папке {directory} файлов с расширением {fileType} не найдено.");

            return files;
        }

        /// <summary>
        /// Parses the title and builds an AcceptancePerson element holding BuyerRepresentative,
        /// with the user's job title and the fixed duty basis. Inside that it adds a Fio element
        /// holding last name, first name and, when present, middle name. It appends the block under
        /// the Xpath node and returns the saved bytes. If the node is absent, the title is saved
        /// without the block; on any error the result is null.
        /// </summary>
        public static byte[] UpdateTitle(FileContent updTicket, User userInfo)
        {
            Logger.Write($"Редактирование титула покупателя.");
            byte[] result = null;

            try
            {
                // Setting XmlResolver to null stops the parser from fetching external DTDs or
                // entities.
                var xmlDocument = new XmlDocument { XmlResolver = null };

                using (var stream = new MemoryStream(updTicket.Content))
                {
                    using var reader = XmlReader.Create(stream, new XmlReaderSettings { XmlResolver = null });
                    xmlDocument.Load(reader);
                }

                var node = xmlDocument.SelectSingleNode(Xpath);
                var createElement = xmlDocument.CreateNode(NodeType, AcceptancePerson, NamespaceUri);
                var createRepresantativeNode = xmlDocument.CreateNode(NodeType, BuyerRepresentative, NamespaceUri);
                createElement.AppendChild(createRepresantativeNode);

                var postOfTrusted = xmlDocument.CreateAttribute(PostOfTrusted);
                postOfTrusted.Value = userInfo.Title;
                createRepresantativeNode.Attributes?.SetNamedItem(postOfTrusted);

                var order = xmlDocument.CreateAttribute(Order);
                order.Value = OrderValue;
                createRepresantativeNode.Attributes?.SetNamedItem(order);

                var createFioNode = xmlDocument.CreateNode(NodeType, Fio, NamespaceUri);

                var firstName = xmlDocument.CreateAttribute(FirstName);
                var lastName = xmlDocument.CreateAttribute(LastName);
                var middleName = xmlDocument.CreateAttribute(MiddleName);
                firstName.Value = userInfo.Person.FirstName;
                lastName.Value = userInfo.Person.LastName;
                middleName.Value = userInfo.Person.MiddleName;

                createFioNode.Attributes?.SetNamedItem(lastName);
                createFioNode.Attributes?.SetNamedItem(firstName);

                // An empty middle name leaves the attribute out instead of writing an empty value.
                if (!string.IsNullOrEmpty(middleName.Value))
                {
                    createFioNode.Attributes?.SetNamedItem(middleName);
                }

                createRepresantativeNode.AppendChild(createFioNode);

                node?.AppendChild(createElement);

                using (var ms = new MemoryStream())
                {
                    xmlDocument.Save(ms);
                    result = ms.ToArray();
                }
            }
            catch (Exception ex)
            {
                Logger.Write("Ошибка обновление данных титула покупателя с updTicket.Filename - [" + updTicket.Filename + "].", ex);
            }

            return result;
        }

        /// <summary>
        /// Checks in order: a non-zero id, a status that parses as AperakType, a non-empty
        /// StatusDate in FormatDate layout, and a non-empty comment for Error. Enum.TryParse also
        /// accepts numeric text, so "1" is read as Error. For example, "error" with no comment
        /// fails only on the last check.
        /// </summary>
        public static bool ValidationAperak(StatusMessage aperak)
        {
            Ensure.NotNull(aperak, "aperak");

            var documentId = aperak.DocumentId;
            var status = aperak.DocumentProcessing.DocumentStatus;
            var date = aperak.DocumentProcessing.StatusDate;

            if (documentId == 0)
            {
                Logger.Write(string.Format("В файле указан неверный \"{0}\" - [{1}].", "DocumentId", documentId));
                return false;
            }

            if (!Enum.TryParse(status, true, out AperakType result))
            {
                Logger.Write($"В файле указан неверный \"DocumentStatus\" - [{status}].");
                return false;
            }

            if (string.IsNullOrEmpty(date))
            {
                Logger.Write($"В файле отсутствует дата \"StatusDate\" - [{date}].");
                return false;
            }
            
            if (!DateTime.TryParseExact(date, GarranoSettings.FormatDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out _))
            {
                Logger.Write($"В файле задан не верный формат даты \"StatusDate\" - [{date}].");
                return false;
            }

            if (result == AperakType.Error && string.IsNullOrEmpty(aperak.DocumentProcessing.Comment))
            {
                Logger.Write($"В файле отсутствует комментарий отклонения.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rejects null, documents whose docflow is complete, and type codes outside
        /// SupportedDocumentTypes. The caller then keeps the file until the age check moves it.
        /// </summary>
        public static bool ValidationDocument(Document document)
        {
            if (document == null)
            {
                return false;
            }

            if (document.IsDocflowCompleted)
            {
                Logger.Write($"Документооборот по документу с id [{document.Id}] завершен.");
                return false;
            }

            if (!(SupportedDocumentTypes.Contains(document.DocumentTypeCode)))
            {
                Logger.Write($"Тип документа [{document.DocumentTypeCode}] не поддерживается.");
                return false;
            }
            return true;
        }
    }
}
