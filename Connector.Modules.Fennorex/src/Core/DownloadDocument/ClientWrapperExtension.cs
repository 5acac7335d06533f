/*
 * Saves one document to disk: it loads document info through SaveDocumentHelper, resolves a city
 * name from the GLN for listed document types, builds the target name and folders, then writes
 * either a zip container or the content with optional signature, PDF, protocol and ticket files.
 * Cancellation and every exception are logged and end the call with false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Connector.Common;
using Connector.Common.Core;
using CourierPlatform.Core.Courier;
using Syletro.Eds.Api;

namespace Connector.Modules.Fennorex.Core.DownloadDocument
{
    /// <summary>
    ///     Расширение IClientWrapper
    /// </summary>
    internal static class ClientWrapperExtension
    {
        private const string ExtensionZip = ".zip";

        /// <summary>
        ///     Скачивание файлов
        /// </summary>
        /// <param name="clientWrapper"> CourierClientWrapper </param>
        /// <param name="document"> Документ </param>
        /// <param name="documentEvents"> События</param>
        /// <param name="form"> Формат документа </param>
        /// <returns> Истина - если успешно, ложь - если нет </returns>
        public static bool FennorexDownloadFiles(this IClientWrapper clientWrapper, Document document,
            List<DocumentEvent> documentEvents, DocumentForm form, ISqliteDatabase database,
            CancellationToken cancellationToken)
        {
            bool hasResult;
            string cityName = string.Empty;
            try
            {
                SaveDocumentHelper helper = new SaveDocumentHelper(document.Id, clientWrapper, database);
                // Document info must load first; without it nothing is written and false is
                // returned before any folder work.
                helper.SetDocInfo();
                if (helper.Docinfo == null)
                {
                    return false;
                }

                if (GlnHelper.DocumentMustHaveGln(document.DocumentTypeCode))
                {
                    // For GLN document types the document is fetched again; if that yields no
                    // document the passed one is kept. A GLN missing from the loaded table leaves
                    // cityName null.
                    document = clientWrapper.GetDocument(document.Id).Item2 ?? document;
                    cityName = GlnHelper.GetCityName(DocumentParser.GetGln(document));
                }

                FennorexDownloadStringBuilder builder = new FennorexDownloadStringBuilder(helper.Docinfo, cityName,
                    clientWrapper.AccountConfigurations.Download, clientWrapper.AccountConfigurations.ConnectorLogin);
                builder.CreateFolderStruct();

                switch (form)
                {
                    case DocumentForm.Container:
                        // Example: a full name ending in .xml is written as the same path ending
                        // in .zip; a name without an extension gets .zip appended.
                        hasResult = helper.SaveToZip(
                            document, documentEvents,
                            Path.ChangeExtension(builder.FullFileName, ExtensionZip));
                        break;
                    case DocumentForm.Content:
                        hasResult = helper.SaveContent(builder.FullFileName);

                        // Extra files are saved only when the account's configured form is also
                        // Content; otherwise a Content request writes the content file alone.
                        if (clientWrapper.AccountConfigurations.Download.Document.Form == DocumentForm.Content)
                        {
                            cancellationToken.ThrowIfCancellationRequested();

                            string folderPath = Path.GetDirectoryName(builder.FullFileName);
                            // Without a directory part the download fails and none of the extra
                            // files are attempted.
                            if (string.IsNullOrEmpty(folderPath))
                            {
                                hasResult = false;
                                Logger.Write($"Не удалось получить каталог {builder.FullFileName}.");
                                break;
                            }

                            // Bool &= evaluates both sides, so each later file is still attempted
                            // after a failure, while any single failure makes the result false.
                            // Cancellation is checked between the steps.
                            hasResult &= helper.SaveContentSign(folderPath);

                            cancellationToken.ThrowIfCancellationRequested();
                            hasResult &= helper.SavePdf(document, documentEvents, folderPath);

                            cancellationToken.ThrowIfCancellationRequested();
                            hasResult &= helper.SaveProtocol(document, documentEvents, folderPath);

                            cancellationToken.ThrowIfCancellationRequested();
                            hasResult &= helper.SaveTicketAndSign(folderPath);
                        }

                        break;
                    default:
                        // The exception text names the account's configured form, not the
                        // requested one; the general catch below turns it into false.
                        throw new ArgumentOutOfRangeException(
                            clientWrapper.AccountConfigurations.Download.Document.Form.ToString());
                }
            }
            catch (OperationCanceledException)
            {
                hasResult = false;
                Logger.Write("Завершение загрузки документов по причине отмены выполнения.");
            }
            catch (Exception e)
            {
                hasResult = false;
                Logger.Write($"При скачивании документа с id {document.Id} возникла ошибка.", e);
            }

            return hasResult;
        }
    }
}
