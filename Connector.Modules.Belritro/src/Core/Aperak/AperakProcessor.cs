/*
 * Reads XML status messages from the configured aperak directory and applies each one to its
 * matching document through the client wrapper. Depending on the status, the document is either
 * accepted with a signed buyer title or rejected with a clarification request. Process stores the
 * client wrapper in a field that the private methods read, so it must run before any of them. For
 * each file, TryGetAperak deserializes and validates it, TryGetDocument finds the document by the
 * file name the message carries, and ProcessDocument answers pending tickets, re-reads the
 * document and dispatches on the status. A handled file is deleted, hopeless input is moved to an
 * ERROR subfolder, and anything else is retried on later passes until it is two days old.
 */
namespace Connector.Modules.Belritro.Core.Aperak
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using Connector.Common;
    using ILogger = Connector.Modules.Belritro.Core.ILogger;
    using Connector.Modules.Belritro.Settings;
    using Syletro.Eds.Api;
    using Syletro.Eds.Api.Enums;
    using Syletro.Eds.Core;

    /// <inheritdoc cref="IAperakProcessor" />
    public class AperakProcessor : IAperakProcessor
    {
        private readonly ILogger _logger;

        /// <summary>
        /// Assigned on every Process call and read by the private methods with the null-forgiving
        /// operator. It stays null until Process has run.
        /// </summary>
        private IClientWrapper? _clientWrapper;

        /// <inheritdoc />
        public AperakProcessor(ILogger logger) { _logger = logger; }

        /// <inheritdoc />
        public void Process(IClientWrapper clientWrapper, IBelritroSettings settings, System.Threading.CancellationToken cancellationToken)
        {
            _clientWrapper = clientWrapper;
            try
            {
                // A null or empty directory setting ends the pass here with only the log line
                // written by CheckDirectory. A configured but missing directory is created, so a
                // fresh setup just yields an empty pass.
                if (!Helper.CheckDirectory(settings.BelritroFileSettings.Aperak.Directory))
                {
                    return;
                }

                var files = Helper.SearchFiles(settings.BelritroFileSettings.Aperak.Directory, "xml");
                if (!files.Any())
                {
                    return;
                }

                _logger.Write("Обработка файлов:");
                foreach (var filePath in files)
                {
                    // Cancellation is checked between files, never inside one, so the current file
                    // always finishes. The resulting OperationCanceledException reaches the catch
                    // below.
                    cancellationToken.ThrowIfCancellationRequested();
                    ProcessAperak(filePath);
                }

                _logger.Write("Обработка файлов завершена");
            }
            catch (Exception e)
            {
                // Per-file failures are caught in ProcessAperak, so only directory, search and
                // cancellation errors arrive here. Messages containing any of the module's
                // expected texts are dropped silently. Any other message is logged, and the
                // remaining files wait for the next pass.
                if (BelritroConstants.ModuleExpectedExceptions.Any(x => e.Message.Contains(x)))
                {
                    return;
                }

                _logger.Write(e.Message);
            }
        }

        private void ProcessAperak(string filePath)
        {
            try
            {
                // The && short-circuit means TryGetDocument only runs on a message that
                // deserialized and passed validation. Either Try method may already have moved the
                // file to ERROR before returning false.
                if (TryGetAperak(filePath, out var aperak) && TryGetDocument(aperak, filePath, out var document))
                {
                    ProcessDocument(aperak, document, filePath);
                }
                else
                {
                    // Reached when the message is invalid or its document cannot be found or used
                    // yet. A file still in place is kept for another pass until it is older than
                    // two days.
                    CheckCreateTimeAperak(filePath);
                }
            }
            catch (Exception e)
            {
                _logger.Write("Ошибка при обработке аперака [" + filePath + "].", e);

                // The error is always logged first. A message matching a common expected text
                // leaves the file in place for retry. Any other failure moves it to ERROR so it is
                // not retried on every pass.
                if (CommonHelper.ExpectedExceptions.Any(x => e.Message.Contains(x)))
                {
                    return;
                }

                Helper.MoveFileUnderProcessingError(filePath, $"Ошибка при обработке аперака [{filePath}].");
            }
        }

        private bool TryGetAperak(string filePath, out StatusMessage? aperak)
        {
            _logger.Write("Обработка файла [" + filePath + "].");

            // A null result counts as unreadable and goes to ERROR at once. A message that
            // deserializes but fails ValidationAperak returns false without being moved, so it is
            // retried until the age limit.
            aperak = Utils.DeserializeFromFile<StatusMessage>(filePath);

            if (aperak == null)
            {
                Helper.MoveFileUnderProcessingError(filePath, "Не удалось прочитать XML файл.");
                return false;
            }

            return ValidationAperak(aperak);
        }

        private bool TryGetDocument(StatusMessage aperak, string filePath, out Document? document)
        {
            // When no document is found the file is not moved, so a message that arrives before
            // its document exists is retried on later passes.
            document = GetDocument(aperak);
            if (document == null)
            {
                return false;
            }

            // An unsupported type cannot change between passes, so the file is moved to ERROR
            // immediately instead of waiting out the age limit.
            if (!BelritroConstants.SupportedDocumentTypes.Contains(document.DocumentTypeCode))
            {
                Helper.MoveFileUnderProcessingError(filePath,
                    $"Тип документа [{document.DocumentTypeCode}] не поддерживается.");
                return false;
            }

            CheckDocflowIsCompleted(filePath, document);

            return true;
        }

        /// <summary>
        /// Queries every supported folder with the message's file name and keeps the document with
        /// the largest Id. For example, if the same file name matches ids 101 and 205 in different
        /// folders, 205 is returned. When nothing matches, the method logs and returns null.
        /// </summary>
        private Document? GetDocument(StatusMessage aperak)
        {
            Document? maxDocument = null;
            var docs = new System.Collections.Generic.List<Document>();
            var filter = new ApiDocumentFilter {FileName = aperak.FileName};
            foreach (var t in BelritroConstants.SupportedDocumentFolder)
            {
                // The same filter object is reused for every folder; only Folder changes between
                // queries.
                filter.Folder = t;
                var testDocs = _clientWrapper !.ComClient.DocumentList(filter);
                if (testDocs.Any())
                {
                    docs.AddRange(testDocs);
                }
            }

            if (docs.Count >= 1)
            {
                _logger.Write($@"По fileName [{aperak.FileName
                }] найдены документы с id : {string.Join(",", docs.Select(x => x.Id))}");

                var maxId = docs.Max(b => b.Id);

                _logger.Write($"Получение документа по id [{maxId}].");

                maxDocument = docs.FirstOrDefault(x => x.Id == maxId);
                if (maxDocument == null)
                {
                    _logger.Write($"Не удалось найти документ id [{maxId}].");
                }
            }
            else
            {
                _logger.Write($"Документ по fileName [{aperak.FileName}] не найден.");
            }

            return maxDocument;
        }

        /// <summary>
        ///     Обработка документа.
        /// </summary>
        /// <param name="aperak">Данные из аперака.</param>
        /// <param name="document">Документ..</param>
        /// <param name="filePath">Путь к файлу.</param>
        private void ProcessDocument(StatusMessage aperak, Document document, string filePath)
        {
            // Pending tickets are answered before the document is fetched again by Id. This way
            // Actions and IsDocflowCompleted reflect the state after those replies, not the listed
            // copy.
            SignTicket(document.Id);
            document = _clientWrapper!.ComClient.Document(document.Id);
            // A completed docflow deletes the message file and ends processing, whatever its
            // status.
            if (CheckDocflowIsCompleted(filePath, document))
            {
                return;
            }

            _logger.Write($"Доступные действия для документа: [{document.Actions}].");

            var processed = false;
            // ValidationAperak already required the same case-insensitive parse to succeed, so
            // this Parse does not throw. A numeric status such as "7" passes both parses as an
            // undefined AperakType and falls to the default branch. Accept goes to AcceptDocument.
            // Error and Specify both reject with the comment, but only when the document offers
            // RejectWithTicket.
            switch ((AperakType) Enum.Parse(typeof(AperakType), aperak.DocumentProcessing.DocumentStatus, true))
            {
                case AperakType.Accept:
                    processed = AcceptDocument(aperak, document);
                    break;
                case AperakType.Error:
                case AperakType.Specify:
                    if (document.Actions.HasFlag(Actions.RejectWithTicket))
                    {
                        processed = _clientWrapper.RejectWithRequestClarification(document.Id,
                            aperak.DocumentProcessing.Comment);
                    }
                    else
                    {
                        var documentId = document.Id;
                        _logger.Write(
                            $@"Документ с id [{
                                documentId}] не имеет доступное действие - RejectWithTicket. Отклонение невозможно.");
                    }

                    break;
                default:
                    _logger.Write(
                        $"Документ с id [{document.Id}]. AperakType 1 не поддерживается.");
                    break;
            }

            // The file is deleted only after a successful accept or reject. Any unprocessed
            // outcome leaves it for retry until CheckCreateTimeAperak finds it older than two
            // days.
            if (processed)
            {
                File.Delete(filePath);
            }
            else
            {
                CheckCreateTimeAperak(filePath);
            }
        }

        /// <summary>
        /// Walks every ticket of the document and answers, with a signed reply, only those that
        /// need a reply and have Direction.Incity. Other tickets are left untouched.
        /// </summary>
        private void SignTicket(long documentId)
        {
            var ticketIds = _clientWrapper!.ComClient.TicketsGet(documentId, false, false).Select(x => x.Id);
            foreach (var ticketId in ticketIds)
            {
                var ticketDetails = _clientWrapper.ComClient.TicketGet(ticketId, false, false);
                if (ticketDetails.NeedReply)
                {
                    if (ticketDetails.Direction == Direction.Incity)
                    {
                        _clientWrapper.CreateSignedTicketReply(ticketDetails);
                    }
                }
            }
        }

        /// <summary>
        ///     Принятие документа через API.
        /// </summary>
        /// <param name="aperak">Данные из аперака.</param>
        /// <param name="document">Принимаемый документ.</param>
        /// <returns>Статус принятия документа.</returns>
        private bool AcceptDocument(StatusMessage aperak, Document document)
        {
            // Without the SignWithTicket action nothing is sent and false is returned, so the
            // message stays for a later pass.
            if (!document.Actions.HasFlag(Actions.SignWithTicket))
            {
                _logger.Write(
                    $@"Документ с id [{document.Id}] не имеет доступное действие - ""Принятие с квитанцией"". Принятие невозможно.");

                return false;
            }

            // The signer is the account's own user, resolved from the configured login. Its name
            // and Title become the buyer title's signer.
            long userId = _clientWrapper!.ComClient.UserIdByLogin(_clientWrapper.AccountConfigurations.Login);
            var userInfo = _clientWrapper.ComClient.UserInfo(userId);
            UniversalDocumentAcceptInfo? acceptInfo;
            try
            {
                _logger.Write($"Формирование титула покупателя для документа с id [{document.Id}].");
                // A null result means the handover text matched neither accepted phrase. That
                // outcome and any exception while building the title return false, leaving the
                // file for retry.
                acceptInfo = CreateAcceptInfo(aperak, document.DocumentTypeCode, userInfo, document.FormatCode);
                if (acceptInfo == null)
                {
                    _logger.Write($"Не был сформирован титул покупателя для документа с id [{document.Id}].");
                    return false;
                }
            }
            catch (Exception e)
            {
                _logger.Write($"Ошибка формирования титула покупателя для документа с id [{document.Id}].", e);
                return false;
            }

            // A null ticket from the wrapper also counts as unprocessed.
            FileContent? ticket = _clientWrapper.CreateDocumentAcceptTitleForUpdAndUcd(document.Id, acceptInfo);
            if (ticket == null)
            {
                return false;
            }

            // Only UPD_SF_DOP titles are rewritten by Helper.UpdateTitle, which inserts the
            // responsible-person block before the ticket is sent.
            if (document.DocumentTypeCode == "UPD_SF_DOP")
            {
                _logger.Write("Редактирование титула покупателя.");

                // ReSharper disable once AssignNullToNotNullAttribute
                ticket.Content = Helper.UpdateTitle(ticket, userInfo);
            }

            return _clientWrapper.AcceptDocumentWithTicket(ticket, document.Id);
        }

        /// <summary>
        /// Builds the buyer acceptance data from four sources: authority codes chosen by document
        /// type and format code, the account's company and user as signer, an acceptance result
        /// read from the handover text, and the status date. Returns null when the handover text
        /// gives no result.
        /// </summary>
        private UniversalDocumentAcceptInfo? CreateAcceptInfo(StatusMessage aperak, string documentTypeCode,
            User userInfo, string? formatCode)
        {
            Sphere.Shared.Core.Ensure.NotNull(userInfo, nameof(userInfo));
            Sphere.Shared.Core.Ensure.NotNull(userInfo.Person, nameof(userInfo.Person));
            // For UCD_CSF_DIC or UCD_DIC, format code 1115133 selects SdelkaDover and any other
            // format selects SdelkaDirector; every other type gets SfInvoice. For example, UCD_DIC
            // with 1115133 yields SdelkaDover in both enums, while UPD_SF_DOP yields SfInvoice
            // whatever its format. The two enum values are stored as their integer codes.
            var isUcd = documentTypeCode is "UCD_CSF_DIC" or "UCD_DIC";
            var authorityScopeCode = isUcd
                ? formatCode == "1115133" ? /* Лицо, совершившее сделку, по доверенности */
                Connector.Common.UpdAcceptInfo.SignerRole.SdelkaDover
                : Connector.Common.UpdAcceptInfo.SignerRole.SdelkaDirector
                : Connector.Common.UpdAcceptInfo.SignerRole.SfInvoice;

            var confirmingDocumentTypeCode = isUcd
                ? formatCode == "1115133" ? /* Лицо, совершившее сделку, по доверенности */
                SignerStatus.SdelkaDover
                : SignerStatus.SdelkaDirector
                : SignerStatus.SfInvoice;

            var myCompany = _clientWrapper!.GetMyCompany();
            var person = new Person(userInfo.Person.LastName, userInfo.Person.FirstName,
                userInfo.Person.MiddleName);
            // OrgAuthority is filled only for non-UCD documents. The signer is always typed as an
            // organization carrying the account company's INN, name and registration requisites.
            var signer = new DocumentSignerInfo
            {
                SignerAuthority = new SignerAuthority
                {
                    Condition = (int) confirmingDocumentTypeCode, /* Основания полномочий */
                    Authority = "Должностные обязанности", /* Документ, подтверждающий полномочия */
                    AuthorityScope =
                        (int) authorityScopeCode, /* Статус лица, подписывающего титул со стороны покупателя ЭДО */
                    OrgAuthority = isUcd ? null : "Устав" /* Документ, подтверждающий полномочия юрлица */
                },
                Signer = new InfoSigner
                {
                    Title = userInfo.Title,
                    Person = person,
                    Inn = myCompany.Inn,
                    Name = myCompany.Name,
                    SignerType = SignerType.Organization,
                    RegistrationRequisites = myCompany.RegistrationRequisites
                }
            };


            var acceptanceCode = new AcceptanceCode();
            var dealSummary = aperak.DocumentProcessing.HandoverDescription;
            // Both tests are case-insensitive substring matches checked in this order, so a text
            // containing both phrases counts as accepted without claims. A text with neither
            // phrase logs the file name and returns null.
            if (dealSummary.Contains("принят без претензий", StringComparison.OrdinalIgnoreCase))
            {
                acceptanceCode.ResultCode = AcceptanceResultCode.Successful; /* Принято без расхождений */
            }
            else if (dealSummary.Contains("принят с расхождениями", StringComparison.OrdinalIgnoreCase))
            {
                acceptanceCode.ResultCode =
                    AcceptanceResultCode.ValueWithDivergence; /* Принято с расхождением по количеству */
            }
            else
            {
                _logger.Write("При создании титула покупателя не удалось определить итог приемки товара (работ, услуг, прав) " +
                              $"по содержанию операции (СодОпер) в файле [{aperak.FileName}].");

                return null;
            }

            // ValidationAperak already required this exact dd.MM.yyyy format, so the parse
            // succeeds here even though its return value is not checked.
            DateTime.TryParseExact(aperak.DocumentProcessing.StatusDate, "dd.MM.yyyy",
                System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None,
                out DateTime confirmingDate);

            var acceptInfo = new UniversalDocumentAcceptInfo
            {
                AcceptanceCode = acceptanceCode,
                DealSummary = aperak.DocumentProcessing.HandoverDescription,
                Date = confirmingDate,
                DocumentSigner = new[] {signer}
            };

            return acceptInfo;
        }

        /// <summary>
        ///     Проверка на время создания файла. Если время больше 2 дней - отклоняем файл как ошибочный.
        /// </summary>
        /// <param name="filePath">Путь к файлу.</param>
        private void CheckCreateTimeAperak(string filePath)
        {
            // Age is measured from the file's creation time against local time. A file created two
            // days and one minute ago is moved to ERROR, while a younger file is left in place
            // with no log entry.
            var fileInfo = new FileInfo(filePath);
            if (fileInfo.CreationTime.AddDays(2) < DateTime.Now)
            {
                Helper.MoveFileUnderProcessingError(filePath,
                    "Аперак создан более 2 суток назад, повторной попытки обработки не будет.");
            }
        }

        /// <summary>
        /// Checks only the fields the chosen status needs, logging and returning false on the first
        /// failure without moving the file. A message with no DocumentProcessing element throws
        /// here instead, and the catch in ProcessAperak handles it.
        /// </summary>
        private bool ValidationAperak(StatusMessage aperak)
        {
            _logger.Write("Проверка аперака на наличие всех обязательных полей. Номер документа статусного сообщения: [" +
                          aperak.DocumentNumber + "].");

            if (!Enum.TryParse(aperak.DocumentProcessing.DocumentStatus, true, out AperakType statusType))
            {
                _logger.Write($"В файле указан неизвестный статус [{aperak.DocumentProcessing.DocumentStatus}].");
                return false;
            }

            var statusDate = aperak.DocumentProcessing.StatusDate;
            if (string.IsNullOrEmpty(statusDate))
            {
                _logger.Write("В файле отсутствует StatusDate.");
                return false;
            }

            if (!DateTime.TryParseExact(statusDate, "dd.MM.yyyy", System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out var statusDateParsed))
            {
                _logger.Write($"В файле задан не верный формат даты [{statusDate}].");
                return false;
            }

            // Any other parsed value, such as an undefined numeric status, passes with no field
            // check.
            switch (statusType)
            {
                case AperakType.Accept:
                    if (string.IsNullOrEmpty(aperak.DocumentProcessing.HandoverDescription))
                    {
                        _logger.Write("В файле отсутствует содержание операции.");
                        return false;
                    }

                    break;
                case AperakType.Error:
                case AperakType.Specify:
                    if (string.IsNullOrEmpty(aperak.DocumentProcessing.Comment))
                    {
                        _logger.Write("В файле отсутствует комментарий отклонения.");
                        return false;
                    }

                    break;
            }

            return true;
        }

        /// <summary>
        /// Returns the flag in both cases. The message file is deleted only when the flag is set.
        /// </summary>
        private bool CheckDocflowIsCompleted(string filePath, Document document)
        {
            if (document.IsDocflowCompleted)
            {
                _logger.Write($"Документооборот по документу с id [{document.Id}] завершен.");
                File.Delete(filePath);
            }

            return document.IsDocflowCompleted;
        }
    }
}
