/*
 * Runs one exchange pass for one licensed account against an EDI web service. Exchange calls
 * SynchRelationship, then SendFiles for outgoing relations, ReceiveFiles for incoming ones and
 * CheckStatusSendedFiles for outgoing ones, reporting each step to the log and
 * ProgressbarTextLabel. Service clients come from Create, which applies the URL and timeout from
 * IExpressSettings; Call also throws unless the reply code is ResultOk. An outgoing file moves
 * from its relation folder to WaitProcessed under its tracking id, then to sent once a status list
 * names that id. A failed synchronisation ends the pass, while send, receive and status failures
 * are logged and the pass continues.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web.Services.Protocols;
using System.Xml;
using Connector.Common;
using ExpressPlatform.Core;
using ExpressPlatform.ExpressEDI;
using ExpressPlatform.Settings;
using Logger = ExpressPlatform.Core.Logger;

namespace ExpressPlatform
{
    /// <summary>
    /// Один проход обмена с СФЕРА EDI для одной учётной записи: синхронизация взаимосвязей, отправка,
    /// загрузка, затем статусы отправленных документов.
    /// </summary>
    public class ExpressRouter : IRouter
    {
        /// <summary>
        /// Reply code that every service result is compared with to decide success.
        /// </summary>
        private const string ResultOk = "00000000";
        /// <summary>
        /// Size of each page requested from the sent-documents status list.
        /// </summary>
        private const int PageSize = 100;
        /// <summary>
        /// Subfolder of a relation folder where sent files wait for their status.
        /// </summary>
        private const string WaitProcessed = "WaitProcessed";
        /// <summary>
        /// Subfolder that receives files once their status has arrived.
        /// </summary>
        private const string Sent = "sent";

        private readonly IExpressSettings _expressSettings;
        private readonly IEcodDatabase _ecodDatabase;
        private readonly ILicenseEDIAccount _licenseAccount;

        public event Action<bool> ProgressbarActivity;
        public event Action<string> ProgressbarTextLabel;

        public ExpressRouter(IExpressSettings expressSettings, IEcodDatabase ecodDatabase, ILicenseEDIAccount licenseEDIAccount)
        {
            _expressSettings = expressSettings;
            _ecodDatabase = ecodDatabase;
            _licenseAccount = licenseEDIAccount;
        }

        public ExchangePlatform GetExchangePlatform() => ExchangePlatform.Express;

        public void Exchange(CancellationToken cancellationToken)
        {
            // The login is set on the logger for this pass and cleared again in Dispose.
            Logger.LoginName = _licenseAccount.Login;
            Logger.Write("Начало итерации модуля СФЕРА EDI версии " + FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion);
            ProgressbarActivity?.Invoke(true);
            Report("Обмен для [" + _licenseAccount.Login + "]");
            try
            {
                Report("1. Синхронизация с сервером взаимосвязей");
                SynchRelationship();
                // Relations are loaded after synchronisation, so ones added or removed just now
                // are already reflected.
                var relationsOut = _ecodDatabase.GetRelationsThisAttribute("OUT", true);
                var relationsIn = _ecodDatabase.GetRelationsThisAttribute("IN", true);
                cancellationToken.ThrowIfCancellationRequested();
                Report("2. Отправка документов");
                SendFiles(relationsOut, cancellationToken);
                cancellationToken.ThrowIfCancellationRequested();
                Report("3. Загрузка документов");
                ReceiveFiles(relationsIn, cancellationToken);
                cancellationToken.ThrowIfCancellationRequested();
                Report("4. Получение статусов отправленных документов");
                CheckStatusSendedFiles(relationsOut);
                Report("Обмен для [" + _licenseAccount.Login + "] завершён");
            }
            catch (OperationCanceledException)
            {
                Report("Обмен для [" + _licenseAccount.Login + "] прерван");
                // Cancellation is reported and rethrown so the caller sees it; the progress bar is
                // still switched off in finally.
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error("Возникла ошибка обмена", ex);
                // Any other error ends the pass without propagating to the caller.
                ProgressbarTextLabel?.Invoke("Возникла ошибка обмена");
            }
            finally
            {
                ProgressbarActivity?.Invoke(false);
            }
        }

        /// <summary>
        /// Список сервера главнее: известные взаимосвязи обновляются, новые получают каталог
        /// &lt;Directory&gt;/&lt;GLN&gt;/&lt;направление&gt;/&lt;тип&gt;_&lt;Id&gt; и добавляются, остальные удаляются.
        /// </summary>
        public void SynchRelationship()
        {
            var xmlDoc = new XmlDocument();
            // Call throws on a non-OK reply, so only a successful reply is parsed.
            xmlDoc.LoadXml(Call<RelationshipsService>(c => c.process(_licenseAccount.Login, _licenseAccount.Password)));

            var newRelations = Helper.Deserialize<EcodRelations>(xmlDoc).Relations;
            // A null list is an error only if the root element has children. An empty root means
            // the server has no relations, and then every stored relation is deleted below.
            if (newRelations == null && xmlDoc.DocumentElement?.HasChildNodes == true)
                throw new Exception("Не удалось разобрать список взаимосвязей сервера СФЕРА EDI");

            var oldRelations = _ecodDatabase.GetRelations();
            foreach (var newRelation in newRelations ?? new List<EcodRelation>())
            {
                // Matched by Id; matched entries leave oldRelations, so whatever remains after the
                // loop is what the server no longer lists.
                var oldR = oldRelations.FirstOrDefault(x => x.Id == newRelation.Id);
                if (oldR != null)
                {
                    oldR.Description = newRelation.Description;
                    oldR.Direction = newRelation.Direction;
                    oldR.DocumentStandard = newRelation.DocumentStandard;
                    oldR.DocumentTest = newRelation.DocumentTest;
                    oldR.DocumentType = newRelation.DocumentType;
                    oldR.DocumentVersion = newRelation.DocumentVersion;
                    oldR.PartnerName = newRelation.PartnerName;
                    oldR.PartnerIln = newRelation.PartnerIln;
                    oldR.Test = newRelation.Test;
                    // An existing relation keeps its stored Path; only the server-side fields are
                    // refreshed.
                    _ecodDatabase.UpdateRelation(oldR);
                    oldRelations.Remove(oldR);
                    continue;
                }

                // Example: Directory D, partner GLN 123, direction OUT, type ORDERS and Id 5 give
                // D\123\OUT\ORDERS_5. A null GLN or direction becomes an empty segment, which
                // Path.Combine skips.
                newRelation.Path = Path.Combine(_licenseAccount.Directory, newRelation.PartnerIln ?? "", newRelation.Direction ?? "", newRelation.DocumentType + "_" + newRelation.Id);
                Directory.CreateDirectory(newRelation.Path);
                _ecodDatabase.AddRelation(newRelation);
            }

            foreach (var r in oldRelations)
            {
                _ecodDatabase.DelRelation(r.Id);
            }
        }

        /// <summary>
        /// Отправляет файлы из каталогов исходящих взаимосвязей и, если модуль «Призма» включён, из его
        /// общей папки: оттуда по взаимосвязи уходят файлы, в имени которых есть её тип документа и GLN
        /// партнёра. Отправленный файл ждёт статуса в WaitProcessed под именем &lt;tracking-id&gt;_&lt;имя&gt;,
        /// непринятый сервером уходит в ErrorSent с описанием ошибки.
        /// </summary>
        private void SendFiles(IEnumerable<IRelation> relations, CancellationToken cancellationToken)
        {
            Report("Отправка файлов начата");
            try
            {
                var prizma = _expressSettings.PrizmaSettings;
                // The shared folder in PrizmaSettings is listed once for the whole pass and then
                // matched against each relation.
                var prizmaFiles = prizma != null && prizma.Enabled && Directory.Exists(prizma.Directory)
                    ? new DirectoryInfo(prizma.Directory).GetFiles()
                    : new FileInfo[0];

                // Descending on bool keys puts ORDRSP relations first, then DESADV, then the rest
                // in their original order.
                foreach (var relation in relations
                             .OrderByDescending(relation => relation.DocumentType == "ORDRSP")
                             .ThenByDescending(relation => relation.DocumentType == "DESADV"))
                {
                    Report("Отправка файлов для взаимосвязи " + relation.Id + " " + relation.PartnerName + " " + relation.DocumentType + "[" + relation.Path + "]");
                    var files = (Directory.Exists(relation.Path) ? new DirectoryInfo(relation.Path).GetFiles() : new FileInfo[0])
                        .Concat(prizmaFiles.Where(f => NameHas(f.Name, relation.DocumentType) && NameHas(f.Name, relation.PartnerIln)));
                    // The File.Exists filter runs when each relation's list is built. A
                    // shared-folder file already moved by an earlier relation is therefore
                    // skipped, and cancellation is checked before each file.
                    foreach (var file in files.Where(f => File.Exists(f.FullName)).ToList())
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        SendFile(relation, file);
                    }
                }

                Report("Отправка файлов завершена");
            }
            catch (OperationCanceledException)
            {
                // Cancellation passes through; any other error ends the whole sending step but not
                // the pass.
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error("Во время передачи файлов возникла ошибка", ex);
                ProgressbarTextLabel?.Invoke("Во время передачи файлов возникла ошибка");
            }
        }

        /// <summary>
        /// An empty or null part never matches, so a relation without a type or partner GLN takes
        /// no shared-folder files.
        /// </summary>
        private static bool NameHas(string fileName, string part) =>
            !string.IsNullOrEmpty(part) && fileName.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;

        private void SendFile(IRelation relation, FileInfo file)
        {
            // The file is read in the relation's encoding and its XML declaration is stripped
            // before the text is sent.
            var content = DeleteDeclarationFromXml(File.ReadAllText(file.FullName, Encoding.GetEncoding(relation.Encoding)));
            if (string.IsNullOrWhiteSpace(content))
            {
                // An empty or whitespace-only body is reported through SaveErrorXml and not sent.
                Helper.SaveErrorXml("Тело файла " + file.FullName + " пусто.", file.Name, file.DirectoryName);
                return;
            }

            RetRes result;
            using (var client = Create<SendService>())
            {
                result = client.process(_licenseAccount.Login, _licenseAccount.Password, relation.PartnerIln, relation.DocumentType,
                    relation.DocumentVersion, relation.DocumentStandard, DocumentTestOf(relation), content);
            }

            // Success needs both ResultOk and a non-empty Cnt, because Cnt is the tracking id that
            // names the waiting file.
            if (result?.Res != ResultOk || string.IsNullOrEmpty(result.Cnt))
            {
                Helper.SaveErrorXml("Сервер СФЕРА EDI не принял файл " + file.FullName + ": " + result?.Res + " " + result?.Cnt, file.Name, file.DirectoryName);
                return;
            }

            var waitProcessed = Directory.CreateDirectory(Path.Combine(relation.Path, WaitProcessed));
            // Example: tracking id T1 and file a.xml become WaitProcessed\T1_a.xml, which
            // CheckStatusSendedFiles later finds by the T1_ prefix.
            Helper.MoveFile(file.FullName, Path.Combine(waitProcessed.FullName, result.Cnt + "_" + file.Name), true);
            Report("Отправка файла " + file.FullName + " завершена, tracking-id " + result.Cnt);
        }

        private void ReceiveFiles(IEnumerable<IRelation> relations, CancellationToken cancellationToken)
        {
            // Relations are sorted by the position of their type in TypeCodesPriority, compared
            // case-insensitively. Types not listed get int.MaxValue and go last in their original
            // order; with the list ORDERS, PRICAT, all ORDERS relations load first, then PRICAT,
            // then the rest.
            if (_expressSettings.ByTypeCodesPriority)
            {
                Logger.Write("Включена упорядоченная загрузка документов по типу.");
                relations = relations.OrderBy(x =>
                {
                    var index = _expressSettings.TypeCodesPriority.FindIndex(z => z.Equals(x.DocumentType, StringComparison.OrdinalIgnoreCase));
                    return index < 0 ? int.MaxValue : index;
                }).ToList();
            }

            foreach (var relation in relations)
            {
                try
                {
                    // Сервер отдаёт список заново, пока в нём есть ещё не сохранённые документы.
                    while (ReceiveNewDocuments(relation))
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                    }
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    // A failure in one relation is logged and the loop moves on to the next
                    // relation.
                    Logger.Error("Во время загрузки файлов взаимосвязи " + relation.Id + " возникла ошибка", ex);
                    ProgressbarTextLabel?.Invoke("Во время загрузки файлов возникла ошибка");
                }
            }
        }

        private bool ReceiveNewDocuments(IRelation relation)
        {
            Report("Получение списка загружаемых файлов для взаимосвязи: RelationId=" + relation.Id + ",PartnerName=" + relation.PartnerName + ",DocumentType=" + relation.DocumentType);
            var xmlDoc = new XmlDocument();
            // ReceiveOnlyNewDocuments is passed to the list request as is.
            xmlDoc.LoadXml(Call<ListMBService>(c => c.process(_licenseAccount.Login, _licenseAccount.Password, relation.PartnerIln,
                relation.DocumentType, DocumentTestOf(relation), _expressSettings.ReceiveOnlyNewDocuments)));
            // Each child element of the reply becomes a DocumentInfo; a reply without a root
            // element gives an empty list.
            var documents = xmlDoc.DocumentElement?.ChildNodes.OfType<XmlElement>().Select(node => new DocumentInfo(node)).ToList() ?? new List<DocumentInfo>();
            // Documents whose tracking id is already in the database are not downloaded again.
            var newDocuments = documents.Where(d => !_ecodDatabase.DocumentExist(d.TrackingID)).ToList();
            Report($"Получено для загрузки файлов : {newDocuments.Count}");

            // Уже сохранённый документ, оставшийся на сервере новым, отмечается прочитанным ещё раз.
            foreach (var documentInfo in documents.Except(newDocuments).Where(d => _expressSettings.ChangeReceiveDocStatus && d.DocumentStatus == "N"))
            {
                SetDocumentStatus(documentInfo.TrackingID, DocumentStatus.R);
            }

            foreach (var documentInfo in newDocuments)
            {
                Report("Получение документа: trackingID=" + documentInfo.TrackingID + ",document_number=" + documentInfo.DocumentNumber);
                var document = Call<ReceiveService>(c => c.process(_licenseAccount.Login, _licenseAccount.Password, documentInfo.TrackingID));
                // The id after the database's LastFileId is used both in the file name mask and in
                // the records written below.
                var fileId = _ecodDatabase.LastFileId + 1;
                // The first per-type mask with a non-empty Mask for this document type wins;
                // otherwise the general NameReceivedFileMask is used.
                var fileMask = _expressSettings.NameReceivedFileMasksByDocumentType
                                   .FirstOrDefault(x => x.DocumentTypeCode == documentInfo.DocumentType && !string.IsNullOrEmpty(x.Mask))?.Mask
                               ?? _expressSettings.NameReceivedFileMask;
                var fileName = CommonHelper.GetFreeFileName(Path.Combine(relation.Path, Helper.NameReceivedFile(documentInfo, relation, DateTime.Now, fileId, fileMask)));
                // The text is written in the relation's encoding, with or without a declaration as
                // AddDeclaration decides.
                File.WriteAllText(fileName, AddDeclaration(document, relation), Encoding.GetEncoding(relation.Encoding));
                _ecodDatabase.AddDocument(fileId, documentInfo.TrackingID, relation.Id, relation.Path, Path.GetFileName(fileName));

                // With ChangeReceiveDocStatus the document is marked R on the server and locally.
                // Without it only a local N record is written.
                var status = _expressSettings.ChangeReceiveDocStatus ? DocumentStatus.R : DocumentStatus.N;
                if (_expressSettings.ChangeReceiveDocStatus)
                {
                    SetDocumentStatus(documentInfo.TrackingID, status);
                }
                _ecodDatabase.AddDocumentStatus(fileId, DateTime.Now, "СФЕРА Коннектор: Загружен", status.ToString());
            }

            // True makes ReceiveFiles request the list again, so the loop stops only on a pass
            // with nothing new.
            return newDocuments.Count > 0;
        }

        private void SetDocumentStatus(string trackingId, DocumentStatus status)
        {
            Report($"Изменение статуса документа {trackingId} на сервере на {status}");
            // Goes through Call, so a non-OK reply throws and aborts the current relation's
            // download.
            Call<ChangeDocumentStatusService>(c => c.process(_licenseAccount.Login, _licenseAccount.Password, trackingId, status));
        }

        /// <summary>
        /// Файл из WaitProcessed, чей tracking-id пришёл в списке отправленных, переносится в sent и
        /// записывается в базу со статусом сервера; у уже записанных обновляется статус.
        /// </summary>
        private void CheckStatusSendedFiles(IEnumerable<IRelation> relationsOut)
        {
            foreach (var relation in relationsOut)
            {
                try
                {
                    var waitProcessed = Path.Combine(relation.Path, WaitProcessed);
                    var files = Directory.Exists(waitProcessed) ? Directory.GetFiles(waitProcessed) : new string[0];
                    Report($"Количество отправленных файлов для взаимосвязи: RelationId={relation.Id},PartnerName={relation.PartnerName},DocumentType={relation.DocumentType} - [{files.Length}]");
                    // Pages run 1–100, 101–200 and so on. With 250 items the pages hold 100, 100
                    // and 50 and the loop stops; with exactly 200, a third request returns nothing
                    // and ends it.
                    for (var start = 1; ; start += PageSize)
                    {
                        ListPBResponse response;
                        using (var client = Create<ListPBService>())
                        {
                            response = client.process(_licenseAccount.Login, _licenseAccount.Password, relation.PartnerIln, relation.DocumentType,
                                DocumentTestOf(relation), start, start + PageSize - 1);
                        }
                        // A non-OK page throws, ending status checks for this relation only,
                        // through the catch below.
                        if (response?.Res != ResultOk)
                            throw new Exception("Сервер СФЕРА EDI вернул ошибку " + response?.Res);

                        var items = response.Cnt?.documentstatusitem ?? new ListPBResponseCntDocumentstatusitem[0];
                        foreach (var item in items.Where(x => !string.IsNullOrEmpty(x.trackingid)))
                        {
                            // A waiting file belongs to the item when its name starts with the
                            // tracking id and an underscore, compared ordinally.
                            var file = files.FirstOrDefault(x => Path.GetFileName(x).StartsWith(item.trackingid + "_", StringComparison.Ordinal));
                            if (file != null && File.Exists(file))
                            {
                                var sent = Directory.CreateDirectory(Path.Combine(relation.Path, Sent));
                                var moved = Helper.MoveFile(file, Path.Combine(sent.FullName, Path.GetFileName(file).Substring(item.trackingid.Length + 1)), true);
                                // The moved path is recorded when MoveFile returns one; otherwise
                                // the original path is.
                                _ecodDatabase.AddDocumentAndDocumentStatus(item, string.IsNullOrEmpty(moved) ? file : moved, relation.Id);
                            }
                            else
                            {
                                // No waiting file for this id means it was recorded earlier, so
                                // only its stored status is refreshed.
                                _ecodDatabase.RefreshSendedFileStatus(item, relation);
                            }
                        }

                        if (items.Length < PageSize)
                            break;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("Во время получения статусов документов взаимосвязи " + relation.Id + " возникла ошибка", ex);
                    ProgressbarTextLabel?.Invoke("Во время получения статусов документов возникла ошибка");
                }
            }
        }

        /// <summary>
        /// Убирает из текста XML-декларацию, например "&lt;?xml version="1.0"?&gt;&lt;a/&gt;" даёт "&lt;a/&gt;".
        /// </summary>
        public string DeleteDeclarationFromXml(string content) =>
            Regex.Replace(content, @"^\s*<\?xml.*?\?>\s*", string.Empty, RegexOptions.Singleline);

        /// <summary>
        /// Декларация ставится с кодировкой взаимосвязи, если у неё включён «Заголовок».
        /// </summary>
        private string AddDeclaration(string document, IRelation relation)
        {
            // A null document is treated as empty text; any declaration it had is removed first.
            var body = DeleteDeclarationFromXml(document ?? string.Empty);
            // With WithDeclaration the new declaration names the relation's encoding, the same one
            // used to write the file.
            return relation.WithDeclaration ? $"<?xml version=\"1.0\" encoding=\"{relation.Encoding}\"?>{Environment.NewLine}{body}" : body;
        }

        private static DocumentTest DocumentTestOf(IRelation relation) =>
            Enum.TryParse(relation.DocumentTest, true, out DocumentTest test) ? test : DocumentTest.P;

        /// <summary>
        /// Клиент службы по адресу из настроек; ServerTimeout задан в секундах, 0 — время ожидания по умолчанию.
        /// </summary>
        private T Create<T>() where T : SoapHttpClientProtocol, new()
        {
            // A ServerTimeout of 30 becomes a 30000 ms Timeout; zero or a negative value leaves
            // the client default.
            var client = new T { Url = _expressSettings.ServerAddress };
            if (_expressSettings.ServerTimeout > 0)
                client.Timeout = _expressSettings.ServerTimeout * 1000;
            return client;
        }

        /// <summary>
        /// The client is disposed before the result is checked; on success the reply's Cnt is
        /// returned as the payload.
        /// </summary>
        private string Call<T>(Func<T, RetRes> process) where T : SoapHttpClientProtocol, new()
        {
            RetRes result;
            using (var client = Create<T>())
            {
                result = process(client);
            }
            if (result?.Res != ResultOk)
                throw new Exception("Сервер СФЕРА EDI вернул ошибку " + result?.Res + ": " + result?.Cnt);
            return result.Cnt;
        }

        private void Report(string text)
        {
            Logger.Write(text);
            ProgressbarTextLabel?.Invoke(text);
        }

        public void Dispose()
        {
            (_ecodDatabase as IDisposable)?.Dispose();
            // Clears the login set on the logger at the start of Exchange.
            Logger.LoginName = string.Empty;
        }
    }
}
