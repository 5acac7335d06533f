/*
 * Sends signed tickets from a local folder to the document service, one card file at a time. Init
 * must run first: it stores the client wrapper and its account settings, which SendTicket and
 * MoveToResultFolder then read for the enable flag and the ticket folder path. Each pass of
 * Proccess finds card XML files and deserializes each into a card that names a content file. From
 * that file's matching .xml and .sgn files it builds a signed payload, then picks the service call
 * from the document's type code on the server. A card that reaches the try block has its files
 * moved to Sent after the call succeeds, or to ErrorSent when any step throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Connector.Common;
using CourierPlatform.Settings;
using Syletro.Eds.Api;
using Syletro.Eds.Core;

namespace CourierPlatform.Core.Courier
{
    using Connector.Common.Settings;

    internal delegate void DelegateSaveSettings(CourierSettings settings);

    public class UploadTicketProcess : IUploadTicket
    {
        /// <summary>
        /// Searched as a case-sensitive substring of the ticket file name; a match turns an
        /// acceptance into a clarification request.
        /// </summary>
        private const string ClarificationFilenamePart = "DP_UVUTOCH";

        /// <summary>
        /// Server type codes that, together with ACTFNS and WAYBILL, are answered with an accept or
        /// clarification call instead of a delivery ticket; matching is exact and case-sensitive.
        /// </summary>
        private readonly string[] _updAndUcd =
        {
            "UPD_DOP",
            "UPD_SF",
            "UPD_SF_DOP",
            "UCD_DIC",
            "UCD_CSF",
            "UCD_CSF_DIC"
        };

        private IClientWrapper _clientWrapper;

        private Account _account;

        private List<DocumentEventType> _eventTypes;

        /// <summary>
        /// EventTypes starts as an empty list, so callers get a list rather than null from it.
        /// </summary>
        public UploadTicketProcess()
        {
            if (_eventTypes == null)
            {
                _eventTypes = new List<DocumentEventType>();
            }
        }

        public string Name
        {
            get { return "Стандартный модуль отправки квитанций."; }
        }

        public UserControl UserControl
        {
            get { return null; }
        }

        public bool HasOwnSettings
        {
            get { return false; }
        }

        public ISqLiteDataBase Connection { get; set; }

        public bool UseSubscription
        {
            get { return false; }
        }

        public List<DocumentEventType> EventTypes
        {
            get { return _eventTypes; }
        }

        /// <summary>
        /// Runs one full pass over the ticket folder per call; Init must have been called before,
        /// or _account is null.
        /// </summary>
        public void Proccess(CancellationToken cancellationToken)
        {
            SendTicket();
        }

        public void EventProcessed()
        {
        }

        public void Init(IClientWrapper clientWrapper)
        {
            _clientWrapper = clientWrapper;
            _account = _clientWrapper.AccountConfigurations;
        }

        private void SendTicket()
        {
            if (_account.Upload.UploadTicket.Enabled)
            {
                var ticketPath = _account.Upload.UploadTicket.TicketPath;
                // Directory.GetFiles throws if the folder is missing; this call sits outside any
                // try, so the exception leaves Proccess.
                var ticketFiles = Directory.GetFiles(ticketPath, "*.xml");
                if (ticketFiles.Any())
                {
                    // The base name is lowercased before the prefix test, so Card_15.xml and
                    // CARD15.xml both qualify while ticket.xml does not.
                    foreach (var fileName in ticketFiles.Where(x => Path.GetFileNameWithoutExtension(x).ToLower().StartsWith("card")))
                    {
                        // A null card is skipped and its file stays in place, so it is read again
                        // on the next pass.
                        var card = Helper.DeserializeFromFile<TicketUploadCard>(fileName);
                        if (card != null)
                        {
                            var sobsFileName = card.Content.FileName;
                            var sobsFullFileName = Path.Combine(ticketPath, sobsFileName);
                            // If the content file is absent, the card is left untouched and is
                            // retried on a later pass.
                            if (File.Exists(sobsFullFileName))
                            {
                                // Both companion files share the content file's base name: for
                                // content doc1.pdf the signature is doc1.sgn and the ticket is
                                // doc1.xml, all in the ticket folder.
                                var signatureFileName = Path.Combine(ticketPath, $"{Path.GetFileNameWithoutExtension(sobsFileName)}.sgn");
                                var ticketFileName = Path.Combine(ticketPath, $"{Path.GetFileNameWithoutExtension(sobsFileName)}.xml");
                                try
                                {
                                    // The signature may be stored as Base64 text or as raw bytes,
                                    // and it is checked before it is read. A missing or unreadable
                                    // signature file is handled by the catch below, for this card
                                    // alone.
                                    var sig = Helper.CheckBase64(signatureFileName) ? Helper.ReadSqnFileContent(signatureFileName) : File.ReadAllBytes(signatureFileName);
                                    var signedContent = new SignedContent
                                    {
                                        Content = File.ReadAllBytes(ticketFileName),
                                        Filename = Path.GetFileName(ticketFileName),
                                        MimeType = "Text",
                                        Signature = sig
                                    };

                                    // Any failure to fetch the document card is swallowed and
                                    // leaves doc null, which routes the ticket to the plain
                                    // delivery call below.
                                    Document doc = null;
                                    try
                                    {
                                        doc = _clientWrapper.GetDocumentCard(card.Id);
                                    }
                                    catch
                                    {
                                    }

                                    if (doc == null)
                                        _clientWrapper.ComClient.TicketAdd(card.Id, signedContent, TicketPurpose.Delivery);
                                    else
                                    {
                                        // Only these type codes get an accept or clarification
                                        // call; every other type that the server returns falls
                                        // back to a delivery ticket.
                                        if (doc.DocumentTypeCode == "ACTFNS" ||
                                            doc.DocumentTypeCode == "WAYBILL" ||
                                            _updAndUcd.Contains(doc.DocumentTypeCode))
                                        {
                                            if (signedContent.Filename.Contains(ClarificationFilenamePart))
                                                _clientWrapper.ComClient.DocumentRequestClarification(card.Id, signedContent);
                                            else
                                                _clientWrapper.ComClient.DocumentAccept(card.Id, signedContent);
                                        }
                                        else
                                        {
                                            _clientWrapper.ComClient.TicketAdd(card.Id, signedContent, TicketPurpose.Delivery);
                                        }
                                    }

                                    // Files move only after the service call returns, and the card
                                    // file moves last.
                                    MoveToResultFolder(ticketFileName, false);
                                    MoveToResultFolder(signatureFileName, false);
                                    MoveToResultFolder(fileName, false);
                                    Logger.Write(string.Format("Квитанция {0} для документа c Id {1} успешно отправлена.", ticketFileName, card.Id));
                                }
                                catch (Exception ex)
                                {
                                    // Moving all three files to ErrorSent takes the card out of
                                    // the folder scan, so a failed ticket is not resent on the
                                    // next pass.
                                    Logger.Write(string.Format("Ошибка отправки ИОП на квитанцию {0}. ", card.Id), ex);
                                    MoveToResultFolder(ticketFileName, true);
                                    MoveToResultFolder(signatureFileName, true);
                                    MoveToResultFolder(fileName, true);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates the Sent or ErrorSent subfolder of the ticket folder when needed and keeps the
        /// file name: with isError false, T\card1.xml goes to T\Sent\card1.xml.
        /// </summary>
        private void MoveToResultFolder(string fileName, bool isError)
        {
            var moveFilePathToFolder = Path.Combine(_account.Upload.UploadTicket.TicketPath, "Sent");
            if (isError)
                moveFilePathToFolder = Path.Combine(_account.Upload.UploadTicket.TicketPath, "ErrorSent");

            if (!Directory.Exists(moveFilePathToFolder))
            {
                Directory.CreateDirectory(moveFilePathToFolder);
            }

            var sourceFile = fileName;
            fileName = Path.Combine(moveFilePathToFolder, Path.GetFileName(fileName));
            Helper.ExternMove(sourceFile, fileName);
        }
    }
}
