/*
 * Builds and tracks one upload package described by an XML card file that lists structured
 * document file names and unstructured document cards. The constructor deserializes the card.
 * CheckAndPrepare then creates and checks a local document per entry and requires a single common
 * receiver code. After the send, SetDocumentsIdAfterUpload copies server ids back by content file
 * name. PackageFinishUploadAndMoveFiles then moves every document and finally the card file
 * itself, writing UploadError beside it. UploadError is shared by these steps and carries the
 * first failure reason to the final report.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Connector.Common;
using Syletro.Eds.Api;
using CourierPlatform.Core.Interfaces;
using Sphere.Shared.Core;
using Document = Syletro.Eds.Api.Document;

namespace CourierPlatform.Core.Courier.Upload
{
    public class PackageByXmlCard
    {
        /// <summary>
        /// Limit on structured plus unstructured entries together; 100 is allowed and 101 is
        /// rejected.
        /// </summary>
        private const int DocumentsInPackageMaxCount = 100;

        private readonly string _cardFullFileName;
        private readonly string _directory;

        private readonly LocalPackageCard _localPackageCard;
        private readonly IClientWrapper _clientWrapper;
        private readonly IDocumentAttributeDataProvider _documentAttributeDataProvider;
        private readonly string _apiUrl;
        private readonly Connector.Common.Settings.UploadSettings.CourierUpload _uploadConfig;

        public string PackageName { get; set; }

        public string ReceiverEdiCode { get; set; }

        public string UploadError { get; set; }

        public List<StructLocalDocument> StructDocuments { get; set; }

        public List<NotStructLocalDocumentByXmlCard> NotStructdDocuments { get; set; }

        public IEnumerable<ILocalDocumentBase> AllDocuments => StructDocuments.Union<ILocalDocumentBase>(NotStructdDocuments);

        public PackageByXmlCard(string cardFullFileName, Connector.Common.Settings.UploadSettings.CourierUpload uploadConfig, string apiUrl,
            IClientWrapper clientWrapper, IDocumentAttributeDataProvider documentAttributeDataProvider)
        {
            _cardFullFileName = cardFullFileName;
            // Deserialized at construction; on failure this stays null and CheckAndPrepare reports
            // it.
            _localPackageCard = DeserializeLocalPackageCard(_cardFullFileName);
            _uploadConfig = uploadConfig;
            _directory = uploadConfig.DocumentPackages.Path;

            _apiUrl = apiUrl;
            _clientWrapper = clientWrapper;
            _documentAttributeDataProvider = documentAttributeDataProvider;

            // With no name in the card, a date-based name is used, for example "Документы от
            // 05.03.2024".
            PackageName = string.IsNullOrEmpty(_localPackageCard?.PackageName)
                              ? $"Документы от {DateTime.Now:dd.MM.yyyy}" : _localPackageCard?.PackageName;

            StructDocuments = new List<StructLocalDocument>();
            NotStructdDocuments = new List<NotStructLocalDocumentByXmlCard>();
        }

        /// <summary>
        /// Reads the file once and deserializes it twice: first to check unstructured document
        /// dates, then as the real card. Returns null, with UploadError set, for a missing date,
        /// and null with only a log entry for any exception.
        /// </summary>
        public LocalPackageCard DeserializeLocalPackageCard(string cardFullFileName)
        {
            try
            {
                var bytes = File.ReadAllBytes(cardFullFileName);
                var packageCard = bytes.DeserializeObject<LocalPackageCardToCheckDate>();

                // A date left at its default value means it was absent or could not be parsed, so
                // the package is rejected before full deserialization.
                if (packageCard.NonStructDocuments.Any(x => x.Date == default))
                {
                    // Builds the element path for the message from the classes' XML tag names,
                    // ending in the card's root tag and Date tag.
                    var fullName = LocalPackageCard.XmlName + "/" + LocalPackageCard.NonStructDocumentsXmlName + "/" 
                                 + LocalDocumentCard.XmlName + "/" + LocalDocumentCard.DateXmlName;
                    UploadError = $"Не удалось десериализовать карту пакета документов из файла [{cardFullFileName}]. "
                                + $"Не задана или неверный формат даты неструктурированного документа ({fullName}).";

                    return null;
                }

                var localPackageCard = bytes.DeserializeObject<LocalPackageCard>();

                return localPackageCard;
            }
            catch (Exception exception)
            {
                Logger.Error($"Не удалось десериализовать карту пакета документов из файла [{cardFullFileName}].", exception);
                return null;
            }
        }

        public bool CheckAndPrepare(CancellationToken cancellationToken, IUploadDocumentsExternalFilter externalFilter, out bool needSkipPackage)
        {
            needSkipPackage = false;

            var isSuccessDocumentsChecksAndPrepare = true;
            var isSingleReceiverCodeInDocuments = true;

            // Keeps a more specific error already set during deserialization and adds a generic
            // one only if none exists.
            if (_localPackageCard == null)
            {
                if (string.IsNullOrEmpty(UploadError))
                {
                    UploadError = $"Не загружена карта пакета документов [{_cardFullFileName}].";
                }

                return false;
            }

            // An empty package and an oversized one are both rejected before any document objects
            // are created. Both lists stay empty, so finishing sends the card to ErrorSent.
            if ((_localPackageCard.StructDocuments.Length + _localPackageCard.NonStructDocuments.Length) == 0)
            {
                UploadError = $"В пакете документов [{_cardFullFileName}] не указаны документы.";
                return false;
            }

            if ((_localPackageCard.StructDocuments.Length + _localPackageCard.NonStructDocuments.Length) > DocumentsInPackageMaxCount)
            {
                UploadError = $"В пакете [{_cardFullFileName}] превышено допустимое количество документов ({DocumentsInPackageMaxCount}).";
                return false;
            }

            foreach (var structDocumentFilename in _localPackageCard.StructDocuments)
            {
                cancellationToken.ThrowIfCancellationRequested();

                Logger.Write($"Подготовка к отправке в составе пакета структурированного документа [{structDocumentFilename}].");

                // An empty entry is passed as an empty path rather than the bare folder, leaving
                // its rejection to the document's own check.
                var localDocument = new StructLocalDocument(string.IsNullOrEmpty(structDocumentFilename)
                                                                ? string.Empty : Path.Combine(_directory, structDocumentFilename),
                                                            _apiUrl, _clientWrapper, _documentAttributeDataProvider);

                // needSkip from a document is honoured only when that document passed its check;
                // any passing document asking to skip marks the whole package.
                if (localDocument.CheckAndPrepare(externalFilter, out var needSkip))
                {
                    if (needSkip)
                    {
                        needSkipPackage = true;
                    }
                }
                else
                {
                    isSuccessDocumentsChecksAndPrepare = false;
                }

                // Documents are added even when their check fails, so
                // PackageFinishUploadAndMoveFiles still moves them out of the input folder.
                StructDocuments.Add(localDocument);
            }

            foreach (var nonStructDocumentCard in _localPackageCard.NonStructDocuments)
            {
                cancellationToken.ThrowIfCancellationRequested();

                Logger.Write($"Подготовка к отправке в составе пакета неструктурированного документа [{nonStructDocumentCard.Content?.Filename}].");

                var localDocument = new NotStructLocalDocumentByXmlCard(nonStructDocumentCard, _uploadConfig, _clientWrapper);

                // Attachments are added only after the document's own check passes; both must
                // succeed for the document to count as prepared.
                if (localDocument.CheckAndPrepare(out var needSkip) && localDocument.AddAttachmentsToDocumentCard())
                {
                    if (needSkip)
                    {
                        needSkipPackage = true;
                    }
                }
                else
                {
                    isSuccessDocumentsChecksAndPrepare = false;
                }

                NotStructdDocuments.Add(localDocument);
            }
            
            // The receiver check runs only when every document was prepared. Cancellation above
            // throws out of this method instead of returning false.
            if (isSuccessDocumentsChecksAndPrepare)
            {
                foreach (var localDocument in StructDocuments.Union<LocalDocumentBase>(NotStructdDocuments))
                {
                    // The first non-empty code becomes the package receiver; every later document
                    // must match it. Example: codes A, A, B fail, and A, A pass with
                    // ReceiverEdiCode = A.
                    if (string.IsNullOrEmpty(ReceiverEdiCode))
                    {
                        ReceiverEdiCode = localDocument.Iuedo;
                        continue;
                    }

                    isSingleReceiverCodeInDocuments = isSingleReceiverCodeInDocuments && ReceiverEdiCode == localDocument.Iuedo;
                }

                if (!isSingleReceiverCodeInDocuments || string.IsNullOrEmpty(ReceiverEdiCode))
                {
                    UploadError = $"Для документов пакета [{_cardFullFileName}] указаны разные получатели или получатель не указан.";
                    return false;
                }

                return true;
            }

            UploadError = $"Не все документы из пакета [{_cardFullFileName}] успешно подготовлены к отправке. Пакет не будет отправлен.";
            return false;
        }

        /// <summary>
        /// Finishes every document, then moves the card into the folder returned by the last
        /// document that reported one. That folder is Sent or ErrorSent, depending on that
        /// document's result. renameByFileNameInContent applies only to structured documents.
        /// </summary>
        public void PackageFinishUploadAndMoveFiles(bool renameByFileNameInContent = false)
        {
            try
            {
                var errorsDirectory = string.Empty;

                foreach (var document in StructDocuments)
                {
                    var documentErrorDirectory = document.BaseFinishUploadAndMoveFiles(renameByFileNameInContent);

                    if (!string.IsNullOrEmpty(documentErrorDirectory))
                    {
                        errorsDirectory = documentErrorDirectory;
                    }
                }

                foreach (var document in NotStructdDocuments)
                {
                    var documentErrorDirectory = document.NotStructFinishUploadAndMoveFiles();

                    if (!string.IsNullOrEmpty(documentErrorDirectory))
                    {
                        errorsDirectory = documentErrorDirectory;
                    }
                }

                // With no documents at all, for example when the card failed to load, the card
                // still goes to ErrorSent next to the card file.
                if (!AllDocuments.Any())
                {
                    errorsDirectory = Path.Combine(Path.GetDirectoryName(_cardFullFileName), "ErrorSent");
                }

                // If documents exist but none returned a folder, the card file stays where it is
                // and no error report is written.
                if (!string.IsNullOrEmpty(errorsDirectory))
                {
                    var nextName = Path.Combine(errorsDirectory, Path.GetFileName(_cardFullFileName));
                    nextName = Helper.MoveFile(_cardFullFileName, nextName, true);

                    if (!string.IsNullOrEmpty(UploadError))
                    {
                        // The report is named after the moved card, for example pack.xml gives
                        // pack_Error.xml in the same folder.
                        var errorFileName = CommonHelper.GetFreeFileName(Path.Combine(errorsDirectory, Path.GetFileNameWithoutExtension(nextName) + LocalDocumentBase.FileNameError));
                        LocalDocumentBase.SaveResponse(UploadError, errorFileName, false);
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Error(
                    $"Ошибка при перемещение документов, подписей, файлоа атрибутов и вложений для пакета [{_cardFullFileName}] по завершению отправки в СФЕРА Курьер.",
                    exception);
            }
        }

        /// <summary>
        /// Copies server ids onto local documents by matching content file name, trying structured
        /// documents first. Unmatched server entries are ignored, and local documents that get no
        /// id stay at 0, which later routes them to ErrorSent. With duplicate file names, only the
        /// first matching local document receives the id.
        /// </summary>
        public void SetDocumentsIdAfterUpload(Document[] packageDocuments)
        {
            try
            {
                foreach (var document in packageDocuments)
                {
                    var structDocument   = StructDocuments.FirstOrDefault(x => x.DocumentCard?.Content?.Filename == document.Filename);
                    var nonStructDocument = NotStructdDocuments.FirstOrDefault(x => x.DocumentCard?.Content?.Filename == document.Filename);

                    if (structDocument != null)
                    {
                        structDocument.Id = document.Id;
                        continue;
                    }

                    if (nonStructDocument != null)
                    {
                        nonStructDocument.Id = document.Id;
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Error(
                    $"Ошибка при простановке в исходные коллекции идентификаторов документов, под которыми документы пакета [{_cardFullFileName}] были добавлены в СФЕРА Курьер.", exception);
            }
        }
    }
}
