/*
 * Sends ticket responses prepared in a configured upload folder. Each XML file whose name starts
 * with "card" is read as a TicketCard naming a content file, whose matching .xml and .sgn files
 * are combined into signed content and sent through the client. After a send, the card, content
 * and signature files move to a Sent subfolder, or to ErrorSent if the send threw. Init must run
 * before Process, since it stores the client, account settings and power-of-attorney (МЧД)
 * settings that every later step reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Connector.Common;
using Connector.Common.Settings;
using Syletro.Eds.Api;
using Syletro.Eds.Core;
using Sphere.Shared.Core;
using Document = Syletro.Eds.Api.Document;

namespace CourierPlatform.Core.Courier.Upload
{
    public class UploadTickets : IUploadTicket
    {
        #region Constants

        /// <summary>
        /// Substring of the content file name that routes a response for the listed document types
        /// to DocumentRequestClarification instead of DocumentAccept.
        /// </summary>
        private const string ClarificationFilenamePart = "DP_UVUTOCH";

        #endregion

        #region Public properties

        // ReSharper disable once MemberCanBePrivate.Global
        public string Name => "Модуль отправки квитанций";

        // ReSharper disable once UnassignedGetOnlyAutoProperty
        public UserControl UserControl { get; }

        public List<DocumentEventType> EventTypes { get; } = new List<DocumentEventType>();

        public bool HasOwnSettings => false;

        public bool UseSubscription => false;

        #endregion

        #region Members

        /// <summary>
        /// Document type codes whose response goes through DocumentAccept or
        /// DocumentRequestClarification; documents of any other type get a validation ticket via
        /// TicketAdd.
        /// </summary>
        private readonly HashSet<string> _documentTypeCodesForDocumentAcceptOrDocumentRequestClarification =
            new HashSet<string>
            {
                "UPD_DOP",
                "UPD_SF",
                "UPD_SF_DOP",
                "UCD_DIC",
                "UCD_CSF",
                "UCD_CSF_DIC",
                "ACTFNS",
                "WAYBILL",
            };

        #endregion

        #region Public methods

        public void Dispose()
        {
            // ignored
        }

        /// <summary>
        /// Cancellation is logged as a normal stop and any other exception is logged, so nothing
        /// propagates to the caller; an exception ends the current pass over the cards.
        /// </summary>
        public void Process(CancellationToken cancellationToken)
        {
            try
            {
                SendTickets(cancellationToken);
            }
            catch (OperationCanceledException)
            {
                Logger.Write("Завершение отправки квитанций по причине отмены выполнения.");
            }
            catch (Exception ex)
            {
                Logger.Error("Произошла ошибка отправки квитанций.", ex);
            }
        }

        public void EventProcessed()
        {
            // ignored
        }

        public void Init(IClientWrapper clientWrapper)
        {
            _clientWrapper = clientWrapper;
            _account = _clientWrapper.AccountConfigurations;
            _mchdSettings = _account.Mchd;
        }

        #endregion

        #region Private fields

        private IClientWrapper _clientWrapper;

        private Account _account;

        private MchdSettings _mchdSettings;

        #endregion

        #region Sending Tickets

        private void SendTickets(CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            // When ticket upload is disabled the folder is not listed at all.
            if (!_account.Upload.Tickets.Enabled)
            {
                return;
            }

            var pathUpload = _account.Upload.Tickets.Path;

            // The match is case-insensitive on the name without extension: Card_1.xml and CARD.xml
            // match, ticket_card.xml does not.
            var cards = Directory.GetFiles(pathUpload, "*.xml").Where(x => Path.GetFileNameWithoutExtension(x).ToLower().StartsWith("card"));

            foreach (var cardPath in cards)
            {
                // Checked between cards, so a card already being sent finishes before cancellation
                // stops the loop.
                cancellationToken.ThrowIfCancellationRequested();

                SendTicket(pathUpload, cardPath);
            }
        }

        private void SendTicket(string folderPath, string cardPath)
        {
            // Reading and deserializing happen outside the try below, so a failure there reaches
            // Process and ends the pass. A null card is skipped and its files stay in place, to be
            // read again on the next pass.
            var ticketUploadCard = SerializationHelper.DeserializeObject<TicketCard>(File.ReadAllBytes(cardPath));
            if (ticketUploadCard == null)
            {
                return;
            }

            var fileName = ticketUploadCard.Content.FileName;
            // Files are left untouched when the named content file is missing.
            if (!File.Exists(Path.Combine(folderPath, fileName)))
            {
                return;
            }

            // Both paths reuse the base name of FileName; for FileName ON_1.xml they are ON_1.sgn
            // and ON_1.xml in the same folder.
            var sgnFile = Path.Combine(folderPath, Path.GetFileNameWithoutExtension(fileName) + ".sgn");
            var xmlFile = Path.Combine(folderPath, Path.GetFileNameWithoutExtension(fileName) + ".xml");

            try
            {
                // Signature files that pass Helper.CheckBase64 are read through
                // Helper.ReadSqnFileContent; others are taken as raw bytes.
                var signBytes = Helper.CheckBase64(sgnFile)
                    ? Helper.ReadSqnFileContent(sgnFile)
                    : File.ReadAllBytes(sgnFile);

                var signedContent = new SignedContent
                {
                    Content = File.ReadAllBytes(xmlFile),
                    Filename = Path.GetFileName(xmlFile),
                    MimeType = "Text",
                    Signature = signBytes,
                };

                // The card id is first tried as a document id. When no document card is found, it
                // is treated as a ticket id and the first TicketAdd overload looks up the ticket's
                // document.
                var document = _clientWrapper.GetDocumentCard(ticketUploadCard.Id).document;

                if (document == null)
                {
                    TicketAdd(ticketUploadCard, signedContent, xmlFile);
                }
                else
                {
                    TicketAdd(ticketUploadCard, document, signedContent, xmlFile);
                }

                // Files move only after the send returns; any exception in this block sends all
                // three to ErrorSent instead.
                MoveToResultFolder(xmlFile, false);
                MoveToResultFolder(sgnFile, false);
                MoveToResultFolder(cardPath, false);
            }
            catch (Exception ex)
            {
                Logger.Error($"Ошибка отправки ИОП на квитанцию {ticketUploadCard.Id}. ", ex);

                MoveToResultFolder(xmlFile, true);
                MoveToResultFolder(sgnFile, true);
                MoveToResultFolder(cardPath, true);
            }
        }

        private void TicketAdd(TicketCard ticketUploadCard, SignedContent signedContent, string ticketPath)
        {
            // If the ticket or its document id is missing, or the document card cannot be fetched,
            // the method returns without sending or throwing, so SendTicket still moves the files
            // to Sent.
            var ticket = _clientWrapper.ComClient.TicketGet(ticketUploadCard.Id, false, false);
            if (ticket?.DocumentId == null)
            {
                return;
            }

            var document = _clientWrapper.GetDocumentCard(ticket.DocumentId.Value).document;
            if (document == null)
            {
                return;
            }

            // When these settings are enabled and attaching them fails, the exception makes
            // SendTicket move the files to ErrorSent.
            if (_mchdSettings.CheckEnabled())
            {
                if (signedContent.TrySetMchd(_mchdSettings, document, _clientWrapper))
                {
                    Logger.Write($"Применены настройки модуля МЧД к подписи на квитанцию {ticketUploadCard.Id}");
                }
                else
                {
                    throw new Exception(
                        $"Не удалось добавить данные о машиночитаемой доверенности к подписи на квитанцию {ticketUploadCard.Id}.");
                }
            }

            _clientWrapper.ComClient.TicketAdd(ticket.Id, signedContent, TicketPurpose.Validation);
            Logger.Write($"Квитанция {ticketPath} для документа c Id {document.Id} успешно отправлена.");
        }

        private void TicketAdd(TicketCard ticketUploadCard, Document document, SignedContent signedContent, string ticketPath)
        {
            if (_mchdSettings.CheckEnabled())
            {
                if (signedContent.TrySetMchd(_mchdSettings, document, _clientWrapper))
                {
                    Logger.Write($"Применены настройки модуля МЧД к подписи на квитанцию {ticketUploadCard.Id}");
                }
                else
                {
                    throw new Exception(
                        $"Не удалось добавить данные о машиночитаемой доверенности к подписи на квитанцию {ticketUploadCard.Id}.");
                }
            }

            // For example, a UPD_SF document with content file DP_UVUTOCH_1.xml is sent as a
            // clarification request, and with any other name as an acceptance.
            if (_documentTypeCodesForDocumentAcceptOrDocumentRequestClarification.Contains(document.DocumentTypeCode))
            {
                if (signedContent.Filename.Contains(ClarificationFilenamePart))
                {
                    _clientWrapper.ComClient.DocumentRequestClarification(ticketUploadCard.Id, signedContent);
                }
                else
                {
                    _clientWrapper.ComClient.DocumentAccept(ticketUploadCard.Id, signedContent);
                }
            }
            else
            {
                _clientWrapper.ComClient.TicketAdd(ticketUploadCard.Id, signedContent, TicketPurpose.Validation);
            }

            Logger.Write($"Квитанция {ticketPath} для документа c Id {document.Id} успешно отправлена.");
        }

        /// <summary>
        /// Keeps the file name and moves it into the Sent or ErrorSent subfolder of the upload
        /// path, creating that subfolder on first use.
        /// </summary>
        private void MoveToResultFolder(string fileName, bool isError)
        {
            var pathResultFolder = Path.Combine(_account.Upload.Tickets.Path, "Sent");
            if (isError)
            {
                pathResultFolder = Path.Combine(_account.Upload.Tickets.Path, "ErrorSent");
            }

            if (!Directory.Exists(pathResultFolder))
            {
                Directory.CreateDirectory(pathResultFolder);
            }

            var oldFileName = fileName;
            fileName = Path.Combine(pathResultFolder, Path.GetFileName(fileName));
            Helper.MoveFile(oldFileName, fileName, false);
        }

        #endregion
    }
}
