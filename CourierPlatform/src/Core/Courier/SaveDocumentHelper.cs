/*
 * Downloads one document's parts from the client wrapper and writes them either as separate files
 * or as one zip archive. Each saved file is recorded in the local SQLite store, so later runs can
 * skip it or overwrite it. The caller builds one helper per document id, calls SetDocInfo, then
 * calls the Save methods it needs. Several of those methods read Docinfo, so they depend on that
 * call having succeeded. Each Save method checks the account's download settings, fetches the
 * part, picks a path, writes the bytes and adds a DownloadedFileInfo record, returning false on
 * API errors or missing required parts.
 */
using Ionic.Zip;
using Syletro.Eds.Api;
using Syletro.Eds.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace CourierPlatform.Core.Courier
{
    public class SaveDocumentHelper
    {
        /// <summary>
        /// Name of the subfolder created next to the saved document content when ticket saving is
        /// enabled but no ticket path is configured.
        /// </summary>
        private const string FolderTickets = "Tickets";

        /// <summary>
        /// Log labels for signature-like files. SaveContentSign picks among all three;
        /// SaveTicketAndSign uses only the first and second.
        /// </summary>
        private const string SignFileTypeName = "Файл подписи";
        private const string MchdFileTypeName = "Файл машиночитаемой доверенности";
        private const string MchdSignFileTypeName = "Файл подписи машиночитаемой доверенности";
        /// <summary>
        /// Suffix that replaces the document's extension for the metadata file, so "a.xml" becomes
        /// "a.metadata.txt".
        /// </summary>
        private const string MetadataExtension = ".metadata.txt";

        /// <summary>
        /// Source of account settings and of every downloaded part; all calls pass _documentId.
        /// </summary>
        private readonly Connector.Common.IClientWrapper _clientWrapper;
        /// <summary>
        /// Holds the DownloadedFileInfo records that every method reads to skip, deduplicate or
        /// reuse files, and writes after each successful save.
        /// </summary>
        private readonly Connector.Common.ISqliteDatabase _database;

        /// <summary>
        /// The single document this helper works on; it is fixed for the helper's lifetime.
        /// </summary>
        private readonly long _documentId;

        public SaveDocumentHelper(
            long documentId,
            Connector.Common.IClientWrapper clientWrapper,
            Connector.Common.ISqliteDatabase database)
        {
            _documentId = documentId;
            _clientWrapper = clientWrapper;
            _database = database;
        }

        /// <summary>
        /// Stays null until SetDocInfo succeeds. SaveContentSign, SavePdf, SaveProtocol and
        /// SaveToZip dereference it, so SetDocInfo must run first.
        /// </summary>
        public Connector.Common.IDocinfo Docinfo { get; private set; }

        /// <summary>
        /// On failure the exception is logged and not rethrown, so Docinfo keeps its previous
        /// value, which is null on a first call.
        /// </summary>
        public void SetDocInfo()
        {
            try
            {
                Docinfo = _clientWrapper.GetDocinfo(_documentId);
            }
            catch (Exception exception)
            {
                Logger.Error($"Ошибка при получении информации по документу id {_documentId} для дальнейшего сохранения.", exception, true);
            }
        }

        /// <summary>
        /// Chooses the target path for a part that may be reloaded. When reloading is allowed and
        /// the first recorded local file still exists, that path is returned so the new bytes
        /// overwrite it. Otherwise the result is whatever GetFreeFileName returns for the requested
        /// name.
        /// </summary>
        internal string GetLocalOrFreeFileName(
            List<Connector.Common.Core.DownloadedFileInfo> downloadedFilesInfo,
            bool canReload,
            string fullFileName)
        {
            if (canReload)
            {
                // With no records, FirstOrDefault yields null. File.Exists(null) returns false, so
                // an empty list falls through to a free name.
                var localFile = downloadedFilesInfo.FirstOrDefault()?.LocalFullFileName;

                fullFileName = File.Exists(localFile) ? localFile : Connector.Common.CommonHelper.GetFreeFileName(fullFileName);
            }
            else
            {
                fullFileName = Connector.Common.CommonHelper.GetFreeFileName(fullFileName);
            }
            return fullFileName;
        }

        /// <summary>
        /// Сохраняет контент документа.
        /// </summary>
        /// <param name="fullFileName">Полный путь и имя сохраняемого файла.</param>
        /// <returns>Флаг <see langword="true"/> если контент был сохранён, иначе - <see langword="false"/>.</returns>
        public bool SaveContent(string fullFileName)
        {
            var success = true;

            // Content is downloaded only once. If any Document record exists, nothing is fetched
            // and the method returns true, so neither content nor tickets are ever reloaded here.
            if (_database.GetDownloadedFilesInfo(_documentId, Connector.Common.Core.DownloadedFileType.Document).Any() == false)
            {
                var contents = _clientWrapper.GetDocumentContent(_documentId);
                if (contents == null)
                {
                    success = false;
                    Logger.Write(
                        $"Не удалось загрузить контент документа с идентификатором {_documentId}.");
                    // A missing content response stops the method before anything is written or
                    // recorded, so the next call tries again.
                    return success;
                }

                // The requested name is replaced by the free name. That free name, not the
                // requested one, is written, logged and stored.
                fullFileName = Connector.Common.CommonHelper.GetFreeFileName(fullFileName);

                File.WriteAllBytes(Connector.Common.CommonExtensions.AddPrefixForLongFullFileName(fullFileName), contents.Content);
                Logger.Write($"Документ с идентификатором {_documentId} загружен {fullFileName}.");

                // Tickets saved here are governed by the Ticket settings, not by
                // Document.NeedDownloadTicket used in SaveTicketAndSign. They are not recorded in
                // the database.
                var ticketSettings = _clientWrapper.AccountConfigurations.Download.Ticket;
                var ticketPath = ticketSettings.Path;
                if (ticketSettings.Enabled)
                {
                    // Without a configured path, tickets go to a "Tickets" folder beside the
                    // content file. For a name whose directory part is null, such as a root path,
                    // this throws InvalidOperationException.
                    if (string.IsNullOrEmpty(ticketPath))
                        ticketPath = Path.Combine(Path.GetDirectoryName(fullFileName) ?? throw new InvalidOperationException(), FolderTickets);
                    if (!Directory.Exists(ticketPath))
                        Directory.CreateDirectory(ticketPath);

                    var (hasError, tickets) = _clientWrapper.GetTicketsList(_documentId);
                    // A ticket error marks the result false but does not stop the method. Any
                    // tickets returned are still written and the content record is still added.
                    if (hasError)
                    {
                        success = false;
                    }
                    if (tickets != null)
                    {
                        foreach (var ticket in tickets)
                        {
                            // Only the last segment of the server's file name is kept, so each
                            // ticket lands directly in ticketPath.
                            var fileName = Connector.Common.CommonHelper.GetFreeFileName(Path.Combine(ticketPath, Path.GetFileName(ticket.Content.Filename)));

                            File.WriteAllBytes(Connector.Common.CommonExtensions.AddPrefixForLongFullFileName(fileName), ticket.Content.Content);
                        }
                    }
                }

                // The record is added last. If writing the content or tickets throws first, no
                // record exists and the next call downloads the content again.
                _database.AddDownloadedFileInfo(_documentId, Connector.Common.Core.DownloadedFileType.Document, contents.Filename, fullFileName);
            }

            return success;
        }

        /// <summary>
        /// Saves the document's signature files into directory once each, deduplicated by the
        /// server-side file name across all DocumentSignature records. It returns true when signing
        /// downloads are off or there are no signatures.
        /// </summary>
        public bool SaveContentSign(string directory)
        {
            var success = true;

            if (_clientWrapper.AccountConfigurations.Download.Document.NeedDownloadSign)
            {
                var (hasError, signatures) = _clientWrapper.GetSignatures(_documentId);
                // An API error only sets the result to false. Any signatures that were returned
                // are still processed below.
                if (hasError)
                    success = false;

                if (signatures == null || !signatures.Any())
                {
                    Logger.Write($"Подписи для документа с id {_documentId} отсутствуют.");
                    return success;
                }

                var signatureFilesInfo = _database.GetDownloadedFilesInfo(_documentId, Connector.Common.Core.DownloadedFileType.DocumentSignature);

                // GetSignFiles receives the document name without its extension here. SaveToZip
                // passes the full content file name instead.
                var originalDocumentName = Path.GetFileNameWithoutExtension(Docinfo.Filename);
                var signs = Connector.Common.CommonExtensions.GetSignFiles(signatures, originalDocumentName);

                foreach (var (type, fileName, content) in signs)
                {
                    // Deduplication compares the name produced by GetSignFiles with the stored
                    // OriginalFileName. This works because the same name is stored below.
                    if (signatureFilesInfo.All(x => x.OriginalFileName != fileName))
                    {
                        // Получим свободное имя файла
                        var fullFileName = Connector.Common.CommonHelper.GetFreeFileName(Path.Combine(directory, Path.GetFileName(fileName)));

                        // Сохраним файл на диск
                        File.WriteAllBytes(Connector.Common.CommonExtensions.AddPrefixForLongFullFileName(fullFileName), content);

                        // Label selection for the log only. The DocumentSignature type gets the
                        // signature label. Other types get the signature label for a
                        // power-of-attorney file when the name ends with ".sgn", and the
                        // power-of-attorney file label otherwise.
                        var fileTypeName = type == Connector.Common.Core.DownloadedFileType.DocumentSignature
                            ? SignFileTypeName
                            : fileName.EndsWith(".sgn")
                            ? MchdSignFileTypeName
                            : MchdFileTypeName;
                        Logger.Write($"{fileTypeName} {fullFileName} для документа id [{_documentId}] загружен.");

                        // Every file type from GetSignFiles is stored as DocumentSignature, so one
                        // lookup at the top covers all of them on the next run.
                        _database.AddDownloadedFileInfo(_documentId, Connector.Common.Core.DownloadedFileType.DocumentSignature, fileName, fullFileName);
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Saves the printed form, but only for documents whose FormType.IsStruct() holds, when PDF
        /// download is enabled and the PDF mask passes CheckRequiredMaskElements. A skipped or
        /// disabled case returns true.
        /// </summary>
        public bool SavePdf(
            Document document,
            List<DocumentEvent> documentEvents,
            string directory)
        {
            var success = true;

            var downloadSettings = _clientWrapper.AccountConfigurations.Download.Document;
            if (Docinfo.FormType.IsStruct() && downloadSettings.NeedDownloadPdf && DownloadFileMasks.CheckRequiredMaskElements(downloadSettings.PdfMask, "маска печатной формы", out _))
            {
                var downloadedPdfInfo =
                    _database.GetDownloadedFilesInfo(_documentId, Connector.Common.Core.DownloadedFileType.PrintedForm);

                // See CanDownloadOrReload: a PDF that was never saved is fetched, and one that was
                // already saved is fetched again only if CanReloadPdf allows it.
                if (CanDownloadOrReload(document, downloadSettings.CanReloadPdf, documentEvents, downloadedPdfInfo))
                {
                    var (isError, pdfWrapper) = _clientWrapper.GetPdf(_documentId);
                    if (isError)
                    {
                        success = false;
                        return success;
                    }

                    var pdfFile = pdfWrapper;
                    // A successful call with a null form or an empty file name still counts as
                    // failure and writes nothing.
                    if (string.IsNullOrEmpty(pdfFile?.Filename))
                    {
                        success = false;
                        Logger.Write($"Печатная форма для документа с идентификатором {_documentId} отсутствует.");
                        return success;
                    }

                    // The target name comes from the PDF mask, using the PDF's own file name as
                    // the base and keeping its extension.
                    var fileName = DownloadStringBuilder.BuildBaseFileName(downloadSettings.PdfMask, pdfFile.Filename, _documentId, Path.GetExtension(pdfFile.Filename));
                    // With CanReloadPdf on, an existing saved PDF is overwritten in place instead
                    // of getting a new name.
                    var fullFileName = GetLocalOrFreeFileName(downloadedPdfInfo, downloadSettings.CanReloadPdf, Path.Combine(directory, fileName));

                    File.WriteAllBytes(Connector.Common.CommonExtensions.AddPrefixForLongFullFileName(fullFileName), pdfFile.Content);
                    Logger.Write($"Печатная форма загружена {fullFileName} для документа с идентификатором {_documentId}.");

                    _database.AddDownloadedFileInfo(_documentId, Connector.Common.Core.DownloadedFileType.PrintedForm, pdfFile.Filename, fullFileName);
                }
            }

            return success;
        }

        /// <summary>
        /// Follows the same steps as SavePdf for the transfer protocol, without the FormType
        /// condition and using the protocol mask and CanReloadProtocol.
        /// </summary>
        public bool SaveProtocol(
            Document document,
            List<DocumentEvent> documentEvents,
            string directory)
        {
            var success = true;

            var downloadSettings = _clientWrapper.AccountConfigurations.Download.Document;
            if (downloadSettings.NeedDownloadProtocol && DownloadFileMasks.CheckRequiredMaskElements(downloadSettings.ProtocolMask, "маска протокола", out _))
            {
                var downloadedProtocolsInfo = _database.GetDownloadedFilesInfo(_documentId, Connector.Common.Core.DownloadedFileType.Protocol);

                if (CanDownloadOrReload(document, downloadSettings.CanReloadProtocol, documentEvents, downloadedProtocolsInfo))
                {
                    var (isError, protocolWrapper) = _clientWrapper.GetProtocol(_documentId);
                    if (isError)
                    {
                        success = false;
                        return success;
                    }

                    var protocolFile = protocolWrapper;
                    if (string.IsNullOrEmpty(protocolFile?.Filename))
                    {
                        success = false;
                        Logger.Write($"Протокол передачи документа с id {_documentId} отсутствует.");
                        return success;
                    }

                    // Unlike SavePdf, the mask is built from Docinfo.Filename, which is the
                    // document's name, while the extension comes from the protocol file.
                    var fileName = DownloadStringBuilder.BuildBaseFileName(downloadSettings.ProtocolMask, Docinfo.Filename, _documentId, Path.GetExtension(protocolFile.Filename));
                    var fullFileName = GetLocalOrFreeFileName(downloadedProtocolsInfo, downloadSettings.CanReloadProtocol, Path.Combine(directory, fileName));

                    File.WriteAllBytes(Connector.Common.CommonExtensions.AddPrefixForLongFullFileName(fullFileName), protocolFile.Content);
                    Logger.Write($"Протокол передачи документа загружен {fullFileName} для документа с идентификатором {_documentId}.");

                    // The protocol's own file name is stored as the original name, even though the
                    // disk name was built from the document name.
                    _database.AddDownloadedFileInfo(_documentId, Connector.Common.Core.DownloadedFileType.Protocol, protocolFile.Filename, fullFileName);
                }
            }

            return success;
        }

        /// <summary>
        /// Saves the document's tickets and the signatures found in each ticket into directory.
        /// Tickets need NeedDownloadTicket, and ticket signatures need NeedDownloadSign. An API
        /// error returns false without saving anything, unlike SaveContentSign, which continues
        /// after an error.
        /// </summary>
        public bool SaveTicketAndSign(
            string directory)
        {
            var success = true;
            if (_clientWrapper.AccountConfigurations.Download.Document.NeedDownloadTicket || _clientWrapper.AccountConfigurations.Download.Document.NeedDownloadSign)
            {
                var (hasError, tickets) = _clientWrapper.GetTicketsList(_documentId);
                if (hasError)
                    success = false;
                else if (tickets != null && tickets.Any())
                {
                    // Both lists are read once before the loop. Files recorded during this call
                    // are not in them, so dedupe only covers earlier runs.
                    var ticketSignatureFilesInfo = _database.GetDownloadedFilesInfo(_documentId, Connector.Common.Core.DownloadedFileType.DocumentSignature);
                    var downloadedTickets = _database.GetDownloadedFilesInfo(_documentId, Connector.Common.Core.DownloadedFileType.Ticket);

                    foreach (var ticket in tickets)
                    {
                        // A ticket is skipped when a Ticket record already has its file name, so
                        // repeat calls add only new tickets.
                        if (_clientWrapper.AccountConfigurations.Download.Document.NeedDownloadTicket && downloadedTickets.All(x => x.OriginalFileName != ticket.Content.Filename))
                        {
                            var fullFileName = Connector.Common.CommonHelper.GetFreeFileName(Path.Combine(directory, Path.GetFileName(ticket.Content.Filename)));

                            File.WriteAllBytes(Connector.Common.CommonExtensions.AddPrefixForLongFullFileName(fullFileName), ticket.Content.Content);
                            Logger.Write($"Квитанция загружена {fullFileName} для документа с идентификатором {_documentId}.");

                            _database.AddDownloadedFileInfo(_documentId, Connector.Common.Core.DownloadedFileType.Ticket, ticket.Content.Filename, fullFileName);

                        }

                        if (_clientWrapper.AccountConfigurations.Download.Document.NeedDownloadSign)
                        {
                            // Passing null as the base name lets GetSignFiles name the ticket's
                            // signature files itself.
                            var signs = Connector.Common.CommonExtensions.GetSignFiles(ticket, null);

                            foreach (var (type, fileName, content) in signs)
                            {
                                if (ticketSignatureFilesInfo.All(x => x.OriginalFileName != fileName))
                                {
                                    var fullFileName = Connector.Common.CommonHelper.GetFreeFileName(Path.Combine(directory, Path.GetFileName(fileName)));

                                    File.WriteAllBytes(Connector.Common.CommonExtensions.AddPrefixForLongFullFileName(fullFileName), content);

                                    var fileTypeName = type == Connector.Common.Core.DownloadedFileType.DocumentSignature ? SignFileTypeName : MchdFileTypeName;
                                    Logger.Write($"{fileTypeName} {fullFileName} для документа id [{_documentId}] загружен.");

                                    // Ticket signatures share the DocumentSignature record type
                                    // with the document's own signatures, so both go through one
                                    // set of names for deduplication.
                                    _database.AddDownloadedFileInfo(_documentId, Connector.Common.Core.DownloadedFileType.DocumentSignature, fileName, fullFileName);
                                }
                            }
                        }
                    }
                }
                else
                {
                    Logger.Write($"Квитанции для документа с id {_documentId} отсутствуют.");
                }
            }

            return success;
        }

        /// <summary>
        /// Writes a text file of the document's properties, built by GetDocumentMetadata. The data
        /// is fetched fresh from the API rather than taken from the caller. An API error returns
        /// false, and a null document is logged and returns true.
        /// </summary>
        public bool SaveMetadata(
            string directory,
            List<DocumentEvent> documentEvents)
        {
            var success = true;
            var downloadSettings = _clientWrapper.AccountConfigurations.Download.Document;
            if (downloadSettings.NeedDownloadMetadata)
            {
                var (hasError, document) = _clientWrapper.GetDocument(_documentId);
                if (hasError)
                    return false;

                if (document != null)
                {
                    var downloadedMetadataInfo = _database.GetDownloadedFilesInfo(_documentId, Connector.Common.Core.DownloadedFileType.Metadata);
                    // The reload decision uses the freshly fetched document, so its FormatCode
                    // drives the single-Delivered-event check.
                    if (CanDownloadOrReload(document, downloadSettings.CanReloadMetadata, documentEvents, downloadedMetadataInfo))
                    {
                        var fileName = Path.GetFileNameWithoutExtension(document.Filename) + MetadataExtension;
                        var fullFileName = GetLocalOrFreeFileName(downloadedMetadataInfo, downloadSettings.CanReloadMetadata, Path.Combine(directory, fileName));

                        File.WriteAllBytes(Connector.Common.CommonExtensions.AddPrefixForLongFullFileName(fullFileName), GetDocumentMetadata(document));
                        Logger.Write($"Файл с метаданными документа загружен {fullFileName} с идентификатором {_documentId}.");

                        // The generated metadata name, not a server name, is stored as the
                        // original name.
                        _database.AddDownloadedFileInfo(_documentId, Connector.Common.Core.DownloadedFileType.Metadata, fileName, fullFileName);
                    }
                }
                else
                {
                    Logger.Write($"Файл с метаданными документа с id {_documentId} отсутствует.");
                }
            }

            return success;
        }

        /// <summary>
        /// Создаёт zip-архив, в который помещает документ, подписи, квитанции.
        /// Сохраняет zip-архив по переданному пути <paramref name="fullZipFileName"/>.
        /// </summary>
        /// <param name="fullZipFileName">Полный путь и имя сохраняемого файла.</param>
        /// <returns><see langword="true"/> если запись была сохранена, иначе - <see langword="false"/>.</returns>
        public bool SaveToZip(
            Document document,
            List<DocumentEvent> documentEvents,
            string fullZipFileName)
        {
            var downloadedZipInfo =
                _database.GetDownloadedFilesInfo(_documentId, Connector.Common.Core.DownloadedFileType.Zip);

            var downloadSettings = _clientWrapper.AccountConfigurations.Download.Document;
            if (!CanDownloadOrReload(document, downloadSettings.CanReloadZip, documentEvents, downloadedZipInfo))
                return true;

            // The extension check ignores case, so "out.ZIP" is accepted while "out.zip.tmp" is
            // rejected.
            if (!fullZipFileName.EndsWith(".zip", StringComparison.OrdinalIgnoreCase))
            {
                Logger.Write($"Неверный путь для сохранения zip архива: {fullZipFileName}.");
                return false;
            }

            // Code page 866 is used for entry names in the archive. The using declaration disposes
            // the archive on every return path below.
            using var zipFile = new ZipFile(Encoding.GetEncoding(866));
            // контент (тело) документа и подписей - обязательно по спецификации 1.10.*)
            var contents = _clientWrapper.GetDocumentContent(_documentId);
            // Content is the one required entry. Without it, the method returns false and no
            // archive or record is written.
            if (string.IsNullOrEmpty(contents?.Filename))
            {
                Logger.Write($"Не удалось загрузить контент документа с id {_documentId}.");
                return false;
            }
            zipFile.AddEntry(contents.Filename, contents.Content);

            if (downloadSettings.NeedDownloadProtocol)
            {
                var (protocolIsError, protocolWrapper) = _clientWrapper.GetProtocol(_documentId);
                // For each optional part, an API error abandons the whole archive with false,
                // while a missing part is only logged and left out.
                if (protocolIsError)
                {
                    return false;
                }
                var protocol = protocolWrapper;
                if (string.IsNullOrEmpty(protocol?.Filename))
                {
                    Logger.Write($"Протокол передачи документа с id {_documentId} отсутствует.");
                }
                else
                {
                    zipFile.AddEntry(protocol.Filename, protocol.Content);
                }
            }

            if (downloadSettings.NeedDownloadSign)
            {
                var (hasError, signatures) = _clientWrapper.GetSignatures(_documentId);
                if (hasError)
                    return false;

                if (signatures == null || !signatures.Any())
                {
                    Logger.Write($"Подписи для документа с id {_documentId} отсутствуют.");
                }
                else
                {
                    // Signature names here are built from the full content file name, extension
                    // included. SaveContentSign strips the extension first.
                    var signs = Connector.Common.CommonExtensions.GetSignFiles(signatures, contents.Filename);

                    foreach (var (_, fileName, content) in signs)
                    {
                        zipFile.AddEntry(fileName, content);
                    }
                }
            }

            // Tickets are fetched when either flag is set, because ticket signatures need the
            // tickets even if the tickets themselves are not saved.
            if (downloadSettings.NeedDownloadTicket || downloadSettings.NeedDownloadSign)
            {
                var (hasError, tickets) = _clientWrapper.GetTicketsList(_documentId);
                if (hasError)
                    return false;

                if (tickets == null || tickets.Count == 0)
                {
                    Logger.Write($"Квитанции для документа с id {_documentId} отсутствуют.");
                }
                else
                {
                    foreach (var ticket in tickets)
                    {
                        if (downloadSettings.NeedDownloadTicket)
                            zipFile.AddEntry(ticket.Content.Filename, ticket.Content.Content);

                        if (downloadSettings.NeedDownloadSign)
                        {
                            var signs = Connector.Common.CommonExtensions.GetSignFiles(ticket, null);

                            foreach (var (_, fileName, content) in signs)
                            {
                                zipFile.AddEntry(fileName, content);
                            }
                        }
                    }
                }
            }

            if (downloadSettings.NeedDownloadMetadata)
            {
                var (hasError, documentById) = _clientWrapper.GetDocument(_documentId);
                if (hasError)
                    return false;

                // The entry name comes from the caller's document, but its text comes from the
                // document fetched just above.
                var fileName = Path.GetFileNameWithoutExtension(document.Filename) + MetadataExtension;
                if (documentById != null)
                {
                    zipFile.AddEntry(fileName, GetDocumentMetadata(documentById));

                    Logger.Write($"Файл с метаданными документа загружен {fileName} с идентификатором {_documentId}.");
                }
                else
                {
                    Logger.Write($"Файл с метаданными документа с id {_documentId} отсутствует.");
                }
            }

            // Unlike SavePdf, no PDF mask check applies here, since the entry keeps the server's
            // file name.
            if (Docinfo.FormType.IsStruct() && downloadSettings.NeedDownloadPdf)
            {
                var (isError, pdfWrapper) = _clientWrapper.GetPdf(_documentId);
                if (isError)
                {
                    return false;
                }

                var pdfFile = pdfWrapper;
                if (string.IsNullOrEmpty(pdfFile?.Filename))
                {
                    Logger.Write($"Печатная форма для документа с id {_documentId} отсутствует.");
                }
                else
                {
                    zipFile.AddEntry(pdfFile.Filename, pdfFile.Content);
                }
            }

            // The target path is chosen only after every part is collected, so an abandoned
            // archive never reserves a name. With CanReloadZip on and an existing recorded zip,
            // that file is overwritten.
            fullZipFileName = GetLocalOrFreeFileName(downloadedZipInfo, downloadSettings.CanReloadZip, fullZipFileName);

            zipFile.Save(Connector.Common.CommonExtensions.AddPrefixForLongFullFileName(fullZipFileName));
            // The record stores Docinfo.Filename as the original name, which is why Docinfo must
            // be set before this method.
            _database.AddDownloadedFileInfo(_documentId, Connector.Common.Core.DownloadedFileType.Zip, Docinfo.Filename, fullZipFileName);

            Logger.Write($"Zip архив документа с id {_documentId} загружен {fullZipFileName}.");
            return true;
        }

        /// <summary>
        /// Decides whether a part is fetched. With no records for the part, it returns true. With
        /// records and reloading off, it returns false. With records and reloading on, it returns
        /// true, except when there is exactly one event and it is Delivered: then the result is
        /// true only if IsUpdOrUcd is false for the document's FormatCode. So two Delivered events
        /// give true, and one Delivered event with a matching format gives false.
        /// </summary>
        private bool CanDownloadOrReload(Document document,
            bool canReloadSetting,
            IReadOnlyCollection<DocumentEvent> documentEvents,
            List<Connector.Common.Core.DownloadedFileInfo> infoLoadedFiles)
        {
            if (infoLoadedFiles.Any())
            {
                if (canReloadSetting)
                {
                    if (documentEvents != null && documentEvents.Count == 1 && documentEvents.All(x => x.EventType == DocumentEventType.Delivered))
                        return !Connector.Common.Core.KndFormatCode.IsUpdOrUcd(document.FormatCode);

                    return true;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds UTF-8 text of "Name:value" lines with no byte order mark, for example "Id:42".
        /// Values are formatted by string interpolation, so dates and numbers follow the current
        /// culture.
        /// </summary>
        private byte[] GetDocumentMetadata(Document document)
        {
            var sb = new StringBuilder();
            sb.AppendLine($"{nameof(document.Id)}:{document.Id}");
            sb.AppendLine($"{nameof(document.TypeId)}:{document.TypeId}");
            sb.AppendLine($"{nameof(document.TypeName)}:{document.TypeName}");
            sb.AppendLine($"{nameof(document.DocumentTypeCode)}:{document.DocumentTypeCode}");
            sb.AppendLine($"{nameof(document.Description)}:{document.Description}");
            sb.AppendLine($"{nameof(document.BarcodeType)}:{document.BarcodeType}");
            sb.AppendLine($"{nameof(document.BarcodeValue)}:{document.BarcodeValue}");
            sb.AppendLine($"{nameof(document.SenderId)}:{document.SenderId}");
            sb.AppendLine($"{nameof(document.ReceiverId)}:{document.ReceiverId}");
            sb.AppendLine($"{nameof(document.ParticipantId)}:{document.ParticipantId}");
            sb.AppendLine($"{nameof(document.ParticipantName)}:{document.ParticipantName}");
            sb.AppendLine($"{nameof(document.Status)}:{document.Status}");
            sb.AppendLine($"{nameof(document.Date)}:{document.Date}");
            sb.AppendLine($"{nameof(document.RequestSign)}:{document.RequestSign}");
            sb.AppendLine($"{nameof(document.Number)}:{document.Number}");
            sb.AppendLine($"{nameof(document.NetSum)}:{document.NetSum}");
            sb.AppendLine($"{nameof(document.VatSum)}:{document.VatSum}");
            sb.AppendLine($"{nameof(document.TotalSum)}:{document.TotalSum}");
            sb.AppendLine($"{nameof(document.IsMarked)}:{document.IsMarked}");
            sb.AppendLine($"{nameof(document.Created)}:{document.Created}");
            sb.AppendLine($"{nameof(document.SendDate)}:{document.SendDate}");
            sb.AppendLine($"{nameof(document.ReceiveDate)}:{document.ReceiveDate}");
            sb.AppendLine($"{nameof(document.IsDocflowCompleted)}:{document.IsDocflowCompleted}");
            sb.AppendLine($"{nameof(document.Comment)}:{document.Comment}");
            sb.AppendLine($"{nameof(document.ContractNumber)}:{document.ContractNumber}");
            sb.AppendLine($"{nameof(document.ContractDate)}:{document.ContractDate}");
            sb.AppendLine($"{nameof(document.Type)}:{document.Type}");
            sb.AppendLine($"{nameof(document.FormType)}:{document.FormType}");
            sb.AppendLine($"{nameof(document.SellerCode)}:{document.SellerCode}");
            sb.AppendLine($"{nameof(document.BuyerCode)}:{document.BuyerCode}");
            sb.AppendLine($"{nameof(document.FormatVersion)}:{document.FormatVersion}");
            sb.AppendLine($"{nameof(document.FormatCode)}:{document.FormatCode}");
            sb.AppendLine($"{nameof(document.RevokeReason)}:{document.RevokeReason}");
            sb.AppendLine($"{nameof(document.ContractDescription)}:{document.ContractDescription}");
            sb.AppendLine($"{nameof(document.IsRoaming)}:{document.IsRoaming}");
            sb.AppendLine($"{nameof(document.IsPrintable)}:{document.IsPrintable}");
            // Each relation adds four indexed lines, such as "Relations[0].Id:…". A document with
            // no relations adds none, and the remaining properties follow.
            for (var i = 0; i < document.Relations.Count; i++)
            {
                sb.AppendLine($"{nameof(document.Relations)}[{i}].Id:{document.Relations[i].Id}");
                sb.AppendLine($"{nameof(document.Relations)}[{i}].ParentId:{document.Relations[i].ParentId}");
                sb.AppendLine($"{nameof(document.Relations)}[{i}].Relation:{document.Relations[i].Relation}");
                sb.AppendLine($"{nameof(document.Relations)}[{i}].Description:{document.Relations[i].Description}");
            }
            sb.AppendLine($"{nameof(document.StatusName)}:{document.StatusName}");
            sb.AppendLine($"{nameof(document.RejectReason)}:{document.RejectReason}");
            sb.AppendLine($"{nameof(document.Filename)}:{document.Filename}");
            sb.AppendLine($"{nameof(document.SenderName)}:{document.SenderName}");
            sb.AppendLine($"{nameof(document.ReceiverName)}:{document.ReceiverName}");
            sb.AppendLine($"{nameof(document.ExistRouteSigner)}:{document.ExistRouteSigner}");
            sb.AppendLine($"{nameof(document.StatusChanged)}:{document.StatusChanged}");
            sb.AppendLine($"{nameof(document.PackageId)}:{document.PackageId}");
            return Encoding.UTF8.GetBytes(sb.ToString());
        }
    }
}
