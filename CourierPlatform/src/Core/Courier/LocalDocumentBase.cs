/*
 * Holds what every outgoing local document shares: its path, an optional signature path, the
 * server-assigned Id and any send error, and it finishes processing by moving files into a result
 * folder. Subclasses fill DocumentCard and Iuedo. Id and SendError are public and set from outside
 * once sending is done. ProcessingIsComplete then reads both to pick the target folder, write an
 * XML report and move the document, its signature and its attributes file there together.
 * SaveResponse and SaveExсeption write the small XML reports, and GetSignature loads signature
 * bytes when the file exists.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using Connector.Common;
using Syletro.Eds.Api;

namespace CourierPlatform.Core.Courier
{
    public abstract class LocalDocumentBase : ILocalDocumentBase
    {
        #region Константы

        /// <summary>
        /// Suffix for signature files. ProcessingIsComplete renames the moved signature to the
        /// document's new base name plus this suffix, and the XML subclass finds its signature by
        /// the same rule.
        /// </summary>
        internal const string SignatureFileNameExtension = ".sgn";
        protected const string FileNameXmlError = "_XmlError.xml";
        private const string FileNameServerError = "_ServerResponse.xml";

        private const string XmlRootResponse = "Response";
        private const string XmlElementResult = "Result";
        private const string XmlElementError = "Error";
        /// <summary>
        /// Prefix of a side file holding attributes: for a.pdf, the file attributes_a.pdf in the
        /// same folder is moved along with the document.
        /// </summary>
        private const string PrefixAttributes = "attributes_";

        #endregion
        #region поля
        
        /// <summary>
        /// Null and empty both mean "no signature", because GetSignature and ProcessingIsComplete
        /// test this field with IsNullOrEmpty.
        /// </summary>
        protected string FullSignatureFileName;
        #endregion

        protected LocalDocumentBase(string fullFileName, string fullSignatureFileName = null)
        {
            FullFileName = fullFileName;
            FullSignatureFileName = fullSignatureFileName ?? string.Empty;
        }

        protected LocalDocumentBase() { }

        #region свойства
        public static string FileNameError => "_Error.xml";

        public string Filename => Path.GetFileName(FullFileName);

        /// <summary>
        /// Полный путь до файла
        /// </summary>
        public string FullFileName { get; protected set; }

        /// <summary>
        /// Идентификатор, полученный от сервера после выполнения запроса
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Success is judged only by Id. The default 0, or any negative value, counts as failure,
        /// so a document whose Id was never set goes to ErrorSent.
        /// </summary>
        public bool ResponseIsSuccess => Id > 0;

        /// <summary>
        /// Ошибка при отправке документа
        /// </summary>
        public string SendError { get; set; }

        /// <summary>
        /// Карта документа, которая будет отправлена
        /// </summary>
        public abstract DocumentCard DocumentCard { get; set; }

        /// <summary>
        /// Код участника ЭДО получателя
        /// </summary>
        public abstract string Iuedo { get; }

        #endregion

        #region методы

        /// <summary>
        /// Сохранение ответа от сервера
        /// </summary>
        /// <param name="respose">ответ</param>
        /// <param name="fullFileName">полный путь сохранения ответа автоматические</param>
        /// <param name="isSuccess">Признак успешной отправки</param>
        public static void SaveResponse(string respose, string fullFileName, bool isSuccess)
        {
            // Builds <Response><Result>…</Result></Response> and adds an <Error> child carrying
            // the raw response text only on failure; Save replaces any existing file at the path.
            XDocument xDoc = new XDocument(new XElement(XmlRootResponse));
            if (isSuccess)
            {
                xDoc.Root?.Add(new XElement(XmlElementResult, "Успешно отправлен"));
            }
            else
            {
                xDoc.Root?.Add(new XElement(XmlElementResult, "Ошибка отправки"));
                xDoc.Root?.Add(new XElement(XmlElementError, respose));
            }
            xDoc.Save(fullFileName);
        }

        /// <summary>
        ///     Загружает данные с файла подписи и возвращаетк объект подписи
        /// </summary>
        public Signature GetSignature()
        {
            // Returns null when no path is set or the file is missing; otherwise the signature
            // carries the whole file's bytes.
            Signature signature = null;
            if (!string.IsNullOrEmpty(FullSignatureFileName) && File.Exists(FullSignatureFileName))
            {
                signature = new Signature { Content = File.ReadAllBytes(FullSignatureFileName) };
            }
            return signature;
        }

        /// <summary>
        /// Действия по завершению обработки документа
        /// </summary>
        /// <param name="factoringWrapper"></param>
        public void ProcessingIsComplete(IFactoringWrapper factoringWrapper)
        {
            // If the document is no longer at its recorded path, nothing is moved, written or
            // logged.
            if (File.Exists(FullFileName) == false) return;

            // The target is a Sent or ErrorSent subfolder next to the document, chosen by
            // ResponseIsSuccess; the report, the signature and the attributes file all go to this
            // same folder.
            string path = ResponseIsSuccess == true ?
                Path.Combine(Path.GetDirectoryName(FullFileName) ?? throw new InvalidOperationException(), "Sent")
                : Path.Combine(Path.GetDirectoryName(FullFileName) ?? string.Empty, "ErrorSent");

            //Перемещение файла документа

            var oldFullFileName = FullFileName;

            FullFileName = Path.Combine(path, Path.GetFileName(FullFileName));
            // FullFileName takes the path that ExternMove returns rather than the one requested,
            // and the report and signature names below are built from it.
            FullFileName = Helper.ExternMove(oldFullFileName, FullFileName);

            //Создание файла с ответом
            string fullFileNameResponse = string.Empty;
            if (!string.IsNullOrEmpty(SendError)) //если отправка была не успешной
            {
                // The report name depends on whether the error text contains "XML", matched
                // case-sensitively. For document a.pdf with error "XML invalid" the report is
                // a_XmlError.xml; with any other error it is a_ServerResponse.xml.
                string suffix = SendError.Contains("XML") ? FileNameXmlError : FileNameServerError;
                fullFileNameResponse = Path.Combine(path, Path.GetFileNameWithoutExtension(FullFileName) + suffix);
                if (File.Exists(fullFileNameResponse)) Helper.AddPrefixToFileName(fullFileNameResponse);
                SaveResponse(SendError, fullFileNameResponse, false);
            }

            if (string.IsNullOrEmpty(SendError) && DocumentCard != null)
            {
                DocumentCard.Content.Content = null;
                //Сделано из-за того что будет производиться повторное чтение файла.
                //Без обнуления, размер карты увеличится в 2 раза и превысит допустимый .
            }

            //Перемещение файла сигнатуры
            if (!string.IsNullOrEmpty(FullSignatureFileName))
            {
                // The signature is renamed to match the document's new base name: a moved b.pdf
                // gets b.sgn, whatever the signature file was called before.
                string fullFileNameSignature = Path.Combine(path,
                Path.GetFileNameWithoutExtension(FullFileName) + SignatureFileNameExtension);
                Helper.ExternMove(FullSignatureFileName, fullFileNameSignature);
            }

            //Запись в лог
            if (ResponseIsSuccess == true)
            {
                Logger.Write($"Документ Id: {Id} отправлен и перемещён по адресу:{FullFileName}");
                // Only successful documents are recorded through the wrapper, using the server Id
                // and the document's new path.
                factoringWrapper.InsertData(Id, FullFileName);
            }
            else
            {
                Logger.Write($"Ошибка отправки документа с Id {Id}. Файл перемещён по адресу {FullFileName}. ",
                    new Exception());
                Logger.Write($"Ответ сервера записан в файл {fullFileNameResponse}");
            }

            //перемещение файла с атрибутами

            string pathAttrbFileName = Path.Combine(Path.GetDirectoryName(oldFullFileName) ?? throw new InvalidOperationException(),
                                                    PrefixAttributes + Path.GetFileName(oldFullFileName));
            // The attributes file is looked up by the original path and keeps its original name in
            // the target folder, even if the move renamed the document.
            if (File.Exists(pathAttrbFileName))
            {
                string newPathAttrbFileName = Path.Combine(path,
                                                           PrefixAttributes + Path.GetFileName(oldFullFileName));
                Helper.ExternMove(pathAttrbFileName, newPathAttrbFileName);
            }
        }
       

        protected static void SaveExсeption(Exception exception, string fullFileName)
        {
            // Writes the formatted exception text as one ExceptionMessage element under a fixed
            // root element, overwriting the target file.
            var doc = new XmlDocument();
            doc.LoadXml("<ELROTORConnector></ELROTORConnector>");
            var order = doc.CreateElement("ExceptionMessage");
            order.InnerText = Helper.ExceptionToString(exception);
            doc.DocumentElement?.AppendChild(order);
            doc.Save(fullFileName);
        }

        #endregion
    }
}
