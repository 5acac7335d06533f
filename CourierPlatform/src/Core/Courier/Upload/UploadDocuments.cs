/*
 * Scans configured local folders and sends the files it finds to the document exchange server
 * through the client wrapper, in up to four modes: structured XML documents, unstructured
 * documents described by a "card_" XML card, unstructured documents matched per folder, and
 * packages described by a "package_" XML card. Init must run first, because it stores the account
 * settings, the client wrapper, the database table prefix and the external filter that the modes
 * read. Process then runs each enabled mode in a fixed order. Each mode lists its files and builds
 * a local document or package object that checks and prepares itself, then uploads it. After that
 * it may bind documents to parents, accept them, finish and move the files, and record them for
 * status tracking. Errors are logged per file so one bad file does not stop the rest, and
 * cancellation is checked between files.
 */
using Connector.Common;
using Connector.Common.Core;
using Connector.Common.Settings;
using Connector.Common.Settings.UploadSettings;
using CourierPlatform.Core.Interfaces;
using CourierPlatform.Settings;
using Syletro.Eds.Api;
using Syletro.Eds.Core;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using CourierUpload = Connector.Common.Settings.UploadSettings.CourierUpload;

namespace CourierPlatform.Core.Courier.Upload
{
    /// <summary>
    /// Maps an XML element named DocumentCard with no namespace, holding a numeric Id and a Content
    /// element.
    /// </summary>
    [XmlRoot(Namespace = "", ElementName = "DocumentCard")]
    public class TicketCard
    {
        [XmlElement(ElementName = "Id")]
        public long Id { get; set; }

        [XmlElement(ElementName = "Content")]
        public Content Content { get; set; }
    }

    public class Content
    {
        /// <summary>
        /// The element is named Filename, which differs in case from the property, so this
        /// attribute is what lets serialization match it.
        /// </summary>
        [XmlElement("Filename")]
        public string FileName { get; set; }
    }

    /// <summary>
    /// Holds per-account state set by Init; one Process call runs all enabled upload modes and then
    /// disposes the database.
    /// </summary>
    public class UploadDocuments : IUpload
    {
        /// <summary>
        /// Compared against upper-cased file names, so structured scanning skips attribute files in
        /// any letter case: "attributes_1.xml" and "Attributes_1.xml" are both left out.
        /// </summary>
        private const string PrefixAttributesToUpper = "ATTRIBUTES_";
        /// <summary>
        /// Only XML files whose name starts with this exact lower-case prefix are read as
        /// unstructured document cards; the check is case-sensitive, so "Card_1.xml" is ignored.
        /// </summary>
        private const string XmlCardPrefix = "card_";
        /// <summary>
        /// Same rule for package cards: "package_7.xml" is read, "Package_7.xml" is not.
        /// </summary>
        private const string XmlPackageCardPrefix = "package_";
        private const string SearchPatternXml = "*.xml";

        private readonly ICourierSettings _courierSettings;
        private readonly IDocumentAttributeDataProvider _documentAttributeDataProvider;
        private readonly ExternalFilterLoader _externalFilterLoader;
        /// <summary>
        /// Used here only to record uploaded documents for status tracking; it gets an account
        /// prefix in Init and is disposed in Dispose.
        /// </summary>
        private readonly ISqliteDatabase _database;

        /// <summary>
        /// Set in Init from the account's connector login and passed to the structured and package
        /// checks; the two unstructured paths do not receive it.
        /// </summary>
        private IUploadDocumentsExternalFilter _externalFilter;
        /// <summary>
        /// Null until Init runs; _uploadConfig and Process dereference it, so calling Process
        /// before Init ends in the general error handler.
        /// </summary>
        private Account _account;
        private IClientWrapper _clientWrapper;
        public List<DocumentEventType> EventTypes { get; } = new List<DocumentEventType>();

        public UploadDocuments(ICourierSettings courierSettings, ISqliteDatabase database,
            IDocumentAttributeDataProvider documentAttributeDataProvider, ExternalFilterLoader externalFilterLoader)
        {
            _courierSettings = courierSettings;
            _database = database;
            _documentAttributeDataProvider = documentAttributeDataProvider;
            _externalFilterLoader = externalFilterLoader;
        }

        /// <summary>
        /// The module reports no settings of its own, no user control and no use of subscriptions.
        /// </summary>
        public bool HasOwnSettings => false;

        public string Name => "Модуль отправки документов";
        public UserControl UserControl => null;
        public bool UseSubscription => false;

        /// <summary>
        /// Reads _account.Upload on each access rather than caching it, so it always reflects the
        /// account object stored by Init.
        /// </summary>
        private CourierUpload _uploadConfig => _account.Upload;

        public void Dispose()
        {
            // Process calls this in its finally block, so the database is disposed at the end of
            // every run, whether it succeeded, failed or was cancelled.
            _database.Dispose();
        }

        /// <summary>
        /// Intentionally empty: this module has nothing to do after an event is processed.
        /// </summary>
        public void EventProcessed()
        {
        }

        public void Init(IClientWrapper clientWrapper)
        {
            // The account must be stored before the table prefix is set from its connector login,
            // so tracking rows are kept under an account-specific prefix.
            _clientWrapper = clientWrapper;
            _account = clientWrapper.AccountConfigurations;
            _database.SetTableNamePrefix(_account.ConnectorLogin);
            // The filter is loaded by connector login, so each account can have its own filter for
            // structured and package uploads.
            _externalFilter = _externalFilterLoader.LoadUploadDocumentsExternalFilter(_clientWrapper.AccountConfigurations.ConnectorLogin);
        }

        public void Process(CancellationToken cancellationToken)
        {
            try
            {
                // Each mode catches its own cancellation and returns normally, so the token is
                // checked again before the next enabled mode; that check throws into the catch
                // below and the remaining modes are skipped.
                cancellationToken.ThrowIfCancellationRequested();
                Logger.Write("Отправка документов.");
                var config = _account.Upload;
                // A missing settings section counts as disabled through the ?? false fallback;
                // modes run as structured, unstructured by card, unstructured by name, then
                // packages.
                if (config.DocumentsStruct?.Enabled ?? false)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    UploadStruct(cancellationToken);
                }
                if (config.DocumentsNotStructByXmlCard?.Enabled ?? false)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    UploadNotStructByXmlCard(cancellationToken);
                }
                if (config.DocumentsNotStructByName?.Enabled ?? false)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    UploadNotStructByName(cancellationToken);
                }
                if (config.DocumentPackages?.Enabled ?? false)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    UploadPackagesByXmlCard(cancellationToken);
                }

                Logger.Write("Отправка документов завершена.");
            }
            catch (OperationCanceledException)
            {
                // Reached when cancellation is noticed between modes; cancellation inside a mode
                // has already been logged by that mode.
                Logger.Write("Завершение отправки документов по причине отмены выполнения.");
            }
            catch (Exception ex)
            {
                // Any other exception, such as a null account when Init was not called, is logged
                // here and not rethrown.
                Logger.Error("Произошла ошибка отправки документов на сервер. ", ex);
            }
            finally
            {
                Dispose();
            }
        }

        /// <summary>
        /// Привязать документы
        /// </summary>
        internal void BindDocuments(ILocalDocumentBase doc)
        {
            try
            {
                // Rereads the local file from disk to get the invoice number and date that
                // identify its parent on the server. doc must already carry its server Id, because
                // that Id is skipped in the search results and becomes the child of each relation.
                var doc1 = new XmlDocument();
                doc1.Load(doc.FullFileName);
                var number = string.Empty;
                var date = new DateTime();
                var knd = string.Empty;
                var verForm = string.Empty;
                var nodeDocument = doc1.SelectSingleNode("Файл//Документ");
                var nodeFile = doc1.SelectSingleNode("Файл");
                // If the Документ node is absent, knd stays empty and the default branch handles
                // it. If the node exists without a КНД attribute, the indexer returns null and
                // .Value throws, which the outer catch logs; ВерсФорм below behaves the same way.
                if (nodeDocument?.Attributes != null)
                    knd = nodeDocument.Attributes["КНД"].Value;

                if (nodeFile?.Attributes != null)
                    verForm = nodeFile.Attributes["ВерсФорм"].Value;

                // Only the four Upd/Ukd codes lead to a search. Any other value, including an
                // empty one, is logged with the list of accepted codes, and the method returns
                // without contacting the server.
                switch (knd)
                {
                    case KndFormatCode.Upd:
                    case KndFormatCode.Ukd:
                        {
                            // Base documents take the number and date from СвСчФакт: format
                            // version "5.02" keeps them in НомерДок and ДатаДок, any other version
                            // in НомерСчФ and ДатаСчФ. If СвСчФакт is absent, number stays empty
                            // and date stays at DateTime's default, and the search below still
                            // runs with those values.
                            var node = doc1.SelectSingleNode("Файл//Документ//СвСчФакт")?.Attributes;
                            if (node != null)
                            {
                                number = verForm == "5.02" ? doc1.SelectSingleNode("Файл//Документ//СвСчФакт").Attributes["НомерДок"].Value :
                                    doc1.SelectSingleNode("Файл//Документ//СвСчФакт").Attributes["НомерСчФ"].Value;
                                // The date must match day.month.four-digit-year with dots exactly;
                                // any other shape throws FormatException, which the outer catch
                                // logs.
                                date = DateTime.ParseExact(verForm == "5.02" ? doc1.SelectSingleNode("Файл//Документ//СвСчФакт").Attributes["ДатаДок"].Value : doc1.SelectSingleNode("Файл//Документ//СвСчФакт").Attributes["ДатаСчФ"].Value, "dd.MM.yyyy", CultureInfo.InvariantCulture);
                            }
                            break;
                        }
                    case KndFormatCode.UpdCorrect:
                    case KndFormatCode.UkdCorrect:
                        {
                            // Correction documents take the number and date of the corrected
                            // invoice from СвКСчФ/СчФ, with the same attribute names in every
                            // format version.
                            var node = doc1.SelectSingleNode("Файл//Документ//СвКСчФ//СчФ")?.Attributes;
                            if (node != null)
                            {
                                number = doc1.SelectSingleNode("Файл//Документ//СвКСчФ//СчФ").Attributes["НомерСчФ"].Value;
                                date = DateTime.ParseExact(doc1.SelectSingleNode("Файл//Документ//СвКСчФ//СчФ").Attributes["ДатаСчФ"].Value, "dd.MM.yyyy", CultureInfo.InvariantCulture);
                            }
                            break;
                        }
                    default:
                        // These codes only build the error message; they match the cases handled
                        // above.
                        var kndSourceValue = new List<string>
                        {
                            KndFormatCode.Ukd,
                            KndFormatCode.Upd,
                            KndFormatCode.UkdCorrect,
                            KndFormatCode.UpdCorrect
                        };
                        Logger.Error(
                            $"Документ [{doc.FullFileName}] с id [{doc.Id}] невозможно связать с родительским документов. Для выполнения операции атрибут КНД должен иметь одно из значений: {string.Join(", ", kndSourceValue)}. Значение в документе {knd}.");
                        return;
                }
                // From and To are the same day, so the search asks for documents with exactly this
                // date and number between the own company and the counterparty resolved from
                // doc.Iuedo.
                var dateRange = new DateRange
                {
                    From = date,
                    To = date
                };
                var company = _clientWrapper.ComClient.Company(doc.Iuedo);
                var searchArguments = new DocumentSearchArguments()
                {
                    Date = dateRange,
                    Number = number,
                    FirstCompanyId = _clientWrapper.CompanyId,
                    SecondCompanyId = company.Id
                };
                var docsXmlDocuments = _clientWrapper.ComClient.SearchDocumentsByParams(searchArguments);
                // Each match gets its own relation; a failure on one is logged and the loop moves
                // on to the next.
                foreach (var searchResult in docsXmlDocuments)
                {
                    try
                    {
                        // The search can return the document just uploaded, since it carries the
                        // same number and date; skipping it keeps a document from being related to
                        // itself.
                        if (doc.Id == searchResult.Id)
                        {
                            continue;
                        }
                        // Codes that KndFormatCode.IsUcd accepts create a Correction relation; the
                        // others create a Main relation.
                        var relationType = KndFormatCode.IsUcd(knd) ? RelationType.Correction : RelationType.Main;
                        _clientWrapper.ComClient.DocumentAddRelation(new DocumentRelation
                        {
                            Id = doc.Id,
                            ParentId = searchResult.Id,
                            Relation = relationType,
                            Description = "Связь с потенциальным родителем"
                        });
                        Logger.Debug($"Документ с id [{doc.Id}] успешно привязан к документу с id [{searchResult.Id}].");
                    }
                    catch (Exception docEx)
                    {
                        Logger.Error($"Ошибка связывания документа с id [{doc.Id}] c документом с id [{searchResult.Id}].", docEx);
                    }
                }
            }
            catch (Exception binEx)
            {
                Logger.Error($"Ошибка связывания документов.", binEx);
            }
        }

        #region Отправка структурированных документов

        private void UploadStruct(CancellationToken cancellationToken)
        {
            try
            {
                // Lists *.xml files in the configured folder only, without subfolders, and drops
                // attribute files by the ATTRIBUTES_ prefix.
                var filesToUpload = Directory.GetFiles(_uploadConfig.DocumentsStruct.Path, SearchPatternXml)
                    .Where(c => !Path.GetFileName(c).ToUpper().StartsWith(PrefixAttributesToUpper))
                    .ToList();
                if (filesToUpload.Any())
                {
                    Logger.Write($"Отправка структурированных документов. Найдено файлов: {filesToUpload.Count}.");
                    foreach (var fullFileName in filesToUpload)
                    {
                        // This check sits outside the per-file try, so cancellation reaches the
                        // outer catch below, which logs it and returns normally to Process.
                        cancellationToken.ThrowIfCancellationRequested();
                        try
                        {
                            // An exception from one file is logged with its name, and the loop
                            // continues with the next file.
                            UploadOneStruct(fullFileName);
                        }
                        catch (Exception e)
                        {
                            Logger.Error($"Ошибка отправки структурированного документа [{fullFileName}].", e);
                        }
                    }
                    Logger.Write("Отправка структурированных документов завершена.");
                }
            }
            catch (OperationCanceledException)
            {
                Logger.Write("Завершение отправка структурированных документов по причине отмены выполнения.");
            }
            catch (Exception e)
            {
                Logger.Error($"Ошибка отправки структурированных документов.", e);
            }
        }

        private void UploadOneStruct(string fullFileName)
        {
            Logger.Write($"Подготовка к отправке структурированного документа [{fullFileName}].");
            var document = new StructLocalDocument(fullFileName, _courierSettings.ApiUrl, _clientWrapper, _documentAttributeDataProvider, false);
            // There are three outcomes. A failed check finishes the document as unsuccessful. A
            // future date leaves it with no send and no finishing call in this run. Otherwise it
            // is sent.
            if (document.CheckAndPrepare(_externalFilter, out var isDocumentDateInFuture))
            {
                if (!isDocumentDateInFuture)
                {
                    Logger.Write($"Отправка структурированного документа [{fullFileName}].");
                    var (hasError, errorDescription, data) = _clientWrapper.AddDocument(document);
                    // A null result counts as an error even when hasError is false; the server's
                    // description is stored on the document before it is finished as unsuccessful.
                    if (hasError || data == null)
                    {
                        document.SendError = errorDescription;
                        document.BaseFinishUploadAndMoveFiles(false);
                        return;
                    }
                    // The server Id must be set before binding, accepting and tracking, which all
                    // use it.
                    document.Id = data.Id;
                    // Binding runs only when enabled for this mode and the KND passes IsUpdOrUcd;
                    // BindDocuments logs its own errors, so a binding failure never stops the
                    // upload.
                    if (_uploadConfig.DocumentsStruct.BindDocuments && KndFormatCode.IsUpdOrUcd(document.Knd))
                    {
                        BindDocuments(document);
                    }

                    // Если подразумевается отправка сразу после загрузки, то это надо делать здесь
                    if (!_uploadConfig.DocumentsStruct.WithSignature && data.Actions.HasFlag(Actions.Accept))
                    {
                        _clientWrapper.ComClient.DocumentAccept(data.Id);
                    }

                    document.BaseFinishUploadAndMoveFiles(true);
                    // SuccessfulUpload is read after the finishing call has run, and a tracking
                    // row is written only when status monitoring is also on.
                    if (_uploadConfig.StatusMonitoring && document.SuccessfulUpload)
                    {
                        _database.InsertDocumentForTrackingStatus(document.Id, document.FullFileName);
                    }
                }
            }
            else
            {
                document.BaseFinishUploadAndMoveFiles(false);
            }
        }

        #endregion Отправка структурированных документов

        #region Отправка (self) / Неструктурированные документы (по карте)

        /// <summary>
        /// Неструктурированные документы (самоотправка по карте)
        /// </summary>
        private void UploadNotStructByXmlCard(CancellationToken cancellationToken)
        {
            try
            {
                // Only top-level *.xml files starting with card_ are read; each card describes one
                // unstructured document.
                var filesToUpload = Directory.GetFiles(_uploadConfig.DocumentsNotStructByXmlCard.Path, SearchPatternXml)
                    .Where(x => Path.GetFileName(x).StartsWith(XmlCardPrefix))
                    .ToList();
                if (filesToUpload.Any())
                {
                    Logger.Write($"Отправка неструктурированных документов на основании XML карты документа. Найдено XML карт: {filesToUpload.Count}.");
                    foreach (var fullFileName in filesToUpload)
                    {
                        // Outside the per-file try, so cancellation ends this mode through the
                        // outer catch.
                        cancellationToken.ThrowIfCancellationRequested();
                        try
                        {
                            UploadOneNotStructByXmlCard(fullFileName);
                        }
                        catch (Exception e)
                        {
                            Logger.Error($"Ошибка отправки неструктурированного документа на основании XML карты [{fullFileName}].", e);
                        }
                    }
                    Logger.Write("Отправка неструктурированных документов на основании XML карты документа завершена.");
                }
            }
            catch (OperationCanceledException)
            {
                Logger.Write("Завершение отправка неструктурированных документов на основании XML карты по причине отмены выполнения.");
            }
            catch (Exception e)
            {
                Logger.Error($"Ошибка отправки неструктурированных файлов на основании XML карты.", e);
            }
        }

        /// <summary>
        /// Неструктурированные документы (самоотправка по карте) - обработка одного документа
        /// </summary>
        private void UploadOneNotStructByXmlCard(string fullFileName)
        {
            Logger.Write($"Подготовка к отправке неструктурированного документа по карте [{fullFileName}].");
            var document = new NotStructLocalDocumentByXmlCard(fullFileName, _uploadConfig, _clientWrapper);
            // Unlike the structured path, this check receives no external filter.
            if (document.CheckAndPrepare(out var isDocumentDateInFuture))
            {
                if (!isDocumentDateInFuture)
                {
                    Logger.Write($"Отправка неструктурированного документа по карте [{fullFileName}].");
                    var (hasError, errorDescription, data) = _clientWrapper.AddDocument(document);
                    if (hasError || data == null)
                    {
                        document.SendError = errorDescription;
                        document.NotStructFinishUploadAndMoveFiles();
                        return;
                    }
                    document.Id = data.Id;
                    // Attachments are added one by one after the main document exists, since each
                    // call needs document.Id. An exception from any attachment leaves this method,
                    // so accept and finishing are skipped and the caller logs the error.
                    if (document.Attachments?.Any() ?? false)
                    {
                        foreach (var documentAttachment in document.Attachments)
                        {
                            _clientWrapper.AddDocumentAttachment(document.Id, documentAttachment);
                        }
                    }

                    // Если подразумевается отправка сразу после загрузки, то это надо делать здесь
                    if (!_uploadConfig.DocumentsNotStructByXmlCard.WithSignature && data.Actions.HasFlag(Actions.Accept))
                    {
                        _clientWrapper.ComClient.DocumentAccept(data.Id);
                    }

                    // This path uses one finishing call with no success flag for both success and
                    // failure.
                    document.NotStructFinishUploadAndMoveFiles();
                    if (_uploadConfig.StatusMonitoring && document.SuccessfulUpload)
                    {
                        _database.InsertDocumentForTrackingStatus(document.Id, document.FullFileName);
                    }
                }
            }
            else
            {
                document.NotStructFinishUploadAndMoveFiles();
            }
        }

        #endregion Отправка (self) / Неструктурированные документы (по карте)

        #region Отправка (self) / Неструктурированные документы - по имени файла

        /// <summary>
        /// Неструктурированные документы (самоотправка по имени файла)
        /// </summary>
        private void UploadNotStructByName(CancellationToken cancellationToken)
        {
            try
            {
                Logger.Write("Отправка неструктурированных документов на основании имени файла.");
                // Folders are processed in settings order, and disabled ones are skipped. A folder
                // whose mask fails Helper.MaskValidation has the returned message logged and its
                // files left alone, while the other folders still run.
                foreach (var folder in _uploadConfig.DocumentsNotStructByName.Folders)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    if (folder.Enabled)
                    {
                        string maskValidationError = Helper.MaskValidation(folder.Mask);
                        if (!string.IsNullOrEmpty(maskValidationError))
                        {
                            Logger.Error(maskValidationError);
                        }
                        else
                        {
                            // Takes every file in the folder, not only XML, and excludes by the
                            // last extension only. "a.pdf" is kept, while "a.sgn", "a.pdf.sgn" and
                            // "a.~tmp" are dropped, since Path.GetExtension returns ".sgn" and
                            // ".~tmp". The mask is not applied here; the folder goes along with
                            // each file to NotStructLocalDocumentByName.
                            var filesToUpload = Directory.GetFiles(folder.Path)
                            .Where(c =>
                                !Path.GetExtension(c).StartsWith(".~") &&
                                !Path.GetExtension(c).StartsWith(".`") &&
                                !Path.GetExtension(c).StartsWith(".sgn"))
                            .ToList();
                            if (filesToUpload.Any())
                            {
                                Logger.Write($"Отправка файлов из директории {folder.Path}.");
                                foreach (var fullFileName in filesToUpload)
                                {
                                    // Checked before each file and outside its try, so
                                    // cancellation ends the whole by-name mode, including later
                                    // folders.
                                    cancellationToken.ThrowIfCancellationRequested();
                                    try
                                    {
                                        UploadOneNotStructByName(fullFileName, folder);
                                    }
                                    catch (Exception e)
                                    {
                                        Logger.Error(
                                            $"Ошибка отправки неструктурированного документа на основании имени файла [{fullFileName}].",
                                            e);
                                    }
                                }
                            }
                        }
                    }
                }
                Logger.Write("Отправка неструктурированных документов на основании имени файла завершена.");
            }
            catch (OperationCanceledException)
            {
                Logger.Write("Завершение отправка неструктурированных документов на основании имени файла по причине отмены выполнения.");
            }
            catch (Exception e)
            {
                Logger.Error($"Ошибка отправки неструктурированных файлов на основании имени файла.", e);
            }
        }

        /// <summary>
        /// Неструктурированные документы (самоотправка по имени файла) - обработка одного документа
        /// </summary>
        private void UploadOneNotStructByName(string fullFileName, NotStructByNameFolder folder)
        {
            Logger.Write($"Подготовка к отправке неструктурированного документа по имени файла [{fullFileName}].");
            // Built from the file name together with the folder settings; no external filter is
            // passed.
            var document = new NotStructLocalDocumentByName(fullFileName, folder, _clientWrapper, _uploadConfig);
            if (document.CheckAndPrepare(out var isDocumentDateInFuture))
            {
                if (!isDocumentDateInFuture)
                {
                    Logger.Write($"Отправка неструктурированного документа по имени файла [{fullFileName}].");
                    var (hasError, errorDescription, data) = _clientWrapper.AddDocument(document);
                    if (hasError || data == null)
                    {
                        document.SendError = errorDescription;
                        document.BaseFinishUploadAndMoveFiles(false);
                        return;
                    }
                    document.Id = data.Id;

                    // Если подразумевается отправка сразу после загрузки, то это надо делать здесь
                    if (!_uploadConfig.DocumentsNotStructByName.WithSignature && data.Actions.HasFlag(Actions.Accept))
                    {
                        _clientWrapper.ComClient.DocumentAccept(data.Id);
                    }

                    document.BaseFinishUploadAndMoveFiles(false);
                    if (_uploadConfig.StatusMonitoring && document.SuccessfulUpload)
                    {
                        _database.InsertDocumentForTrackingStatus(document.Id, document.FullFileName);
                    }
                }
            }
            else
            {
                document.BaseFinishUploadAndMoveFiles(false);
            }
        }

        #endregion Отправка (self) / Неструктурированные документы - по имени файла

        #region Отправка (lot) / Пакеты документов - по карте

        /// <summary>
        /// Отправка пакетов (по карте)
        /// </summary>
        private void UploadPackagesByXmlCard(CancellationToken cancellationToken)
        {
            try
            {
                // Only top-level *.xml files starting with package_ are read as package cards.
                var filesToUpload = Directory.GetFiles(_uploadConfig.DocumentPackages.Path, SearchPatternXml)
                    .Where(x => Path.GetFileName(x).StartsWith(XmlPackageCardPrefix))
                    .ToList();
                if (filesToUpload.Any())
                {
                    Logger.Write("Отправка пакетов документов на основании XML карты.");
                    foreach (var fullFileName in filesToUpload)
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        try
                        {
                            UploadOnePackageByXmlCard(cancellationToken, fullFileName);
                        }
                        catch (OperationCanceledException)
                        {
                            // The package method receives the token and may throw
                            // OperationCanceledException from inside. This rethrow keeps the
                            // general catch below from logging it as a per-package error, so the
                            // outer handler stops the loop.
                            throw;
                        }
                        catch (Exception e)
                        {
                            Logger.Error($"Ошибка отправки пакета документа на основании XML карты [{fullFileName}].", e);
                        }
                    }
                    Logger.Write("Отправка пакетов документов на основании XML карты завершена.");
                }
            }
            catch (OperationCanceledException)
            {
                Logger.Write("Завершение отправка пакетов документов на основании XML карты по причине отмены выполнения.");
            }
            catch (Exception e)
            {
                Logger.Error($"Ошибка отправки пакетов документов на основании XML карты.", e);
            }
        }

        /// <summary>
        /// Отправка одного пакета (по карте)
        /// </summary>
        private void UploadOnePackageByXmlCard(CancellationToken cancellationToken, string fullFileName)
        {
            Logger.Write($"Подготовка к отправке пакета документов по карте [{fullFileName}].");
            var packageCard = new PackageByXmlCard(fullFileName, _uploadConfig, _courierSettings.ApiUrl, _clientWrapper, _documentAttributeDataProvider);
            // The check takes the token and the external filter and reports whether any document
            // in the package has a future date.
            if (packageCard.CheckAndPrepare(cancellationToken, _externalFilter, out var hasDocumentsWithFutureDate))
            {
                if (hasDocumentsWithFutureDate)
                {
                    // A single future-dated document holds back the whole package; no finishing
                    // call is made for it in this run.
                    Logger.Write($"В пакете [{fullFileName}] есть документ, дата которого находится в будущем. Пакет будет отправлен позже.");
                    return;
                }
                var cards = new List<DocumentCard>();
                foreach (var fileToUpload in packageCard.AllDocuments)
                {
                    // LocalDocumentCard instances are replaced by the copy from
                    // GetBaseDocumentCardCopy, while other cards pass unchanged, one card per
                    // document in AllDocuments order.
                    if (fileToUpload.DocumentCard is LocalDocumentCard localDocumentCard)
                    {
                        cards.Add(localDocumentCard.GetBaseDocumentCardCopy());
                    }
                    else
                    {
                        cards.Add(fileToUpload.DocumentCard);
                    }
                }
                Logger.Write($"Отправка пакета документов по карте [{fullFileName}].");
                var (hasError, errorDescription, data) = _clientWrapper.AddDocumentPackage(
                        packageCard.ReceiverEdiCode,
                        packageCard.PackageName,
                        cards,
                        _uploadConfig.DocumentPackages.SendSync);
                // A null result counts as failure too; the error text is stored on the package
                // before it is finished as unsuccessful.
                if (hasError || data == null)
                {
                    packageCard.UploadError = errorDescription;
                    packageCard.PackageFinishUploadAndMoveFiles(false);
                    return;
                }
                Logger.Write($"Отправка пакета документов по карте [{fullFileName}] произведена успешно. Идентификатор пакета [{data[0].PackageId}].");
                // Server Ids are copied onto the local documents before finishing, binding,
                // accepting and tracking, all of which use those Ids.
                packageCard.SetDocumentsIdAfterUpload(data);
                packageCard.PackageFinishUploadAndMoveFiles(true);

                // Связывание документов
                if (_uploadConfig.DocumentPackages.BindDocuments)
                {
                    // Binding runs only after the package upload succeeded and its files were
                    // finished, and only for structured documents whose KND passes IsUpdOrUcd.
                    foreach (var updDocument in packageCard.StructDocuments.Where(x => KndFormatCode.IsUpdOrUcd(x.Knd)))
                    {
                        BindDocuments(updDocument);
                    }
                }

                // Если подразумевается отправка сразу после загрузки, то это надо делать здесь
                foreach (var structDocument in packageCard.StructDocuments)
                {
                    // Accept is decided per document by finding its Id in the returned list; a
                    // document with no match or without the Accept flag is left as it is.
                    var uploadedDocument = data.FirstOrDefault(x => x.Id == structDocument.Id);
                    if (uploadedDocument?.Actions.HasFlag(Actions.Accept) ?? false)
                    {
                        _clientWrapper.ComClient.DocumentAccept(structDocument.Id);
                    }
                }
                foreach (var notStructDocument in packageCard.NotStructdDocuments)
                {
                    var uploadedDocument = data.FirstOrDefault(x => x.Id == notStructDocument.Id);
                    if (uploadedDocument?.Actions.HasFlag(Actions.Accept) ?? false)
                    {
                        _clientWrapper.ComClient.DocumentAccept(notStructDocument.Id);
                    }
                }

                // Each document in the package is tracked on its own, and only those marked
                // SuccessfulUpload get a row.
                if (_uploadConfig.StatusMonitoring)
                {
                    foreach (var underlyingDocument in packageCard.AllDocuments)
                    {
                        if (underlyingDocument.SuccessfulUpload)
                        {
                            _database.InsertDocumentForTrackingStatus(underlyingDocument.Id, underlyingDocument.FullFileName);
                        }
                    }
                }
            }
            else
            {
                // A failed check logs the package's UploadError text and finishes the package as
                // unsuccessful.
                Logger.Write(packageCard.UploadError);
                packageCard.PackageFinishUploadAndMoveFiles(false);
            }
        }
        #endregion Отправка (lot) / Пакеты документов - по карте
    }
}
