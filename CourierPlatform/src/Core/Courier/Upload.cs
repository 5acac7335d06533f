/*
 * Sends local files to the document exchange service in one pass. Init wires up the account, the
 * tracking database, the factoring wrapper and the settings. Proccess then runs each enabled mode
 * in a fixed order: structured XML, non-structured by XML card, non-structured by file name, zip
 * archives, then DBF generation. Each per-file upload method checks for cancellation and may
 * require a sibling .sgn signature, moving the file to ErrorSent when it is missing. It holds back
 * documents dated in the future, calls AddDocument, accepts when the server allows it, then
 * finishes the file and records it for status tracking.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using Connector.Common;
using Connector.Common.Core;
using Connector.Common.Settings;
using CourierPlatform.Settings;
using Ionic.Zip;
using Syletro.Eds.Api;
using Ninject;

namespace CourierPlatform.Core.Courier
{
    public class Upload : IUpload
    {
        #region Поля

        /// <summary>
        /// Account configuration taken from the client wrapper given to Init; Cfg reads its Upload
        /// section.
        /// </summary>
        private Account _account;
        /// <summary>
        /// Stored by Proccess so each per-file upload can stop between files; a cancellation raised
        /// inside the upload methods is caught by a surrounding catch and logged, not passed to the
        /// caller.
        /// </summary>
        private CancellationToken _cancellationToken;
        private IClientWrapper _clientWrapper;
        /// <summary>
        /// Loaded in Init; UploadStruct reads its ApiUrl for every structured file it sends.
        /// </summary>
        private ICourierSettings _courierSettings;
        /// <summary>
        /// Connection opened in Init for the Courier platform and this account's connector login;
        /// here it only registers sent documents for status tracking.
        /// </summary>
        private IConnection _dataBase;
        /// <summary>
        /// Created and initialised in Init, passed to every ProcessingIsComplete call, and disposed
        /// at the end of each Proccess.
        /// </summary>
        private IFactoringWrapper _factoringWrapper;

        #endregion Поля

        #region Свойства
        public ISqLiteDataBase Connection { get; set; }
        public bool HasOwnSettings => false;

        public string Name => "Стандартный модуль обработки событий.";

        public System.Windows.Forms.UserControl UserControl => null;

        public bool UseSubscription => false;
        public List<Syletro.Eds.Core.DocumentEventType> EventTypes { get; } = new List<Syletro.Eds.Core.DocumentEventType>();

        /// <summary>
        /// Reads _account.Upload afresh on each access, so it needs Init to have run first.
        /// </summary>
        private CourierUpload Cfg => _account.Upload;

        #endregion Свойства

        #region Методы

        /// <summary>
        /// Releases the factoring wrapper and drops the settings; Proccess calls this in its
        /// finally block, so the instance needs a fresh Init before another pass.
        /// </summary>
        public void Dispose()
        {
            _factoringWrapper.Dispose();
            _factoringWrapper = null;
            _courierSettings = null;
        }

        public void EventProcessed()
        {
            
        }

        /// <summary>
        /// Must run before Proccess: it pulls the database connection, factoring wrapper and
        /// courier settings from the kernel, initialising the wrapper with this client and loading
        /// the settings that UploadStruct later reads for the API address.
        /// </summary>
        public void Init(IClientWrapper clientWrapper)
        {
            _clientWrapper = clientWrapper;
            _account = clientWrapper.AccountConfigurations;
            _dataBase = CourierPlatform.Kernel.Get<ISqLiteDataBase>().GetConnection(ExchangePlatform.Courier, _account.ConnectorLogin);
            _factoringWrapper = CourierPlatform.Kernel.Get<IFactoringWrapper>();
            _factoringWrapper.Init(_clientWrapper);
            _courierSettings = CourierPlatform.Kernel.Get<ICourierSettings>();
            _courierSettings.Load();
        }

        public void Proccess(CancellationToken cancellationToken)
        {
            _cancellationToken = cancellationToken;
            // A token that is already cancelled throws here, outside the try, so the caller sees
            // it; later checks inside the upload methods throw within the try and end up logged
            // instead.
            cancellationToken.ThrowIfCancellationRequested();

            // One try covers all modes, so an exception that escapes one mode skips every later
            // mode in this pass; among the Send methods only SendNotStructByName catches its own
            // exceptions.
            try
            {
                Logger.Write("Отправка");
                var cfg = _account.Upload;
                if (cfg.Struct != null && cfg.Struct.Enabled)
                {
                    SendStruct();
                }
                if (cfg.NotStructByXmlCard.Enabled)
                {
                    SendNotStructByCard();
                }
                if (cfg.NotStructByName.Enabled)
                {
                    SendNotStructByName();
                }
                if (cfg.ByZipArchive != null && cfg.ByZipArchive.Enabled)
                {
                    SendByZipArchive();
                }
                // The order matters for DBF: the documents it generates land in the structured
                // folder, and SendStruct has already run, so they are sent on the next pass.
                if (cfg.ByDbf != null && cfg.ByDbf.Enabled)
                {
                    SendByDbf();
                }
                
                Logger.Write("Отправка завершена");
            }
            catch (Exception exception)
            {
                Logger.Write("Ошибка отправки документов на сервер. ", exception);
            }
            finally
            {
                // Runs after success and after an error alike, releasing the factoring wrapper
                // created by Init.
                Dispose();
            }
        }


        /// <summary>
        /// Links a just-uploaded structured document to server documents that share its invoice
        /// number and date and are between our company and the same counterparty. The form code
        /// (КНД) read from Файл/Документ selects where the number and date are found, and
        /// KndFormatCode.IsUcd chooses the relation type. Every error is logged and swallowed, so a
        /// failed link never stops the upload.
        /// </summary>
        internal void BindDocuments(ILocalDocumentBase doc)
        {
            try
            {
                var xmlDoc = new XmlDocument();
                xmlDoc.Load(doc.FullFileName);
                string number = String.Empty;
                DateTime date = default;
                string kND = string.Empty;
                // If the Документ node or its attributes are missing, kND stays empty and the
                // default branch logs and returns without searching.
                var node = xmlDoc.SelectSingleNode("Файл//Документ");
                if (node?.Attributes != null)
                {
                    kND = node.Attributes["КНД"].Value;
                }
                XmlAttributeCollection nodeAttributes;
                switch (kND)
                {
                    // Both codes in this group keep the number and date as attributes of СвСчФакт;
                    // the next group reads them from СчФ inside СвКСчФ.
                    case "1115131":
                    case "1115125":
                        {
                            var invoice = xmlDoc.SelectSingleNode("Файл//Документ//СвСчФакт");
                            nodeAttributes = invoice?.Attributes;
                            // When the node is absent, the search below still runs with an empty
                            // number and DateTime.MinValue.
                            if (nodeAttributes != null)
                            {
                                number = invoice.Attributes["НомерСчФ"].Value;
                                // The date must be day.month.year with dots and a two-digit day
                                // and month; any other form throws FormatException, which the
                                // outer catch logs.
                                date = DateTime.ParseExact(invoice.Attributes["ДатаСчФ"].Value, "dd.MM.yyyy",
                                    CultureInfo.InvariantCulture);
                            }

                            break;
                        }

                    case "1115127":
                    case "1115133":
                        {
                            var invoice = xmlDoc.SelectSingleNode("Файл//Документ//СвКСчФ//СчФ");
                            nodeAttributes = invoice?.Attributes;
                            if (nodeAttributes != null)
                            {
                                number = invoice.Attributes["НомерСчФ"].Value;
                                date = DateTime.ParseExact(invoice.Attributes["ДатаСчФ"].Value, "dd.MM.yyyy",
                                    CultureInfo.InvariantCulture);
                            }

                            break;
                        }

                    default:
                        Logger.Write(
                            "Ошибка определения типа документа. Значение атрибута КНД может иметь значение 1115125, 1115131, 1115127 или 1115133. Значение в документе " +
                            kND, new Exception());
                        return;
                }


                // From and To are the same day, so only documents dated exactly as the invoice
                // match.
                var date2 = new Syletro.Eds.Core.DateRange()
                {
                    From = date,
                    To = date
                };

                // The counterparty is looked up by the document's Iuedo, and the search is limited
                // to documents between our company and that one.
                var companyFour = _clientWrapper.ComClient.Company(doc.Iuedo);

                var myCompany = _clientWrapper.GetMyCompany();
                var sad2 = new Syletro.Eds.Api.Search.DocumentSearchArguments()
                {
                    Date = date2,
                    Number = number,
                    FirstCompanyId = myCompany.Id,
                    SecondCompanyId = companyFour.Id
                };
                var foundedDocs = _clientWrapper.ComClient.SearchDocumentsByParams(sad2);

                foreach (var founded in foundedDocs)
                {
                    try
                    {
                        // The search can return the document just uploaded, because doc.Id was set
                        // from AddDocument before this call; linking it to itself is skipped.
                        if (doc.Id == founded.Id)
                        {
                            continue;
                        }

                        // Each match gets its own relation with doc as the child; a failure is
                        // logged and the loop moves on to the next match.
                        _clientWrapper.ComClient.DocumentAddRelation(new Syletro.Eds.Api.DocumentRelation()
                        {
                            Description = "Связь с потенциальным родителем",
                            Id = doc.Id,
                            ParentId = founded.Id,
                            Relation = KndFormatCode.IsUcd(kND) ? Syletro.Eds.Core.RelationType.UcdDocument : Syletro.Eds.Core.RelationType.Invoice
                        });
                        Logger.Debug(string.Format("Документ с id {0} успешно привязан к документу с id {1}", doc.Id,
                            founded.Id));
                    }
                    catch (Exception e)
                    {
                        var mess = string.Format("Ошибка связывания документа с id {0} c документом с id {1}. {2}",
                            doc.Id, founded.Id, e.Message);
                        Logger.Write(mess, e);
                    }
                }
            }  
            catch (Exception ex)
            {
                Logger.Write("Ошибка связывания документов. " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Данный вид обработки формирует на основании dbf докумнеты,
        /// которые далее обрабываются "Стандартный модуль обработки событий."
        /// </summary>
        private void SendByDbf()
        {
            // Generated documents are written toward the structured-upload folder, where
            // SendStruct picks them up.
            var paths = _account.Upload.ByDbf.Paths;
            var destinationDir = _account.Upload.Struct.Path;
            foreach (var curPath in paths)
            {
                // Each configured path is scanned itself plus its immediate subfolders;
                // GetDirectories without a search option does not recurse.
                var dirs = new List<string>();
                dirs.Add(curPath);
                // Subfolders are taken from the current DBF path;
                // names containing "Sent" are excluded, which also covers "ErrorSent".
                dirs.AddRange(Directory.GetDirectories(curPath, "*")
                    .Where(s => s.IndexOf("ErrorSent", StringComparison.Ordinal) == -1 &&
                                s.IndexOf("Sent", StringComparison.Ordinal) == -1));

                // The "Sent" test runs on the whole path string returned by GetDirectories, so a
                // configured path that itself contains "Sent" contributes no subfolders.
                foreach (var d in dirs)
                {
                    var dbfFiles = Directory.GetFiles(d, "*.DBF");
                    if (dbfFiles.Any())
                    {
                        // The first .xsl whose name does not start with '~' is used for every DBF
                        // in the folder; when none qualifies, indexing the empty list throws
                        // ArgumentOutOfRangeException, which Proccess logs.
                        var fileXsl = Directory.GetFiles(d, "*.xsl")
                            .Where(n => Path.GetFileName(n)[0] != '~')
                            .ToList()[0];
                        foreach (var fileDbf in dbfFiles)
                        {
                            Logger.Write($"Формировавание документов, на основании DBASE IV {fileDbf}");
                            // Each DBF file is paired with the shared destination folder and the
                            // stylesheet chosen above.
                            var douDoc = new DbfDocument(fileDbf, destinationDir, fileXsl);
                            douDoc.GenerateDocs();
                            douDoc.ProcessingIsComplete();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Takes every file in the zip folder regardless of extension and hands the whole list to
        /// one UploadByZipArchive, which handles each archive and its error routing.
        /// </summary>
        private void SendByZipArchive()
        {
            var files = new List<string>();
            files.AddRange(Directory.GetFiles(Cfg.ByZipArchive.Path, "*"));
            // An empty folder ends here before anything is logged.
            if (files.Any() == false)
            {
                return;
            }

            Logger.Write("Распаковка документов из zip архивов");
            var uploadByZipArchive = new UploadByZipArchive(files, _clientWrapper);
            uploadByZipArchive.Exchange();
            Logger.Write("Распаковка документов из zip архивов завершена");
        }

        /// <summary>
        /// Only .xml files whose names begin with "card_" (case-sensitive) count as cards; each is
        /// processed with the folder path so that error files stay beside it.
        /// </summary>
        private void SendNotStructByCard()
        {
            var files = Directory.GetFiles(Cfg.NotStructByXmlCard.Path, "*.xml")
                .Where(x => Path.GetFileName(x)
                .StartsWith("card_")).ToList();
            if (files.Count > 0)
            {
                Logger.Write("Отправка неструктурированных документов на основании XML карты документа");
                foreach (var file in files)
                {
                    UploadNotStructByCard(file, Cfg.NotStructByXmlCard.Path);
                }

                Logger.Write("Отправка неструктурированных документов на основании XML карты документа завершено");
            }
        }

        /// <summary>
        /// Catches its own exceptions, so a failure in one folder skips the remaining folders but
        /// not the zip and DBF modes that follow in Proccess.
        /// </summary>
        private void SendNotStructByName()
        {
            try
            {
                Logger.Write("Отправка неструктурированных документов на основании имени файла");
                foreach (var folder in Cfg.NotStructByName.Folders)
                {
                    if (folder.Enabled)
                    {
                        // Extensions starting with ".~" or ".`" are skipped, as are ".sgn" files,
                        // which UploadNotStructByName reads as signatures rather than sending them
                        // as documents.
                        var files = Directory.GetFiles(folder.Path).Where(c =>
                                !Path.GetExtension(c).StartsWith(".~") && !Path.GetExtension(c).StartsWith(".`") &&
                                !Path.GetExtension(c).StartsWith(".sgn"))
                            .ToList();
                        if (files.Any())
                        {
                            Logger.Write("Отправка файлов из директории " + folder.Path);
                            foreach (var file in files)
                            {
                                UploadNotStructByName(file, folder);
                            }
                        }
                    }
                }

                Logger.Write("Отправка неструктурированных документов на основании имени файла завершена");
            }
            catch (Exception e)
            {
                Logger.Write("Ошибка отправки неструктурированных файлов на основании имени файла. ", e);
            }
        }

        /// <summary>
        /// Sends every .xml file in the structured folder except those whose names begin with
        /// "attributes_" in any letter case; both sides are upper-cased before comparing.
        /// </summary>
        private void SendStruct()
        {
            var files = Directory.GetFiles(Cfg.Struct.Path, "*.xml")
                .Where(c => !Path.GetFileName(c).ToUpper().StartsWith("attributes_".ToUpper())).ToList();
            if (files.Count > 0)
            {
                Logger.Write("Отправка структурированных документов");
                foreach (var file in files)
                {
                    UploadStruct(file);
                }

                Logger.Write("Отправка структурированных документов завершена");
            }
        }

        /// <summary>
        /// Uploads one document described by an XML card. A card that fails VerificationCard is
        /// finished at once. A valid one may be held back if it is dated in the future, or rejected
        /// to ErrorSent when a required signature is missing; otherwise it is added together with
        /// its attachments.
        /// </summary>
        private void UploadNotStructByCard(string file, string dir)
        {
            _cancellationToken.ThrowIfCancellationRequested();
            Logger.Write("Отправка документа по карте " + file);
            var doc = new NotStructLocalDocumentByXML(file, Cfg.NotStructByXmlCard.WithSignature);
            if (doc.VerificationCard())
            {
                // With FutureDocSing on, a card dated after the current local time is left
                // untouched, so the next pass finds it again.
                if (Cfg.FutureDocSing && doc.DocumentCard.Date > DateTime.Now)
                {
                    Logger.Write($"Дата документа {file} находится в будущем. Документ будет отправлен позже.");
                    return;
                }
                string signature = null;
                if (Cfg.NotStructByXmlCard.WithSignature)
                {
                    signature = doc.GetSignatureFilename();
                    if (!System.IO.File.Exists(signature))
                    {
                        // On a missing signature, both doc.FullFileName and the file with the same
                        // base name and an .xml extension go to ErrorSent next to the card, and an
                        // error response named after the base name plus
                        // LocalDocumentBase.FileNameError is written there.
                        var errordir = System.IO.Path.Combine(dir, "ErrorSent");
                        var messageError =
                            $"Для создания документа на основе файла {doc.FullFileName} не найдена подпись (файл с расширением .sgn).";
                        Logger.Write("Документ не отправлен.", new Exception(messageError));
                        var fileNameError = System.IO.Path.Combine(errordir, System.IO.Path.GetFileName(doc.FullFileName));
                        Helper.ExternMove(doc.FullFileName, fileNameError);
                        Helper.ExternMove(System.IO.Path.ChangeExtension(doc.FullFileName, "xml"),
                            System.IO.Path.ChangeExtension(fileNameError, "xml"));
                        var pathNameError = System.IO.Path.Combine(errordir,
                            System.IO.Path.GetFileNameWithoutExtension(doc.FullFileName) + LocalDocumentBase.FileNameError);
                        LocalDocumentBase.SaveResponse(messageError, pathNameError, false);
                        return;
                    }
                }

                // AddDocument returns a pair: the created server document, or null with an error
                // text in Item2.
                var resultAddDocument = _clientWrapper.AddDocument(doc);
                if (resultAddDocument.Item1 != null)
                {
                    doc.Id = resultAddDocument.Item1.Id;
                    if (doc.Attachments != null)
                    {
                        // Attachments are added one by one after the document exists, using the Id
                        // just set.
                        foreach (var curAtt in doc.Attachments)
                        {
                            _clientWrapper.AddDocumentAttachment(doc.Id, curAtt);
                        }
                    }

                    // Acceptance is tried only when no signature is required, or when the
                    // signature file found earlier no longer exists after AddDocument; it then
                    // runs only if the server document offers the AttachmentsAccept action.
                    if (!Cfg.NotStructByXmlCard.WithSignature ||
                        (!string.IsNullOrEmpty(signature) && !System.IO.File.Exists(signature)))
                    {
                        var actions = resultAddDocument.Item1.Actions;
                        if (actions.HasFlag(Syletro.Eds.Core.Actions.AttachmentsAccept))
                        {
                            _clientWrapper.ComClient.DocumentAccept(resultAddDocument.Item1.Id);
                        }
                    }
                }
                else
                {
                    doc.SendError = resultAddDocument.Item2;
                }

                // The file is finished when there was no error or the error text contains "ER"
                // (ordinal, case-sensitive); any other error skips ProcessingIsComplete and
                // tracking. Tracking is recorded only when the upload gave the document a nonzero
                // Id.
                if ((doc.SendError != null && doc.SendError.Contains("ER")) || doc.SendError == null)
                {
                    doc.ProcessingIsComplete(_factoringWrapper);
                    if (Cfg.StatusMonitoring && doc.Id != 0)
                    {
                        _dataBase.InsertDocumentForTrackingStatus(doc.Id, doc.FullFileName);
                    }
                }
            }
            else
            {
                doc.ProcessingIsComplete(_factoringWrapper);
            }
        }

        /// <summary>
        /// Uploads one file whose document details come from its name, parsed with the folder's
        /// mask and date format. The mask is validated for each file, so an invalid mask logs its
        /// message once per file and sends nothing.
        /// </summary>
        private void UploadNotStructByName(string fullFileName, Folder folder)
        {
            string signature = null;
            _cancellationToken.ThrowIfCancellationRequested();
            var maskMessage = Helper.MaskValidation(folder.Mask);
            if (maskMessage != null)
            {
                Logger.Write(maskMessage);
                return;
            }

            if (Cfg.NotStructByName.WithSignature)
            {
                // The signature must sit in the folder root with the document's base name and
                // .sgn; for example, report.pdf needs report.sgn.
                signature = System.IO.Path.Combine(folder.Path,
                    System.IO.Path.GetFileNameWithoutExtension(fullFileName) + ".sgn");
                if (!System.IO.File.Exists(signature))
                {
                    // Only the document moves to ErrorSent; the error response file is written
                    // beside it there.
                    var errordir = System.IO.Path.Combine(folder.Path, "ErrorSent");
                    var messageError =
                        $"Для создания документа на основе файла {fullFileName} не найдена подпись (файл с названием {signature}).";
                    Logger.Write("Документ не отправлен.", new Exception(messageError));
                    var fileNameError = System.IO.Path.Combine(errordir, System.IO.Path.GetFileName(fullFileName));
                    Helper.ExternMove(fullFileName, fileNameError);

                    var pathNameError = System.IO.Path.Combine(errordir,
                        System.IO.Path.GetFileNameWithoutExtension(fullFileName) +
                        LocalDocumentBase.FileNameError);
                    LocalDocumentBase.SaveResponse(messageError, pathNameError, false);
                    return;
                }
            }

            // A null DocumentCard means no card could be built from the name; the file is then
            // left where it is, with nothing logged here.
            var doc = new NotStructLocalDocumentByName(fullFileName, folder.Mask, _clientWrapper, folder.FormatDate,
                signature);
            if (doc.DocumentCard != null)
            {
                if (Cfg.FutureDocSing && doc.DocumentCard.Date > DateTime.Now)
                {
                    Logger.Write($"Дата документа {fullFileName} находится в будущем. Документ будет отправлен позже.");
                    return;
                }
                var resultAddDocument = _clientWrapper.AddDocument(doc);
                if (resultAddDocument.Item1 != null)
                {
                    doc.Id = resultAddDocument.Item1.Id;

                    // Same acceptance rule as for cards: no signature required, or the checked
                    // signature has since disappeared, and the server offers AttachmentsAccept.
                    if (!Cfg.NotStructByName.WithSignature ||
                        (!string.IsNullOrEmpty(signature) && !System.IO.File.Exists(signature)))
                    {
                        var actions = resultAddDocument.Item1.Actions;
                        if (actions.HasFlag(Syletro.Eds.Core.Actions.AttachmentsAccept))
                        {
                            _clientWrapper.ComClient.DocumentAccept(resultAddDocument.Item1.Id);
                        }
                    }
                }
                else
                {
                    doc.SendError = resultAddDocument.Item2;
                }

                // Same completion rule as for card uploads: finished on no error or an error
                // containing "ER", then tracked if an Id was assigned.
                if ((doc.SendError != null && doc.SendError.Contains("ER")) || doc.SendError == null)
                {
                    doc.ProcessingIsComplete(_factoringWrapper);
                    if (Cfg.StatusMonitoring && doc.Id != 0)
                    {
                        _dataBase.InsertDocumentForTrackingStatus(doc.Id, doc.FullFileName);
                    }
                }
            }
        }

        /// <summary>
        /// Uploads one structured XML file. It builds the card through the OEDO object for the
        /// configured API address, uploads it and optionally links it to related documents. It then
        /// finishes the file and renames it to the name the card gives.
        /// </summary>
        private void UploadStruct(object arg)
        {
            _cancellationToken.ThrowIfCancellationRequested();
            var oedo = OedoBase.GetOedo(_courierSettings.ApiUrl);
            // arg is the file path; the parameter is typed object and only its ToString is used.
            var @fullfilename = arg.ToString();
            string signature = null;

            if (Cfg.Struct.WithSignature)
            {
                signature = Path.Combine(Path.GetDirectoryName(fullfilename),
                    Path.GetFileNameWithoutExtension(fullfilename) + ".sgn");

                // Unlike the non-structured modes, a missing signature here moves only the
                // document to ErrorSent and writes no response file.
                if (!File.Exists(signature))
                {
                    Logger.Write(
                        $"Для документа {fullfilename} не найдена подпись (файл с названием {signature}). Документ не отправлен.",
                        new FileNotFoundException());
                    var errordir = Path.Combine(Path.GetDirectoryName(fullfilename), "ErrorSent");
                    var fileNameError = Path.Combine(errordir, Path.GetFileName(fullfilename));
                    Helper.ExternMove(fullfilename, fileNameError);
                    return;
                }
            }

            var doc = new StructLocalDocument(fullfilename, signature, oedo, _clientWrapper);
            try
            {
                // CreateCard can throw; the catch below treats XmlException and all other
                // exceptions differently.
                doc.CreateCard();
                if (doc.DocumentCard != null)
                {
                    if (Cfg.FutureDocSing && doc.DocumentCard.Date > DateTime.Now)
                    {
                        Logger.Write($"Дата документа {fullfilename} находится в будущем. Документ будет отправлен позже.");
                        return;
                    }
                    var resultAddDocument = _clientWrapper.AddDocument(doc);
                    if (resultAddDocument.Item1 != null)
                    {
                        doc.Id = resultAddDocument.Item1.Id;
                        // Binding needs doc.Id from the upload, so it runs only after a successful
                        // AddDocument.
                        if (Cfg.BindDocuments)
                        {
                            BindDocuments(doc);
                        }

                        //подпись удалена, подпись будет в документе
                        if (!Cfg.Struct.WithSignature || (!string.IsNullOrEmpty(signature) && !File.Exists(signature)))
                        {
                            var actions = resultAddDocument.Item1.Actions;
                            if (actions.HasFlag(Syletro.Eds.Core.Actions.AttachmentsAccept))
                            {
                                _clientWrapper.ComClient.DocumentAccept(resultAddDocument.Item1.Id);
                            }
                        }
                    }
                    else
                    {
                        doc.SendError = resultAddDocument.Item2;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Write($"Ошибка отправки структурированного документа {e.Message}.", e);
                // An XML error is final: the document is finished with the error right away. Other
                // exceptions leave the document in place, so it is retried on a later pass.
                if (e is XmlException xmlException)
                {
                    doc.SendError = "XML. " + xmlException.Message;
                    doc.ProcessingIsComplete(_factoringWrapper);
                    return;
                }
                return;
            }

            // Without a card nothing was sent, and the file stays for the next pass.
            if (doc.DocumentCard == null)
            {
                return;
            }

            if ((doc.SendError != null && doc.SendError.Contains("ER")) || doc.SendError == null)
            {
                doc.ProcessingIsComplete(_factoringWrapper);
                // If the card's content file name differs from the local name, the local file is
                // renamed to it. Example: with FullFileName in\doc1.xml, Filename doc1.xml and
                // card name ON_1.xml, the file becomes in\ON_1.xml; Replace swaps every occurrence
                // of doc1.xml in the path.
                var orginFile = doc.FullFileName;
                var newFile = doc.DocumentCard.Content.Filename;
                if (!orginFile.Contains(newFile))
                {
                    try
                    {
                        // Renaming happens only if ProcessingIsComplete left the file at its
                        // original path; a failed rename is logged and does not stop tracking.
                        if (File.Exists(orginFile))
                        {
                            Helper.ExternMove(orginFile, orginFile.Replace(doc.Filename, newFile));
                            Logger.Write($"Документ - {doc.Filename} был переименован - {newFile}");
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Write($"Не удалось переименовать документ {orginFile}", ex);
                    }
                }

                // Tracking is registered with doc.FullFileName, which the rename above does not
                // assign.
                if (Cfg.StatusMonitoring && doc.Id != 0)
                {
                    _dataBase.InsertDocumentForTrackingStatus(doc.Id, doc.FullFileName);
                }
            }
        }

        #endregion Методы
    }
}
