/*
 * Runs one exchange pass against the DALNERIX EDI service for a licensed account. Exchange first
 * merges the server's relationship list into the local database, then sends, receives and finally
 * checks statuses in that fixed order. Each relationship owns a folder: outgoing files are read
 * from it and moved to its WaitProcessed subfolder under a name prefixed with the server's
 * submission handle, and the status check later finds them again by that handle. Received
 * documents are written into the same relationship folders and recorded in the database. Progress
 * is reported both to the log and through the two events.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using RalleRex.Core;
using RalleRex.Settings;
using Connector.Common;
using Connector.Common.Core;
using Connector.Common.Settings;
using Logger = RalleRex.Core.Logger;

namespace RalleRex
{
    /// <summary>
    /// Routes one account's exchange through the web service adapter, the settings and the local
    /// database, which it disposes in Dispose.
    /// </summary>
    public class DalnerixRouter : IRouter
    {
        private readonly AdapterEdiWebService _adapter;
        private readonly ILicenseEDIAccount _licenseAccount;
        private readonly IDalnerixSettings _dalnerixSettings;
        private readonly IEcodDatabase _ecodDatabase;

        /// <summary>
        /// Both events are raised directly, without a null check, so handlers must be attached
        /// before Exchange is called.
        /// </summary>
        public event Action<bool> ProgressbarActivity;
        public event Action<string> ProgressbarTextLabel;

        public DalnerixRouter(ConnectorSettings connectorSettings, IDalnerixSettings dalnerixSettings,
            IEcodDatabase ecodDatabase, ILicenseEDIAccount licenseEDIAccount)
        {
            _dalnerixSettings = dalnerixSettings;
            _ecodDatabase = ecodDatabase;
            _licenseAccount = licenseEDIAccount;
            // The adapter is built from the same license account and settings the router keeps, so
            // every server call in this class uses that account.
            _adapter = new AdapterEdiWebService(_licenseAccount, _dalnerixSettings, connectorSettings);
        }

        /// <summary>
        /// Метод возвращает путь для определенной взаимосвязи
        /// </summary>
        /// <param name="corePath">Корневая директория</param>
        /// <param name="rel">Взаимосвязь</param>
        /// <returns>Путь </returns>
        public static string ConstructedDefaltDirectoryForRelationship(string corePath, EcodRelation rel)
        {
            // The computed path is stored on the relation itself, so callers that save the
            // relation afterwards persist the folder. CreateDirectory does nothing if the folder
            // already exists.
            rel.Path = GetPathByRelation(corePath, rel);
            Directory.CreateDirectory(rel.Path);
            return rel.Path;
        }

        public ExchangePlatform GetExchangePlatform() => ExchangePlatform.EDI_DALNERIX;

        public void Exchange(CancellationToken cancellationToken)
        {
            // Two versions are logged: this module's assembly and the host's entry assembly,
            // falling back to this assembly when there is no entry assembly.
            var modeVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            var entryVersion = FileVersionInfo.GetVersionInfo((Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location);
            Logger.LoginName = _licenseAccount.Login;
            Logger.Write("Начало итерации модуля Dalnerix версии " + modeVersion.FileVersion +
                         ". Коннектор версии " +
                         entryVersion.FileVersion);
            // This call and the login logging sit outside the try block, so an exception here
            // reaches the caller.
            ProgressbarActivity(true);
            Logger.Write("Обмен для [" + _licenseAccount.Login + "]");
            ProgressbarTextLabel("Обмен для [" + _licenseAccount.Login + "]");
            try
            {
                Logger.Write("1. Синхронизация с сервером взаимосвязей");
                ProgressbarTextLabel("1. Синхронизация с сервером взаимосвязей");
                // Relationships are synchronised before being read back, so relations added on the
                // server take part in this same pass and deleted ones do not.
                SynchRelationship();
                var relationsOut = _ecodDatabase.GetRelationsThisAttribute("OUT", true);
                var relationsIn = _ecodDatabase.GetRelationsThisAttribute("IN", true);
                Logger.Write("2. Отправка документов");
                ProgressbarTextLabel("2. Отправка документов");
                // Sending runs before the status check so the files moved to WaitProcessed in this
                // pass can be matched to server statuses at step 4.
                SendFiles(relationsOut);
                Logger.Write("3. Загрузка документов");
                ProgressbarTextLabel("3. Загрузка документов");
                ReceiveFiles(relationsIn);
                Logger.Write("4. Получение статусов отправленных документов");
                ProgressbarTextLabel("4. Получение статусов отправленных документов");
                CheckStatusSendedFiles(relationsOut);
                Logger.Write("Обмен для [" + _licenseAccount.Login + "] завершён");
                ProgressbarTextLabel("Обмен для [" + _licenseAccount.Login + "] завершён");
                ProgressbarActivity(false);
            }
            catch (Exception ex)
            {
                // Only exceptions that escape the step methods land here; those methods catch
                // their own errors, so a failure in one step normally does not stop the later
                // ones.
                Logger.Write("Возникла ошибка обмена:", ex);
                ProgressbarTextLabel("Возникла ошибка обмена");
                ProgressbarActivity(false);
            }
        }

        public string DeleteDeclarationFromXml(string content)
        {
            // Matches from the first "<?" to a "?>" on the same line, since "." does not cross a
            // newline; for "<?xml version=\"1.0\"?><a/>" the result is "<a/>". Only the first
            // match is removed.
            var regex = new Regex(@"<\?(.|/s)+\?>");
            var match = regex.Match(content);
            if (match.Success)
            {
                var dec = match.Groups[0].Captures[0];
                return content.Substring(0, dec.Index) + content.Substring(dec.Index + dec.Length);
            }
            return content;
        }

        public void SynchRelationship()
        {
            if (_adapter is null)
                return;
            // The relationship list comes from the server as an XML string that is parsed and then
            // deserialised.
            var raw = _adapter.GetXmlRelationships();

            var xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(raw);

            var newEcodRelations = Helper.Deserialize<EcodRelations>(xmlDoc);
            // Local relations are kept in a working list; each one matched by Id is removed from
            // it, so whatever remains at the end no longer exists on the server.
            var oldRelation = _ecodDatabase.GetRelations();
            foreach (var newEcodRelation in newEcodRelations.Relations)
            {
                // Matching is by Id only, so a relation whose properties changed on the server is
                // updated in place rather than recreated.
                var oldR = oldRelation.FirstOrDefault(x => x.Id == newEcodRelation.Id);

                if (oldR != null)
                {
                    // Every descriptive field is copied from the server, but Path is left as
                    // stored, so the existing folder stays in use even if the partner, direction
                    // or type changed.
                    oldR.Description = newEcodRelation.Description;
                    oldR.Direction = newEcodRelation.Direction;
                    oldR.DocumentStandard = newEcodRelation.DocumentStandard;
                    oldR.DocumentTest = newEcodRelation.DocumentTest;
                    oldR.DocumentType = newEcodRelation.DocumentType;
                    oldR.DocumentVersion = newEcodRelation.DocumentVersion;
                    oldR.PartnerName = newEcodRelation.PartnerName;
                    oldR.PartnerIln = newEcodRelation.PartnerIln;
                    oldR.Test = newEcodRelation.Test;
                    _ecodDatabase.UpdateRelation(oldR);
                    oldRelation.Remove(oldR);
                    continue;
                }

                // Only new relations get a folder, which also sets their Path before AddRelation
                // stores them.
                _ = ConstructedDefaltDirectoryForRelationship(_licenseAccount.Directory, newEcodRelation);
                _ecodDatabase.AddRelation(newEcodRelation);
            }

            foreach (var r in oldRelation)
            {
                // Deleting only the database record; the relation's folder and its files are left
                // on disk.
                _ecodDatabase.DelRelation(r.Id);
            }
        }

        private static string GetPathByRelation(string corePath, EcodRelation rel)
        {
            // Builds root\PartnerIln\Direction\DocumentType_Id; for root "D:\Edi", partner "123",
            // direction "IN", type "ORDERS" and Id 7 this gives "D:\Edi\123\IN\ORDERS_7".
            return corePath + @"\" + rel.PartnerIln + @"\" + rel.Direction + @"\" + rel.DocumentType + "_" + rel.Id;
        }

        private void CheckStatusSendedFiles(IEnumerable<IRelation> relationsOut)
        {
            try
            {
                foreach (var relation in relationsOut)
                {
                    // WaitProcessed holds files SendFiles moved there after sending; it is created
                    // if absent so GetFiles below does not throw.
                    var waitProcPath = Path.Combine(relation.Path, "WaitProcessed");
                    if (!Directory.Exists(waitProcPath))
                    {
                        Directory.CreateDirectory(waitProcPath);
                    }

                    var files = Directory.GetFiles(waitProcPath);
                    // Statuses are fetched in pages: start is 1, then 101, 201 and so on, one
                    // request per page, until the server returns a page with no child nodes.
                    var start = 1;
                    var countFiles = files.Count();
                    Logger.Write($"Количество отправленных файлов для взаимосвязи: RelationId={relation.Id},PartnerName={relation.PartnerName},DocumentType={relation.DocumentType} - [{countFiles}]");
                    ProgressbarTextLabel($"Количество отправленных файлов для взаимосвязи: RelationId={relation.Id},PartnerName={relation.PartnerName},DocumentType={relation.DocumentType} - [{countFiles}]");
                    while (true)
                    {
                        // Each request loads a fresh XmlDocument from the server's response for
                        // this relation and page offset.
                        var raw = _adapter.GetXmlDocumentsSended(relation, start);
                        var xmlDoc = new XmlDocument();
                        xmlDoc.LoadXml(raw);
                        if (xmlDoc.DocumentElement != null)
                        {
                            if (xmlDoc.DocumentElement.ChildNodes.Count != 0)
                            {
                                foreach (XmlNode node in xmlDoc.DocumentElement.ChildNodes)
                                {
                                    var subH = node.SelectSingleNode("submission-handle");
                                    if (subH != null)
                                    {
                                        var submissionHandle = subH.InnerText;
                                        // SendFiles names sent files "handle_originalName", so a
                                        // substring match on the full path finds the file sent
                                        // under this submission handle.
                                        var file = files.FirstOrDefault(x => x.Contains(submissionHandle));

                                        if (file != null)
                                        {
                                            // A matching file still in WaitProcessed is recorded
                                            // as a new sent file together with the node's status
                                            // data.
                                            _ecodDatabase.AddNewSendedFile(node, file, relation,
                                                ExchangePlatform.EDI_DALNERIX);
                                        }
                                        else
                                        {
                                            // With no matching file the status is applied to a
                                            // sent file already known to the database.
                                            _ecodDatabase.RefreshSendedFileStatus(node, relation);
                                        }
                                    }
                                }
                                Logger.Write($"Количество полученных и синхронизированных статусов отправленных файлов для взаимосвязи: RelationId={relation.Id},PartnerName={relation.PartnerName},DocumentType={relation.DocumentType} - [{xmlDoc.DocumentElement.ChildNodes.Count}]");
                                ProgressbarTextLabel($"Количество полученных и синхронизированных статусов отправленных файлов для взаимосвязи: RelationId={relation.Id},PartnerName={relation.PartnerName},DocumentType={relation.DocumentType} - [{xmlDoc.DocumentElement.ChildNodes.Count}]");
                            }
                            else
                            {
                                Logger.Write($"Нет статусов отправленных файлов для взаимосвязи: RelationId={relation.Id},PartnerName={relation.PartnerName},DocumentType={relation.DocumentType}");
                                ProgressbarTextLabel($"Нет статусов отправленных файлов для взаимосвязи: RelationId={relation.Id},PartnerName={relation.PartnerName},DocumentType={relation.DocumentType}");
                                // An empty page ends paging for this relation and the loop moves
                                // to the next one.
                                break;
                            }
                        }
                        start += 100;
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged, and any error ends status checking for all remaining
                // relations in this pass.
                Logger.Write("Во время получения статусов документов возникла ошибка:" + ex.Message);
                ProgressbarTextLabel("Во время получения статусов документов возникла ошибка");
            }
        }

        private void ReceiveFiles(IEnumerable<IRelation> relations)
        {
            try
            {
                // When priority ordering is on, relations are sorted by the position of their
                // DocumentType in TypeCodesPriority, compared case-insensitively.
                if (_dalnerixSettings.ByTypeCodesPriority)
                {
                    Logger.Write("Включена упорядоченная загрузка документов по типу.");
                    relations = relations.OrderBy(x =>
                    {
                        // Types not in the list get int.MaxValue and go last; OrderBy is stable,
                        // so ties keep their original order. With priority ["ORDERS","DESADV"], an
                        // ORDERS relation gets 0, DESADV 1 and INVOIC int.MaxValue.
                        if (!_dalnerixSettings.TypeCodesPriority.Contains(x.DocumentType, StringComparer.OrdinalIgnoreCase))
                            return int.MaxValue;
                        return _dalnerixSettings.TypeCodesPriority.FindIndex(z =>
                            z.Equals(x.DocumentType, StringComparison.OrdinalIgnoreCase));
                    }).ToList();
                }

                foreach (var relation in relations)
                {
                    // Each relation is polled repeatedly so that batches of new documents are
                    // fetched until the server has nothing left that is not already stored
                    // locally.
                    while (true)
                    {
                        Logger.Write("Получение списка загружаемых файлов для взаимосвязи: RelationId=" + relation.Id +
                                     ",PartnerName=" + relation.PartnerName + ",DocumentType=" +
                                     relation.DocumentType);
                        ProgressbarTextLabel("Получение списка загружаемых файлов для взаимосвязи: RelationId=" +
                                             relation.Id + ",PartnerName=" + relation.PartnerName +
                                             ",DocumentType=" + relation.DocumentType);
                        var raw = _adapter.GetXmlNewDocumentsReceived(relation);
                        // The parser returns null when the response has no root element, which the
                        // null-conditional count below turns into zero.
                        var listMb = ParserListMb(raw);
                        var countFiles = listMb?.Count() ?? 0;
                        Logger.Write($"Получено для загрузки файлов : {countFiles}");
                        ProgressbarTextLabel($"Получено для загрузки файлов : {countFiles}");
                        // The loop ends when the list is empty or every listed TrackingID is
                        // already in the database, so already-stored documents alone do not cause
                        // another request.
                        if (countFiles == 0 || listMb.FirstOrDefault(f => !_ecodDatabase.DocumentExist(f.TrackingID)) == null)
                            break;

                        foreach (var documentInfo in listMb)
                        {
                            // fileId stays 0 for documents already stored, which later suppresses
                            // the local status record for them while still updating their server
                            // status.
                            int fileId = 0;
                            try
                            {
                                if (!_ecodDatabase.DocumentExist(documentInfo.TrackingID))
                                {
                                    Logger.Write("Получение документа: trackingID=" + documentInfo.TrackingID +
                                                 ",document_number=" + documentInfo.DocumentNumber);
                                    ProgressbarTextLabel("Получение документа: trackingID=" + documentInfo.TrackingID +
                                                         ",document_number=" + documentInfo.DocumentNumber);
                                    var document = _adapter.ReceiveDocument(relation, documentInfo);
                                    // The new file id is derived from the last id in the database
                                    // plus one, and is also passed into the file name mask.
                                    fileId = _ecodDatabase.LastFileId + 1;
                                    // A mask configured for the document's type takes precedence;
                                    // otherwise the general received-file mask is used.
                                    var fileMask = _dalnerixSettings.NameReceivedFileMasksByDocumentType.FirstOrDefault(x =>
                                        x.DocumentTypeCode == documentInfo.DocumentType)?.Mask ??
                                                   _dalnerixSettings.NameReceivedFileMask;
                                    var fileName = Helper.NameReceivedFile(documentInfo, relation, DateTime.Now, fileId, fileMask);
                                    // GetFreeFileName is applied to the full path inside the
                                    // relation's folder, so the name that is written and stored is
                                    // the one it returns.
                                    fileName = CommonHelper.GetFreeFileName(Path.Combine(relation.Path, fileName));
                                    // The document gets an XML declaration added by the adapter
                                    // and is written in the relation's own encoding, resolved by
                                    // name or code page through Encoding.GetEncoding.
                                    File.WriteAllText(fileName, _adapter.AddDeclaration(document, relation), Encoding.GetEncoding(relation.Encoding));
                                    _ecodDatabase.AddDocument(fileId, documentInfo.TrackingID, relation.Id, relation.Path,
                                        Path.GetFileName(fileName));
                                }

                                // The server status is set after the download for every listed
                                // document, including ones that were already stored: R marks it
                                // read, N leaves it as new.
                                if (_dalnerixSettings.ChangeReceiveDocStatus)
                                {
                                    Logger.Write("Изменение статуса документа на сервере на R (прочитанный)");
                                    ProgressbarTextLabel("Изменение статуса документа на сервере на R (прочитанный)");
                                    _adapter.SetDocumentStatus(documentInfo.TrackingID, "R");
                                    if (fileId != 0)
                                        _ecodDatabase.AddDocumentStatus(fileId, DateTime.Now, "СФЕРА Коннектор: Загружен", "R");
                                }
                                else
                                {
                                    Logger.Write("Изменение статуса документа на сервере на N (новый)");
                                    ProgressbarTextLabel("Изменение статуса документа на сервере на N (новый)");
                                    _adapter.SetDocumentStatus(documentInfo.TrackingID, "N");
                                    if (fileId != 0)
                                        _ecodDatabase.AddDocumentStatus(fileId, DateTime.Now, "СФЕРА Коннектор: Загружен", "N");
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.Write(
                                    $"Во время загрузки файла trackingID={documentInfo.TrackingID},document_number={documentInfo.DocumentNumber} возникла ошибка {ex}. {ex.StackTrace}");
                                ProgressbarTextLabel("Во время загрузки файла trackingID=" +
                                                     documentInfo.TrackingID + ",document_number=" +
                                                     documentInfo.DocumentNumber + " возникла ошибка " +
                                                     ex.StackTrace);
                                // The error is rethrown as a new exception carrying the original
                                // text, which the outer catch receives, so one failed document
                                // stops receiving for all remaining relations in this pass.
                                throw new Exception(ex.ToString());
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Write("Во время загрузки файлов возникла ошибка: ", ex);
                ProgressbarTextLabel("Во время загрузки файлов возникла ошибка");
            }
        }

        private void SendFiles(IEnumerable<IRelation> relations)
        {
            Logger.Write("Отправка файлов начата");
            ProgressbarTextLabel("Отправка файлов начата");
            // Descending order on booleans puts true first, so ORDERRSP relations are sent first,
            // then ORDRSP, then DESADV, then all others in their original order.
            relations = relations
                        .OrderByDescending(relation => relation.DocumentType == "ORDERRSP")
                        .ThenByDescending(relation => relation.DocumentType == "ORDRSP")
                        .ThenByDescending(relation => relation.DocumentType == "DESADV")
                        .ToList();

            var currentSendFiles = new ConcurrentDictionary<string, DataOfProcessedFile>();
            try
            {
                foreach (var relation in relations)
                {
                    Logger.Write("Отправка файлов для взаимосвязи " + relation.Id + " " +
                                 relation.PartnerName + " " + relation.DocumentType + "[" +
                                 relation.Path + "]");
                    ProgressbarTextLabel("Отправка файлов для взаимосвязи " + relation.Id + " " +
                                         relation.PartnerName + " " + relation.DocumentType +
                                         "[" + relation.Path + "]");
                    var d = new DirectoryInfo(relation.Path);

                    // Only files directly in the relation folder are taken; the WaitProcessed
                    // subfolder is not searched, so already sent files are not sent again.
                    var files = d.GetFiles();
                    foreach (var file in files)
                    {
                        // The file is read in the relation's encoding, the same one used when
                        // received files are written.
                        var input = File.ReadAllText(file.FullName, Encoding.GetEncoding(relation.Encoding));
                        if (!string.IsNullOrEmpty(input))
                        {
                            // The XML declaration is stripped before sending, since the text is
                            // sent as a string whose original encoding declaration no longer
                            // applies.
                            input = DeleteDeclarationFromXml(input);
                            var submissionHandle = _adapter.SendDocument(relation, input);

                            var dst = Path.Combine(Path.GetDirectoryName(file.FullName), "WaitProcessed");
                            if (!Directory.Exists(dst))
                            {
                                Directory.CreateDirectory(dst);
                            }
                            // The submission handle prefix is what CheckStatusSendedFiles later
                            // searches for to link server statuses to this file.
                            dst = Path.Combine(dst, submissionHandle + "_" + file.Name);
                            if (File.Exists(dst))
                            {
                                // File.Move throws when the destination exists, so an old file
                                // with the same handle and name is deleted first.
                                File.Delete(dst);
                            }
                            // The file is moved only after SendDocument returned a handle; if
                            // sending throws, the file stays in place and is picked up on the next
                            // pass.
                            File.Move(file.FullName, dst);
                            currentSendFiles.TryAdd(submissionHandle,
                                new DataOfProcessedFile(file.FullName, relation, submissionHandle, 1));
                            Logger.Write("Отправка файла " + file.FullName + " завершена");
                            ProgressbarTextLabel("Отправка файла " + file.FullName + " завершена");
                        }
                        else
                        {
                            // An empty file is logged with an exception object and removed, so it
                            // is not read again on later passes.
                            Logger.Write("Тело файла " + file.FullName + " пусто. Файл будет удалён.", new Exception());
                            File.Delete(file.FullName);
                        }
                    }
                }

                Logger.Write("Отправка файлов завершена");
                ProgressbarTextLabel("Отправка файлов завершена");
            }
            catch (Exception ex)
            {
                // Any error ends sending for all remaining files and relations in this pass; files
                // not yet processed stay in their folders.
                Logger.Write("Во время передачи файлов возникла ошибка: ", ex);
                ProgressbarTextLabel("Во время передачи файлов возникла ошибка");
            }
        }

        /// <summary>
        /// Метод выполняет парсинг XDocument данных, и возвращает список 
        /// </summary>
        /// <param name="xml">XDocumentString</param>
        /// <returns>Информация о документах</returns>
        private IEnumerable<DocumentInfo> ParserListMb(string xml)
        {
            var xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xml);

            // Each child of the root element becomes one DocumentInfo; the result is materialised
            // so the caller can enumerate it several times without parsing again.
            return xmlDoc.DocumentElement?.ChildNodes.Cast<XmlNode>()
                .Select(node => new DocumentInfo(node)).ToList();
        }

        public void Dispose()
        {
            _adapter.Dispose();
            _ecodDatabase.Dispose();
            // Clearing the login name stops later log lines from being attributed to this account.
            Logger.LoginName = string.Empty;
        }
    }
}
