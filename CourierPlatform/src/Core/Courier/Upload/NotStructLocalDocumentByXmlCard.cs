/*
 * Prepares one unstructured document for upload from its DocumentCard. The card is either read
 * from a standalone XML card file or passed in as one entry of a package card, and an empty card
 * file name marks the package case. CheckAndPrepare first runs VerifyCard, then reads the content
 * file, an optional .sgn signature (standalone documents only) and any listed attachments through
 * SetAttachments and GetAttachment. AddAttachmentsToDocumentCard then puts the collected
 * attachments on the card. After upload, NotStructFinishUploadAndMoveFiles moves the card and its
 * attachments into the folder the document was moved to.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Connector.Common;
using Connector.Common.Settings;
using Connector.Common.Settings.UploadSettings;
using CourierPlatform.Core;

using Syletro.Eds.Api;

using Sphere.Shared.Core;
using CourierUpload = Connector.Common.Settings.UploadSettings.CourierUpload;

namespace CourierPlatform.Core.Courier.Upload
{
    public class NotStructLocalDocumentByXmlCard : LocalDocumentBase
    {
        /// <summary>
        /// GetAttachment refuses files strictly larger than this many bytes. A file of exactly this
        /// size is accepted.
        /// </summary>
        private const int MaxAttachmentSize = 41943040;
        /// <summary>
        /// Set on the main content and on every attachment, whatever the real file type is.
        /// </summary>
        private const string MimeTypeOctetStream = "OctetStream";

        /// <summary>
        /// Path of the card file for standalone documents. It is empty for package members, and
        /// IsPartOfPackage tests exactly that.
        /// </summary>
        private readonly string _cardFullFileName;
        /// <summary>
        /// Folder against which content, signature and attachment names are resolved:
        /// DocumentsNotStructByXmlCard.Path for standalone documents, DocumentPackages.Path for
        /// package members.
        /// </summary>
        private readonly string _directory;

        /// <summary>
        /// Null when the card file could not be loaded. VerifyCard reports this first, so
        /// CheckAndPrepare stops before touching Content.
        /// </summary>
        private readonly LocalDocumentCard _localDocumentCard;
        private readonly CourierUpload _uploadConfig;

        private bool IsPartOfPackage => string.IsNullOrEmpty(_cardFullFileName);

        /// <summary>
        /// Filled by SetAttachments. AddAttachmentsToDocumentCard hands this list to the card, and
        /// NotStructFinishUploadAndMoveFiles uses it to know which files to move.
        /// </summary>
        public List<FileContent> Attachments { get; set; } = new List<FileContent>();

        /// <summary>
        /// Reads the card file at once. DeserializeLocalDocumentCard catches every error, so a
        /// missing or malformed file shows up as a null card, not as an exception.
        /// </summary>
        public NotStructLocalDocumentByXmlCard(string cardFullFileName, CourierUpload uploadConfig, IClientWrapper clientWrapper)
        : base(clientWrapper)
        {
            _cardFullFileName = cardFullFileName;
            _localDocumentCard = DeserializeLocalDocumentCard(_cardFullFileName);
            _uploadConfig = uploadConfig;
            _directory = uploadConfig.DocumentsNotStructByXmlCard.Path;
        }

        /// <summary>
        /// The card was already parsed as part of a package card, so nothing is read here, and file
        /// names resolve against the package folder.
        /// </summary>
        public NotStructLocalDocumentByXmlCard(LocalDocumentCard localDocumentCard, CourierUpload uploadConfig, IClientWrapper clientWrapper)
        : base(clientWrapper)
        {
            _cardFullFileName = string.Empty;
            _localDocumentCard = localDocumentCard;
            _uploadConfig = uploadConfig;
            _directory = uploadConfig.DocumentPackages.Path;
        }

        /// <summary>
        /// The setter discards any value, so this always returns the card fixed at construction.
        /// </summary>
        public override DocumentCard DocumentCard
        {
            get => this._localDocumentCard;
            set { }
        }

        public override string Iuedo => this._localDocumentCard.ReceiverEdiCode;

        /// <summary>
        /// Parses the bytes twice. The first pass uses LocalDocumentCardToCheckDate, so a bad or
        /// missing Date is logged together with its XML path. Only then is the full
        /// LocalDocumentCard built. Any failure, including an unreadable file, is logged and gives
        /// null.
        /// </summary>
        public LocalDocumentCard DeserializeLocalDocumentCard(string cardFullFileName)
        {
            try
            {
                var fileData = File.ReadAllBytes(cardFullFileName);
                var localDocumentCardCheckDate = SerializationHelper.DeserializeObject<LocalDocumentCardToCheckDate>(fileData);
                if (localDocumentCardCheckDate.Date == default(DateTime))
                {
                    string xmlPath = LocalDocumentCard.XmlName + "/" + LocalDocumentCard.DateXmlName;
                    Logger.Error(
                        $"Не удалось десериализовать карту неструктурированного документа из файла [{cardFullFileName}]. Не задана или неверный формат даты ({xmlPath}).",
                        null, true);
                    return null;
                }
                return SerializationHelper.DeserializeObject<LocalDocumentCard>(fileData);
            }
            catch (Exception e)
            {
                Logger.Error($"Не удалось десериализовать карту документа из файла {cardFullFileName}.", e, true);
                return null;
            }
        }

        /// <summary>
        /// On failure it returns false, with CheckAndPrepareError set and logged. needSkipDocument
        /// only reports a future-dated card when UploadFutureDoc is off; checking still goes on,
        /// and a valid card still returns true, so the caller decides what to do.
        /// </summary>
        public bool CheckAndPrepare(out bool needSkipDocument)
        {
            needSkipDocument = false;

            // VerifyCard has already set CheckAndPrepareError, so here it is only logged.
            if (!VerifyCard())
            {
                Logger.Error(CheckAndPrepareError, null, true);
                return false;
            }
            FullFileName = Path.Combine(_directory, _localDocumentCard.Content.Filename);
            // Compared with local DateTime.Now. For example, a card dated a day ahead with
            // UploadFutureDoc false sets the flag.
            if (!_uploadConfig.UploadFutureDoc && DocumentCard.Date > DateTime.Now)
            {
                Logger.Write($"Дата документа [{FullFileName}] находится в будущем. Документ будет отправлен позже.");
                needSkipDocument = true;
            }

            if (!File.Exists(FullFileName))
            {
                CheckAndPrepareError = $"Файл [{FullFileName}] не существует. Отправка невозможна.";
                Logger.Error(CheckAndPrepareError, null, true);
                return false;
            }

            // The whole content file is loaded into memory and stored on the card.
            _localDocumentCard.Content.Content = File.ReadAllBytes(FullFileName);
            _localDocumentCard.Content.MimeType = MimeTypeOctetStream;

            // Signatures are looked for only on standalone documents, and only when the standalone
            // settings ask for them. Package members skip this even if WithSignature is true.
            if (!IsPartOfPackage && _uploadConfig.DocumentsNotStructByXmlCard.WithSignature)
            {
                // The signature file has the content file's base name with .sgn, in the same
                // folder: for example, act.pdf looks for act.sgn.
                SignatureFullFileName = Path.Combine(_directory, Path.GetFileNameWithoutExtension(FullFileName) + ".sgn");
                if (!File.Exists(SignatureFullFileName))
                {
                    CheckAndPrepareError = $"Для документа [{FullFileName}] не найдена подпись (файл [{SignatureFullFileName}]).";
                    Logger.Error(CheckAndPrepareError, null, true);
                    return false;
                }

                _localDocumentCard.Signature = ReadSignature();
                if (_localDocumentCard.Signature == null)
                {
                    CheckAndPrepareError = $"Не удалось добавить подпись [{SignatureFullFileName}] для документа [{FullFileName}].";
                    Logger.Error(CheckAndPrepareError, null, true);
                    return false;
                }
            }

            // SetAttachments runs only when the card lists at least one attachment name.
            if (_localDocumentCard.AttachmentFileNames.Any() && !SetAttachments())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the folder the document was moved to, or an empty string when the base step
        /// gives none. The card file is moved only for standalone documents. Move errors are logged
        /// and swallowed, so the folder is returned even if some files were not moved.
        /// </summary>
        public string NotStructFinishUploadAndMoveFiles()
        {
            var directory = BaseFinishUploadAndMoveFiles(false);
            try
            {
                if (string.IsNullOrEmpty(directory))
                {
                    Logger.Write($"Не удалось получить сведения о каталоге файла [{FullFileName}].");
                    return string.Empty;
                }

                if (!IsPartOfPackage)
                {
                    // The card keeps its own file name in the destination folder.
                    var cardAfterMove = Path.Combine(directory, Path.GetFileName(this._cardFullFileName));
                    Helper.MoveFile(this._cardFullFileName, cardAfterMove);
                }

                if (Attachments.Any())
                {
                    //Перемещение вложений документа
                    var filenames = Attachments.Select(x => Path.GetFileName(x.Filename));
                    // Each attachment is moved from the source folder into the document's new
                    // folder under its file name.
                    foreach (var attachmentFilename in filenames)
                    {
                        var sourceAttachmentFullFileName = Path.Combine(_directory, attachmentFilename);
                        var destAttachmentFullFileName = Path.Combine(directory, attachmentFilename);
                        Helper.MoveFile(sourceAttachmentFullFileName, destAttachmentFullFileName);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error($"Ошибка при перемещении карты и вложений документа {FullFileName}.", e, true);
            }

            return directory;
        }

        /// <summary>
        /// Reads every listed attachment. A file that is missing or too large is logged and marks
        /// failure, but the loop goes on, so all problems are reported in one pass, and the files
        /// that did load stay in Attachments. The list is not cleared first, so a second call
        /// appends the same files again.
        /// </summary>
        public bool SetAttachments()
        {
            var attachReadSuccess = true;
            try
            {
                foreach (var attachmentFilename in _localDocumentCard.AttachmentFileNames)
                {
                    var file = GetAttachment(Path.Combine(_directory, attachmentFilename));
                    if (file != null)
                    {
                        Attachments.Add(file);
                    }
                    else
                    {
                        Logger.Error($"Вложение {attachmentFilename} к документу {_localDocumentCard?.Content.Filename} не найдено.", null, true);
                        attachReadSuccess = false;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error($"Не удалось добавить вложения для документа {_localDocumentCard.Content.Filename}.", e, true);
                attachReadSuccess = false;
            }

            return attachReadSuccess;
        }

        /// <summary>
        /// Assigns the list collected by SetAttachments, so it should follow a successful
        /// CheckAndPrepare. An exception from the card's setter is logged and turned into false.
        /// </summary>
        public bool AddAttachmentsToDocumentCard()
        {
            try
            {
                DocumentCard.Attachments = Attachments;
                return true;
            }
            catch (Exception e)
            {
                Logger.Error($"Не удалось добавить вложения в карточку документа {_localDocumentCard.Content.Filename}.", e, true);
                return false;
            }
        }

        /// <summary>
        /// Checks the required fields in a fixed order and stops at the first gap, storing its
        /// message in CheckAndPrepareError. The XML path in the message is prefixed with the
        /// package card, its unstructured-documents element and the document card name for package
        /// members, and with the document card name alone for standalone cards.
        /// </summary>
        public bool VerifyCard()
        {
            string GetXmlPath(string nodeName) =>
                IsPartOfPackage ? LocalPackageCard.XmlName + "/" + LocalPackageCard.NonStructDocumentsXmlName + "/" + LocalDocumentCard.XmlName + "/" + nodeName : LocalDocumentCard.XmlName + "/" + nodeName;

            if (_localDocumentCard == null)
            {
                this.CheckAndPrepareError = $"Не загружена карта неструктурированного документа [{_cardFullFileName}].";
                return false;
            }

            if (string.IsNullOrEmpty(_localDocumentCard.ReceiverEdiCode))
            {
                this.CheckAndPrepareError = $"Не заполнен идентификатор участника ЭДО получателя ({GetXmlPath(LocalDocumentCard.ReceiverEdiCodeXmlName)}). Отправка невозможна.";
                return false;
            }

            if (string.IsNullOrEmpty(_localDocumentCard.Number))
            {
                this.CheckAndPrepareError = $"Не заполнен номер документа ({GetXmlPath(LocalDocumentCard.NumberXmlName)}). Отправка невозможна.";
                return false;
            }

            if (_localDocumentCard.Date == default(DateTime))
            {
                this.CheckAndPrepareError = $"Не заполнена дата документа ({GetXmlPath(LocalDocumentCard.DateXmlName)}). Отправка невозможна.";
                return false;
            }

            if (string.IsNullOrEmpty(_localDocumentCard.TypeCode))
            {
                this.CheckAndPrepareError = $"Не заполнен тип документа ({GetXmlPath(LocalDocumentCard.TypeCodeXmlName)}). Отправка невозможна.";
                return false;
            }

            // Content must be checked before Filename, because the next check dereferences it.
            if (_localDocumentCard.Content == null)
            {
                this.CheckAndPrepareError = $"Не указан контент для отправки ({GetXmlPath(LocalDocumentCard.ContentXmlName)}). Отправка невозможна.";
                return false;
            }

            if (string.IsNullOrEmpty(_localDocumentCard.Content.Filename))
            {
                this.CheckAndPrepareError = $"Не указано имя файла для отправки ({GetXmlPath($"{LocalDocumentCard.ContentXmlName}/{LocalDocumentCard.ContentFilenameXmlName}")}). Отправка невозможна.";
                return false;
            }

            return true;
        }

        /// <summary>
        /// The size is checked before the file is read. A missing file makes FileInfo.Length throw;
        /// the catch logs it and returns null, as for an oversized file. Filename keeps only the
        /// name part of the path.
        /// </summary>
        private static FileContent GetAttachment(string filename)
        {
            try
            {
                if (new FileInfo(filename).Length > MaxAttachmentSize)
                {
                    Logger.Error($@"Размер вложения {filename} не может превышать {MaxAttachmentSize} байт. Вложение не будет добавлено.", null, true);
                    return null;
                }

                return new FileContent { MimeType = MimeTypeOctetStream, Filename = Path.GetFileName(filename), Content = File.ReadAllBytes(filename) };
            }
            catch (Exception e)
            {
                Logger.Error($"Ошибка при получении файла вложения {filename}.", e, true);
                return null;
            }
        }
    }
}
