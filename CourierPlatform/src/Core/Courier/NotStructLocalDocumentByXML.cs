/*
 * Builds a document from an XML card that names a content file, the receiver code and optional
 * attachments, all expected in the card's folder. The constructor deserializes the card, resolves
 * the content path and validates it, which also loads the content. When asked, it then loads a
 * signature named after the content file and reads each listed attachment. Any exception leaves
 * DocumentCard null and is logged. After sending, this class's ProcessingIsComplete runs the base
 * move of the document and signature, then moves the card and attachments into the same result
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Connector.Common;
using Syletro.Eds.Api;

namespace CourierPlatform.Core.Courier
{
    public class NotStructLocalDocumentByXML : LocalDocumentBase
    {
        #region Константы
        /// <summary>
        /// Максимальный размер файла вложения 
        /// </summary>
        private const int MaxAttachmentSize = 41943040;

        #endregion

        private readonly LocalDocumentCard _documentCard;

        /// <summary>
        /// локальный документ с неструктурированной структурой
        /// </summary>
        /// <param name="cardfilename">XML с карточкой</param>
        public NotStructLocalDocumentByXML(string cardfilename, bool signature)
        {
            // The parameterless base constructor leaves FullSignatureFileName null unless
            // signature is true.
            try
            {
                CardFilename = cardfilename;
                _documentCard = ReadCard(CardFilename);
                // The content path is the card's Content.Filename relative to the card folder. A
                // null result from ReadCard, or a card without Content, throws here and ends in
                // the catch below.
                FullFileName = Path.Combine(Path.GetDirectoryName(CardFilename), _documentCard.Content.Filename);
                // When validation fails the constructor just stops: DocumentCard is still
                // returned, but Attachments stays null and no signature is loaded.
                if (!VerificationCard())
                    return;
                if (signature)
                {
                    // The signature is looked for in the card folder under the content file's base
                    // name plus .sgn, so report.pdf gives report.sgn.
                    FullSignatureFileName = Path.Combine(Path.GetDirectoryName(CardFilename),
                        Path.GetFileNameWithoutExtension(_documentCard.Content.Filename) + SignatureFileNameExtension);
                    _documentCard.Signature = GetSignature();
                }

                if (_documentCard.DocAttachments != null && _documentCard.DocAttachments.Length > 0)
                {
                    Attachments = new List<FileContent>();
                    foreach (var attachmentFilename in _documentCard.DocAttachments)
                    {
                        var attachment = ReadAttachment(Path.Combine(Path.GetDirectoryName(CardFilename), attachmentFilename));
                        if (attachment != null)
                        {
                            // An oversized attachment comes back with a null Filename and is
                            // dropped here without affecting the card.
                            if (attachment.Filename != null)
                                Attachments.Add(attachment);
                        }
                        else
                        {
                            Logger.Write("Приложение " + attachmentFilename + " к документу " +
                                            _documentCard.Content.Filename + " не найдено", new FileNotFoundException());
                            // A missing or unreadable attachment rejects the whole document by
                            // clearing the card.
                            _documentCard = null;                            
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                _documentCard = null;              
                Logger.Write("Ошибка чтения документа. Файл перенесён по адресу [" + cardfilename + "]", exception);
            }
        }
               
        #region Свойства

        public List<FileContent> Attachments { get; }

        /// <summary>
        /// Структурированная карта документа. 
        /// Устанавливать нельзя из-за того что сериализуется некорректно
        /// </summary>
        public override DocumentCard DocumentCard
        {
            get => _documentCard;
            set { }
        }
        /// <summary>
        /// Имя файла хранящего карту документа
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        internal string CardFilename { get; }

        /// <summary>
        /// Reads straight from the card, so it needs DocumentCard to be non-null.
        /// </summary>
        public override string Iuedo => _documentCard.ReceiverIuedo;

        /// <summary>
        /// Полный путь к файлу Документа
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        private string ContentFullFilename { get; set; }

        #endregion

        #region Методы

        public bool VerificationCard()
        {
            var result = true;
            // All of ReceiverIuedo, Number, Date and TypeCode are checked before deciding, so each
            // missing one is logged. A missing Content, file name or content file returns false at
            // once.
            if (_documentCard == null) return false;
            if (string.IsNullOrEmpty(_documentCard.ReceiverIuedo))
            {
                Logger.Write("Не заполнен код участника ЭДО получателя. Отправка невозможна. ", new Exception());
                result = false;
            }
            if (string.IsNullOrEmpty(_documentCard.Number))
            {
                Logger.Write("Не заполнен номер документа. Отправка невозможна.", new Exception());
                result = false;
            }  
            if (_documentCard.Date == default(DateTime))
            {
                Logger.Write("Не заполнена дата документа. Отправка невозможна. ", new Exception());
                result = false;
            }
            if (string.IsNullOrEmpty(_documentCard.TypeCode))
            {
                Logger.Write("Не заполнен тип документа. Отправка невозможна. ", new Exception());
                result = false;
            }

            if (_documentCard.Content == null)
            {
                Logger.Write("Не указан контент для отправки. Отправка невозможна. ", new Exception());
                return false;
            }
            if (string.IsNullOrEmpty(_documentCard.Content?.Filename))
            {
                Logger.Write("Не указано имя файла для отправки. Отправка невозможна. ", new Exception());
                return false;
            }
            var dir = Path.GetDirectoryName(CardFilename);
            // ProcessingIsComplete later uses ContentFullFilename as the source folder for
            // attachments.
            ContentFullFilename = Path.Combine(dir, _documentCard.Content.Filename);
            if (!File.Exists(ContentFullFilename))
            {
                Logger.Write("Файл " + ContentFullFilename + " не существует. Отправка невозможна. ", new FileNotFoundException());
                return false;
            }

            // The bytes are loaded once the content file exists, even if an earlier field check
            // already set result to false; the card's MimeType is always replaced with
            // OctetStream.
            _documentCard.Content.Content = File.ReadAllBytes(ContentFullFilename);
            _documentCard.Content.MimeType = "OctetStream";

            return result;
        }

        /// <summary>
        /// Действия по завершению обработки документа
        /// </summary>
        /// <param name="factoringWrapper"></param>
        internal void ProcessingIsComplete(IFactoringWrapper factoringWrapper)
        {
            // This method hides the base method rather than overriding it, so a call through a
            // LocalDocumentBase reference runs only the base version and leaves the card and
            // attachments in place. The base call comes first because it moves FullFileName into
            // the result folder used below.
            base.ProcessingIsComplete(factoringWrapper);

            //перемещение карточки
            string cardFullFilename = Path.Combine(Path.GetDirectoryName(FullFileName),
                                                   Path.GetFileName(CardFilename));
            // The card keeps its own file name and goes to the same Sent or ErrorSent folder as
            // the document.
            Helper.ExternMove(CardFilename, cardFullFilename);

            //перемещение приложений
            if (Attachments != null)
                foreach (var attachment in Attachments)
                {
                    //Берется путь СЭДа и к нему присоединяется имя файла вложения
                    string attachmentNewFileName = Path.Combine(Path.GetDirectoryName(FullFileName), Path.GetFileName(attachment.Filename));
                    //Формируется старый путь к файлу вложения
                    string attachmentOldFilename = Path.Combine(Path.GetDirectoryName(ContentFullFilename), Path.GetFileName(attachment.Filename));
                    // Attachments move from the content file's folder, which is the card folder,
                    // into the document's new folder under their own names.
                    Helper.ExternMove(attachmentOldFilename, attachmentNewFileName);
                }

            Logger.Write("Карта: " + Path.GetFileName(CardFilename) + " отправлена и перемещёна по адресу:" + cardFullFilename);
        }

        /// <remarks>
        /// Функция возвращает имя файла с подписью документа,
        /// нарезанное из имени файла, указанного в XML документа</remarks>
        internal string GetSignatureFilename()
        {
            // Null unless the constructor got signature = true and the card passed validation.
            return FullSignatureFileName;
        }

        private LocalDocumentCard ReadCard(string cardfilename)
        {
            var xDoc = new XmlDocument();
            xDoc.Load(cardfilename);

            // SelectSingleNode on the document node matches only a root element named
            // DocumentCard; any other root returns null without throwing.
            if (xDoc.SelectSingleNode("DocumentCard") == null) return null;

            // The file is opened a second time for XmlSerializer, which expects the DocumentCard
            // root in no namespace, as LocalDocumentCard's XmlRoot declares.
            using (var sr = new StreamReader(cardfilename))
            {
                var xserializer = new XmlSerializer(typeof(LocalDocumentCard));
                var result = xserializer.Deserialize(sr) as LocalDocumentCard;
                if (result == null)
                    throw new Exception("Не удалось распознать файл " + cardfilename + " как XML");
                return result;
            }
        }

        /// <summary>
        /// Прочитать атрибут документа
        /// </summary>
        /// <param name="filename">Полный путь файла вложения</param>
        /// <returns>Атрибут документа</returns>
        private FileContent ReadAttachment(string filename)
        {
            // For a missing file, FileInfo.Length throws, and the catch returns null, as it does
            // for any other read error.
            var result = new FileContent();
            try
            {
                // A file over the limit is not an error: an empty FileContent is returned and
                // skipped by the caller, so only read failures return null.
                if (new FileInfo(filename).Length <= MaxAttachmentSize)
                {
                    result = new FileContent
                    {
                        MimeType = "OctetStream",
                        Filename = Path.GetFileName(filename),
                        Content = File.ReadAllBytes(filename)
                    };
                }
                else
                {
                    Logger.Write(
                        $"Размер вложения {filename} не может превышать {MaxAttachmentSize} байт. Вложение не будет добавлено.",
                        new Exception());
                }
            }
            catch (Exception exception)
            {
                Logger.Write("Ошибка при чтении файла вложения " + filename + ". ", exception);
                result = null;
            }

            return result;
        }

        #endregion
    }
}
