/*
 * Sends structured XML documents packed in zip archives, one archive at a time. InZipFile extracts
 * an archive into temp/<archive name> beside it, builds a card for each top-level XML file and
 * uploads every document that has one. The archive goes to Sent on success and to ErrorSent on
 * failure. Failed files and their server responses are collected in <name>_ServerResponse.zip, and
 * after a failure successful files go to <name>_Correct.zip under Sent. The fields _zipFile and
 * _errorZipFile carry those routes between ProcessingIsComplete calls for one archive and are
 * cleared before the next one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Connector.Common;
using CourierPlatform.Settings;
using Ionic.Zip;
using Syletro.Eds.Api;
using Ninject;

namespace CourierPlatform.Core.Courier
{
    class UploadByZipArchive
    {
        /// <summary>
        /// Окончание имени файла с текстом ошибки загрузки.
        /// </summary>
        private const string FileNameError = "_Error.xml";

        /// <summary>
        /// Suffix of the zip in ErrorSent that gathers failed documents and their server responses;
        /// for example, archive a.zip gives a_ServerResponse.zip.
        /// </summary>
        private const string ZipFileNameError = "_ServerResponse.zip";

        /// <summary>
        /// Аккаунт.
        /// </summary>
        private readonly Account _account;

        /// <summary>
        /// Обертка. 
        /// </summary>
        private readonly IClientWrapper _clientWrapper;

        /// <summary>
        /// Обертка для фактоинков.
        /// </summary>
        private readonly IFactoringWrapper _factoringWrapper;

        /// <summary>
        /// Archive paths to process, taken as given; Exchange goes through them in order.
        /// </summary>
        private readonly List<string> _filesFullFileNames;

        /// <summary>
        /// Where this archive went after its first failure, or empty while none has failed; set by
        /// ProcessingIsComplete and reset at the end of InZipFile.
        /// </summary>
        private string _errorZipFile;
        /// <summary>
        /// Where this archive went after its first success, under Sent; it has the same lifetime as
        /// _errorZipFile.
        /// </summary>
        private string _zipFile;

        /// <summary>
        /// Gets a factoring wrapper from the kernel and initialises it with the given client before
        /// any archive is handled.
        /// </summary>
        public UploadByZipArchive(List<string> fileList, IClientWrapper clientWrapper)
        {
            _filesFullFileNames = fileList;
            _clientWrapper = clientWrapper;
            _account = _clientWrapper.AccountConfigurations;
            var kernel = CourierPlatform.Kernel;
            _factoringWrapper = kernel.Get<IFactoringWrapper>();
            _factoringWrapper.Init(clientWrapper);
        }


        /// <summary>
        /// Archives are handled one after another; an exception that escapes InZipFile stops the
        /// remaining ones.
        /// </summary>
        public void Exchange()
        {
            foreach (var fullFileName in _filesFullFileNames)
            {
                InZipFile(fullFileName);
            }
        }

        /// <summary>
        /// Loads the courier settings each time it is called, which InZipFile does once per
        /// extracted XML file.
        /// </summary>
        private static OedoBase GetOedo()
        {
            var courierSettings = CourierPlatform.Kernel.Get<ICourierSettings>();
            courierSettings.Load();
            return OedoBase.GetOedo(courierSettings.ApiUrl);
        }

        private void InZipFile(string zipFileName)
        {
            Logger.Write("Отправка файлов из архива " + zipFileName);
            var fi = new FileInfo(zipFileName);
            // Extraction goes to temp/<archive file name, extension included> in the archive's
            // folder; a leftover folder of that name is deleted first so stale files are not sent
            // again.
            var directoryPath = Path.Combine(Path.GetDirectoryName(zipFileName) ?? throw new InvalidOperationException(), "temp", fi.Name);
            if (Directory.Exists(directoryPath))
            {
                Directory.Delete(directoryPath, true);
            }

            try
            {
            Directory.CreateDirectory(directoryPath);
            using (ZipFile zip = ZipFile.Read(zipFileName))
            {
                // The base path ends with a separator so that a sibling such as a.zip2 cannot pass
                // the prefix test for a.zip.
                var basePath = Path.GetFullPath(directoryPath)
                                   .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) +
                               Path.DirectorySeparatorChar;
                foreach (var entry in zip.Entries.ToList())
                {
                    // Each entry is resolved to a full path and skipped if it would land outside
                    // the extraction folder; for example, an entry named ../b.xml resolves into
                    // temp itself and fails the prefix test.
                    var targetPath = Path.GetFullPath(Path.Combine(directoryPath, entry.FileName));
                    if (!targetPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                    {
                        Logger.Write($"Элемент архива {entry.FileName} пропущен: путь выходит за пределы каталога распаковки.");
                        continue;
                    }

                    entry.Extract(directoryPath);
                }
            }

                // Only .xml files at the top of the extraction folder are read; XML inside archive
                // subfolders is not.
                var files = Directory.GetFiles(directoryPath, "*.xml");
                var dcs = new List<StructLocalDocument>();
                foreach (var file in files)
                {
                    // No signature is passed, and a file whose card cannot be built is left out of
                    // the upload.
                    var doc = new StructLocalDocument(file, null, GetOedo(), _clientWrapper);
                    doc.CreateCard();
                    if (doc.DocumentCard != null)
                    {
                        dcs.Add(doc);
                    }
                }

                // With no usable document, the archive goes to ErrorSent and an _Error.xml
                // response is written beside it under the name ExternMove returned. _errorZipFile
                // stays empty, so the blocks below have nothing to do.
                if (!dcs.Any())
                {
                    var fileError = Path.Combine(Path.GetDirectoryName(zipFileName) ?? throw new InvalidOperationException(), "ErrorSent",
                        Path.GetFileName(zipFileName));
                    fileError = Helper.ExternMove(zipFileName, fileError);
                    var fileNameResultError = Path.Combine(Path.GetDirectoryName(fileError) ?? throw new InvalidOperationException(),
                                  Path.GetFileNameWithoutExtension(fileError)) +
                              FileNameError;
                    LocalDocumentBase.SaveResponse("Не обнаружено ни одного структурированного документа.",
                        fileNameResultError, false);
                    Directory.Delete(directoryPath, true);
                }

                foreach (var doc in dcs)
                {
                    // With AutoInputDataOfSigner set, the signer's certificate data is corrected
                    // using the client's INN before the upload.
                    if (_account.Upload.Struct.AutoInputDataOfSigner)
                    {
                        doc.CorrectCertificateData(_clientWrapper.Inn);    
                    }
                    var resultAddDocument = _clientWrapper.AddDocument(doc);
                    // Every document is finished right after its upload, and its ResponseIsSuccess
                    // then decides the archive's route; on failure, the server's error text from
                    // Item2 goes into the response zip.
                    doc.ProcessingIsComplete(_factoringWrapper);

                    if (!doc.ResponseIsSuccess)
                    {
                        ProcessingIsComplete(zipFileName, false, resultAddDocument.Item2, doc.FullFileName);
                    }
                    else
                    {
                        ProcessingIsComplete(zipFileName, true, filename : doc.FullFileName);
                    }
                }

                // Runs only if a failure was recorded while the archive is still at its original
                // path.
                if (!string.IsNullOrEmpty(_errorZipFile) && File.Exists(zipFileName))
                {
                    var fileNameResultError = Path.Combine(Path.GetDirectoryName(_errorZipFile) ?? throw new InvalidOperationException(),
                                  Path.GetFileNameWithoutExtension(_errorZipFile)) +
                              ZipFileNameError;

                    Helper.ExternMove(zipFileName, _errorZipFile);
                    Logger.Write("Ошибка отправки/обработки архива. перемещён по адресу " + _errorZipFile + ". ", new Exception());
                    Logger.Write("Результат обработки записан в файл " + fileNameResultError);
                }

                // Handles mixed results where a document succeeded first. Example: doc1 succeeds,
                // moving a.zip to Sent. doc2 fails, so _errorZipFile becomes ErrorSent/a.zip
                // without a move and a_ServerResponse.zip is created there. This block then moves
                // Sent/a.zip into ErrorSent.
                if (!string.IsNullOrEmpty(_errorZipFile))
                {
                    var pathError = Path.Combine(Path.GetDirectoryName(_errorZipFile) ?? throw new InvalidOperationException(),
                        Path.GetFileNameWithoutExtension(_errorZipFile)) + ZipFileNameError;
                    if (File.Exists(pathError))
                    {
                        if (File.Exists(_zipFile))
                        {
                            var fileNameError = Path.Combine(Path.GetDirectoryName(zipFileName) ?? throw new InvalidOperationException(), "ErrorSent",
                            Path.GetFileName(zipFileName));
                            Helper.ExternMove(_zipFile, fileNameError);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A failure anywhere in the try is recorded against the archive with the full
                // exception text and no document file; the archive moves to ErrorSent if it is
                // still in place.
                ProcessingIsComplete(zipFileName, false, e.ToString());
            }

            // The extraction folder is removed whatever happened in the try, then the per-archive
            // routes are cleared so the next archive starts without them.
            if (Directory.Exists(directoryPath))
            {
                Directory.Delete(directoryPath, true);
            }

            _zipFile = null;
            _errorZipFile = null;

        }

        /// <summary>
        /// Records one document's outcome, or an archive-wide error when filename is null.
        /// </summary>
        private void ProcessingIsComplete(string zipFileName, bool isOk, string exception = null, string filename = null)
        {
            if (!isOk)
            {
                //Если ошибка, перемещаем архив в ошибки.
                if (string.IsNullOrEmpty(_errorZipFile))
                {
                    // The first failure fixes the error route; the path ExternMove returns
                    // replaces the computed one, so later names derive from where the archive
                    // actually landed.
                    _errorZipFile = Path.Combine(Path.GetDirectoryName(zipFileName) ?? throw new InvalidOperationException(), "ErrorSent",
                        Path.GetFileName(zipFileName));
                    // The archive is moved to ErrorSent when it is still in its original place.
                    if (File.Exists(zipFileName))
                    {
                        _errorZipFile = Helper.ExternMove(zipFileName, _errorZipFile);
                    }
                }

                //Запись результата в архив.
                var fileNameResultError = Path.Combine(Path.GetDirectoryName(_errorZipFile) ?? throw new InvalidOperationException(),
                                              Path.GetFileNameWithoutExtension(_errorZipFile)) +
                                          ZipFileNameError;
                // The response zip is named after the error archive, for example
                // a_ServerResponse.zip; its folder is created because the archive may not have
                // been moved there.
                Directory.CreateDirectory(Path.GetDirectoryName(fileNameResultError) ?? throw new InvalidOperationException());
                // An existing response zip is reopened, so each failure adds to it instead of
                // replacing earlier entries.
                if (File.Exists(fileNameResultError))
                {
                    using (var zip = ZipFile.Read(fileNameResultError))
                    {
                        if (exception != null)
                        {
                            var response = Path.Combine(Path.GetDirectoryName(filename ?? _errorZipFile) ?? throw new InvalidOperationException(),
                                               Path.GetFileNameWithoutExtension(filename ?? _errorZipFile)) +
                                           "_ServerResponse.xml";
                            LocalDocumentBase.SaveResponse(exception, response, false);
                            zip.AddFile(response, string.Empty);
                        }

                        if (filename != null)
                        {
                            zip.AddFile(filename, string.Empty);
                        }
                        zip.Save(fileNameResultError);
                    }
                }
                else
                {
                    using (var zip = new ZipFile())
                    {
                        if (exception != null)
                        {
                            var response = Path.Combine(Path.GetDirectoryName(filename ?? _errorZipFile) ?? throw new InvalidOperationException(),
                                               Path.GetFileNameWithoutExtension(filename ?? _errorZipFile)) +
                                           "_ServerResponse.xml";
                            LocalDocumentBase.SaveResponse(exception, response, false);
                            zip.AddFile(response, string.Empty);
                        }
                        if (filename != null)
                        {
                            zip.AddFile(filename, string.Empty);
                        }
                        zip.Save(fileNameResultError);
                    }
                }
            }

            if (isOk && !string.IsNullOrEmpty(filename))
            {
                // The first success moves the archive to Sent if it is still in place and keeps
                // the returned path.
                if (string.IsNullOrEmpty(_zipFile))
                {
                    _zipFile = Path.Combine(Path.GetDirectoryName(zipFileName) ?? throw new InvalidOperationException(), "Sent", Path.GetFileName(zipFileName));

                    if (File.Exists(zipFileName))
                    {
                        _zipFile = Helper.ExternMove(zipFileName, _zipFile);
                    }
                }

                // After an earlier failure, successful files are gathered in Sent under the error
                // archive's base name plus _Correct.zip, appending to that zip when it already
                // exists.
                if (File.Exists(_errorZipFile))
                {
                    var pathToZip = Path.Combine(Path.GetDirectoryName(_zipFile) ?? throw new InvalidOperationException(),
                                        Path.GetFileNameWithoutExtension(_errorZipFile)) +
                                    "_Correct.zip";
                    if (File.Exists(pathToZip))
                    {
                        using (var zip = ZipFile.Read(pathToZip))
                        {
                            zip.AddFile(filename, string.Empty);
                            zip.Save(pathToZip);
                        }
                    }
                    else
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(pathToZip) ?? throw new InvalidOperationException());
                        using (var zip = new ZipFile())
                        {
                            zip.AddFile(filename, string.Empty);
                            zip.Save(pathToZip);
                        }
                    }
                }

                if (!string.IsNullOrEmpty(filename))
                {
                    Logger.Write($"Файл {filename} успешно обработан.");
                }
            }
        }
    }
}
