/*
 * Builds zip archives of documents and receipts fetched through the client wrapper, names them by
 * filling configurable masks, and saves module settings as XML. DocumentSaveToZip and
 * TicketSaveToZip each read content and signature files from the service, add them as archive
 * entries, then save. TicketSaveToZip takes its directory and name from the settings through
 * BuildTicketName. SaveSettings logs and swallows failures, whereas TicketSaveToZip logs and
 * rethrows them.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Connector.Common;
using Connector.Common.Core;
using Connector.Modules.Welraria.UI;
using Ionic.Zip;
using Syletro.Eds.Api;
using Syletro.Eds.Core;
using Sphere.Shared.Core;

namespace Connector.Modules.Welraria.Core
{
    public static class Helper
    {
        /// <summary>
        /// Code page passed to Encoding.GetEncoding for every ZipFile created here, setting how
        /// entry names are encoded in both kinds of archive.
        /// </summary>
        private const int CodePage = 866;
        
        private const string OriginalNameMask = "{OriginalName}";

        private const string ReceiverInnMask = "{InnReceiver}";

        public static string BuildZipName(string mask, IDocinfo docInfo)
        {
            // A null mask short-circuits the whole chain, so the method returns just ".zip". The
            // original-name token is replaced first, then the numbered tokens; {4} is the month
            // without zero padding. Slashes and backslashes are replaced after substitution, so
            // values cannot add path segments: mask "{1}_{5}" with number "12/A" and sender INN
            // "7700" gives "12_A_7700.zip".
            mask = mask
                ?.Replace(OriginalNameMask, Path.GetFileNameWithoutExtension(docInfo.Filename))
                .Replace("{id}", docInfo.Id.ToString(CultureInfo.InvariantCulture))
                .Replace("{0}", docInfo.DateCreated.ToString("ddMMyyyy", CultureInfo.InvariantCulture))
                .Replace("{1}", docInfo.Number)
                .Replace("{2}", docInfo.ParticipantName)
                .Replace("{3}", docInfo.Date.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture))
                .Replace("{4}", docInfo.Date.Month.ToString(CultureInfo.InvariantCulture))
                .Replace("{5}", docInfo.SenderInn)
                .Replace("{6}", docInfo.ReceiverInn)
                .Replace("{7}", docInfo.FormTypeStr)
                .Replace("{8}", docInfo.DocumentTypeCode)
                .Replace('/', '_')
                .Replace('\\', '_');

            return mask + ".zip";
        }

        public static void DocumentSaveToZip(IClientWrapper clientWrapper, Document document, string fullFileName)
        {
            FileContent fileContent = clientWrapper.GetDocumentContent(document.Id);

            // The archive is built in memory first, so content and signatures are fetched even
            // when the existing file is left untouched.
            using (ZipFile zipFile = new ZipFile(Encoding.GetEncoding(CodePage)))
            {
                zipFile.AddEntry(fileContent.Filename, fileContent.Content);
                var signs = clientWrapper.ComClient.GetSignatures(document.Id, false, false).GetSignFiles(fileContent.Filename);
                
                foreach(var (_, signFileName, signBytes) in signs)
                {
                    zipFile.AddEntry(signFileName, signBytes);
                }
                
                // A missing file is always written. An existing one is overwritten only for a
                // Signed document; otherwise it is kept and the skip is logged.
                if (!File.Exists(fullFileName))
                {
                    zipFile.Save(fullFileName);
                    Logger.Write($"Загрузка документа с id [{document.Id}]. Архив загружен [{fullFileName}].");
                    return;
                }

                if (document.Status == DocumentStatus.Signed)
                {
                    zipFile.Save(fullFileName);
                    Logger.Write($"Загрузка документа с id [{document.Id}]. Архив обновлен [{fullFileName}].");
                    return;
                }

                Logger.Write("Архив уже существует, а статус документа не Signed");
            }
        }

        public static void SaveSettings(WelrariaSettings settings, string settingsFilePath)
        {
            // StreamWriter replaces the file's contents. Any exception, including one from opening
            // the file, is logged and swallowed, so callers get no signal of failure.
            try
            {
                using (StreamWriter writer = new StreamWriter(settingsFilePath))
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(WelrariaSettings));

                    XmlSerializerNamespaces ns = new XmlSerializerNamespaces();

                    xmlSerializer.Serialize(writer, settings, ns);
                    Logger.Write("Настройки модуля сохранены успешно.");
                }
            }
            catch (Exception e)
            {
                Logger.Write("Ошибка сохранения настроек в xml.", e);
            }
        }
        
        public static void TicketSaveToZip(IClientWrapper clientWrapper, DocumentEvent docEvent, WelrariaSettings settings)
        {
            Ensure.NotNull(docEvent, nameof(docEvent));
            Ensure.NotNull(settings, nameof(settings));
            try
            {
                // A null ticket id falls back to 0, which is still sent to the service; a null
                // result ends the method silently.
                long id = docEvent.TicketId ?? 0;
                TicketDetails ticket = clientWrapper.ComClient.TicketGet(id, false, false);
                if (ticket == null)
                {
                    return;
                }

                string path;
                // With a catalog mask, the receiver's INN from its company record replaces the
                // {InnReceiver} token, and the result becomes a subdirectory of TicketPath. This
                // costs two extra service calls.
                if (!string.IsNullOrEmpty(settings.CatalogMask))
                {
                    Document document = clientWrapper.ComClient.Document(docEvent.DocumentId);
                    string receiverInn = ((Client)clientWrapper.ComClient.Company(document.ReceiverId)).Inn;
                    string catName = settings.CatalogMask.Replace(ReceiverInnMask, receiverInn);
                    path = Path.Combine(settings.TicketPath, catName);
                }
                else
                {
                    path = settings.TicketPath;
                }

                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                path = Path.Combine(path, BuildTicketName(settings.TicketMask, ticket) + ".zip");
                // Receipts are written once: unlike document archives, an existing archive with
                // the built name is left as it is.
                if (File.Exists(path))
                {
                    return;
                }

                using (ZipFile zipFile = new ZipFile(Encoding.GetEncoding(CodePage)))
                {
                    zipFile.AddEntry(ticket.Content.Filename + ".xml", ticket.Content.Content);
                    var signs =
                        ticket.GetSignFiles(null); // SignedContent не содержит свойства Filename, поэтому передаем null
                    foreach (var (_, signFileName, signBytes) in signs)
                    {
                        zipFile.AddEntry(signFileName, signBytes);
                    }
                    
                    path = CommonHelper.GetFreeFileName(path);
                    zipFile.Save(path);

                    Logger.Write("Квитанция загружена [" + path + "].");
                }
            }
            catch (Exception e)
            {
                Logger.Write("При скачивании квитанции возникла ошибка.", e);
                // Callers receive a plain Exception carrying only the original message, after the
                // full exception has been logged.
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Fills the receipt mask like BuildZipName, but slashes are not replaced. A null mask
        /// yields null, so the caller saves a file named just ".zip".
        /// </summary>
        private static string BuildTicketName(string mask, Ticket ticket)
        {
            Ensure.NotNull(ticket, nameof(ticket));
            return mask?.Replace("{id}", ticket.Id.ToString(CultureInfo.InvariantCulture))
                       .Replace("{0}", ticket.Date.ToString("ddMMyyyy", CultureInfo.InvariantCulture))
                       .Replace("{1}", ticket.DocumentId.ToString())
                       .Replace("{2}", ticket.Direction.ToString())
                       .Replace("{3}", ticket.Type.ToString())
                       .Replace("{4}", ticket.ExtendedType.ToString());
        }
    }
}
