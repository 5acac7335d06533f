/*
 * Handles one local document file queued for upload to the courier service, before and after it is
 * sent. ReadSignature loads a detached signature file and, when the Mchd settings are enabled,
 * adds that data to it or drops the signature. After sending, BaseFinishUploadAndMoveFiles moves
 * the document, its signature and any attributes file into a Sent or ErrorSent subfolder, chosen
 * by whether Id was set. When an error text is present it also writes an XML report through
 * SaveResponse. LocalDocumentCard is the XML-serialized document card, and its static properties
 * expose tag names for error messages.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Linq;
using Connector.Common;
using Connector.Common.Settings;
using Syletro.Eds.Api;
using Sphere.Shared.Core;

namespace CourierPlatform.Core.Courier.Upload
{
    public abstract class LocalDocumentBase : ILocalDocumentBase
    {
        /// <summary>
        /// Suffix added to the moved document's base name for errors returned by the send. Errors
        /// found before sending use FileNameError instead, which is public so package code can
        /// reuse it.
        /// </summary>
        private const string FileNameServerError = "_ServerResponse.xml";
        private const string XmlRootResponse      = "Response";
        private const string XmlElementResult     = "Result";
        private const string XmlElementError      = "Error";
        /// <summary>
        /// An attributes file is found as this prefix plus the document's file name in the same
        /// folder. It keeps the prefix when moved next to the document.
        /// </summary>
        private const string PrefixAttributes   = "attributes_";

        private readonly IClientWrapper _clientWrapper;
        /// <summary>
        /// Read from the client wrapper in the main constructor, so that constructor needs a
        /// non-null clientWrapper.
        /// </summary>
        private readonly MchdSettings   _mchdSettings;

        public string Filename => Path.GetFileName(FullFileName);

        public string FullFileName { get; protected set; }

        public string SignatureFullFileName { get; protected set; }

        public abstract DocumentCard DocumentCard { get; set; }

        public long Id { get; set; }

        /// <summary>
        /// Id stays 0 until SetDocumentsIdAfterUpload (or a derived type) assigns the server's id.
        /// Any positive value counts as sent and routes the files to the Sent folder.
        /// </summary>
        public bool SuccessfulUpload => Id > 0;

        public static string FileNameError => "_Error.xml";

        public string SendError { get; set; }

        public string CheckAndPrepareError { get; set; }

        public abstract string Iuedo { get; }

        protected LocalDocumentBase(IClientWrapper clientWrapper, string fullFileName, string signatureFullFileName = null)
        {
            _clientWrapper = clientWrapper;
            _mchdSettings = clientWrapper.AccountConfigurations.Mchd;

            FullFileName = fullFileName;
            // A missing signature path is stored as an empty string, so later checks only need
            // IsNullOrEmpty.
            SignatureFullFileName = signatureFullFileName ?? string.Empty;
        }

        /// <summary>
        /// The file name is set later, when the card names it.
        /// </summary>
        protected LocalDocumentBase(IClientWrapper clientWrapper) : this(clientWrapper, null)
        {
        }

        /// <summary>
        /// Leaves the client wrapper, Mchd settings and file names unassigned; a derived type using
        /// it must set what it needs.
        /// </summary>
        protected LocalDocumentBase()
        {
        }

        /// <summary>
        /// Returns null when no signature path is set, when the file does not exist, or when Mchd
        /// is enabled but its data could not be added. Exceptions are logged here rather than
        /// thrown to the caller.
        /// </summary>
        public Signature ReadSignature()
        {
            Signature signature = null;

            try
            {
                if (!string.IsNullOrEmpty(SignatureFullFileName) && File.Exists(SignatureFullFileName))
                {
                    signature = new Signature
                                {
                                    Content = File.ReadAllBytes(SignatureFullFileName)
                                };

                    if (_mchdSettings.Enabled)
                    {
                        var mchdIsSet = signature.TrySetMchd(_mchdSettings, Iuedo, _clientWrapper);

                        if (mchdIsSet)
                        {
                            Logger.Write(
                                $"Применены настройки модуля МЧД к подписи [{SignatureFullFileName}].");
                        }
                        else
                        {
                            // The signature is discarded when the Mchd data can't be attached, so
                            // the caller gets no signature at all in this case.
                            signature = null;

                            Logger.Error(
                                $"Данные о машиночитаемой доверенности не были добавлены к подписи [{SignatureFullFileName}].");
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Error($"Не удалось прочитать подпись [{SignatureFullFileName}].", exception);
            }

            return signature;
        }

        /// <summary>
        /// Moves the document file and its companions after an upload attempt and returns the
        /// destination folder, or an empty string when the file is missing or any step throws.
        /// </summary>
        public string BaseFinishUploadAndMoveFiles(bool renameByFileNameInContent = false)
        {
            var fullFileName = FullFileName;
            string errorDirectoryName;

            try
            {
                if (!File.Exists(FullFileName))
                {
                    // When the document file is missing, nothing is moved, including the signature
                    // and attributes files. Package code treats the empty result as "no folder".
                    return string.Empty;
                }

                var name = Path.GetFileName(FullFileName);
                var directoryName = Path.GetDirectoryName(FullFileName);

                if (string.IsNullOrEmpty(directoryName))
                {
                    // Thrown only to reach the catch below, which logs and returns an empty
                    // string.
                    throw new InvalidOperationException();
                }

                // Example: C:\in\a.xml with Id 0 goes to C:\in\ErrorSent\a.xml; with Id 42 it goes
                // to C:\in\Sent\a.xml.
                errorDirectoryName = SuccessfulUpload ? Path.Combine(directoryName, "Sent") : Path.Combine(directoryName, "ErrorSent");
                var documentFileName = DocumentCard?.Content?.Filename;
                // With the flag set and a non-empty content file name in the card, the moved file
                // takes that name instead of its local one.
                var newName = renameByFileNameInContent && !string.IsNullOrEmpty(documentFileName) ? documentFileName : name;
                // FullFileName takes the path MoveFile returns, so the signature and attributes
                // names below follow the real destination name.
                FullFileName = Helper.MoveFile(fullFileName, Path.Combine(errorDirectoryName, newName), false);

                var sendFileNameWithOutExtension = Path.GetFileNameWithoutExtension(FullFileName);
                var exceptionFullFileName = string.Empty;

                // The in-memory content bytes are released only when sending reported no error.
                if (string.IsNullOrEmpty(SendError))
                {
                    if (DocumentCard?.Content is not null)
                    {
                        DocumentCard.Content.Content = null;
                    }
                }

                // A preparation error takes precedence over a send error, so at most one report
                // file is written per document.
                if (!string.IsNullOrEmpty(CheckAndPrepareError))
                {
                    exceptionFullFileName = CommonHelper.GetFreeFileName(Path.Combine(errorDirectoryName, sendFileNameWithOutExtension + FileNameError));
                    SaveResponse(CheckAndPrepareError, exceptionFullFileName, false);
                }
                else if (!string.IsNullOrEmpty(SendError))
                {
                    exceptionFullFileName = CommonHelper.GetFreeFileName(Path.Combine(errorDirectoryName, sendFileNameWithOutExtension + FileNameServerError));
                    SaveResponse(SendError, exceptionFullFileName, false);
                }

                if (SuccessfulUpload)
                {
                    Logger.Write(
                        $"Документ id [{Id}] успешно отправлен. Файл документа [{fullFileName}] перемещён, новое расположение [{FullFileName}].");
                }
                else
                {
                    Logger.Error($"Ошибка отправки документа в СФЕРА Курьер. Файл документа [{fullFileName}] перемещён, новое расположение [{FullFileName}].");

                    if (!string.IsNullOrEmpty(exceptionFullFileName))
                    {
                        Logger.Write($"Сообщение об ошибке записано в файл [{exceptionFullFileName}].");
                    }
                }

                if (!string.IsNullOrEmpty(SignatureFullFileName) && File.Exists(SignatureFullFileName))
                {
                    // The signature is renamed after the moved document, for example
                    // ErrorSent\a.xml gives ErrorSent\a.sgn.
                    var nextSignatureFullFileName = Path.Combine(errorDirectoryName, sendFileNameWithOutExtension + ".sgn");
                    SignatureFullFileName = Helper.MoveFile(SignatureFullFileName, nextSignatureFullFileName, true);
                }

                // Looked up under the original folder and name, because FullFileName already
                // points at the new location.
                var attributesFullFileName = Path.Combine(directoryName, PrefixAttributes + name);
                
                if (File.Exists(attributesFullFileName))
                {
                    var nextAttributesFullFileName = Path.Combine(errorDirectoryName, PrefixAttributes + Path.GetFileName(FullFileName));
                    Helper.MoveFile(attributesFullFileName, nextAttributesFullFileName, true);
                }
            }
            catch (Exception exception)
            {
                Logger.Error($"Ошибка при перемещении документа id [{Id}] (файл [{fullFileName}]), файла подписи или файла атрибутов.", exception);
                return string.Empty;
            }

            // This is the Sent folder on success and the ErrorSent folder otherwise, despite the
            // variable name.
            return errorDirectoryName;
        }

        /// <summary>
        /// Writes a Response XML with a Result element and, when isSuccess is false, an Error
        /// element holding the text. response must be non-null even on success, because Replace
        /// runs before the branch.
        /// </summary>
        public static void SaveResponse(string response, string responseFullFileName, bool isSuccess)
        {
            // Angle brackets become apostrophes, so any markup in a server reply ends up as plain
            // text inside Error.
            response = response.Replace("<", "'").Replace(">", "'");
            var xmlResponse = new XDocument(new XElement(XmlRootResponse));

            if (isSuccess)
            {
                xmlResponse.Root?.Add(new XElement(XmlElementResult, "Успешно отправлен"));
            }
            else
            {
                xmlResponse.Root?.Add(new XElement(XmlElementResult, "Ошибка отправки"));
                xmlResponse.Root?.Add(new XElement(XmlElementError, response));
            }

            // A free file name is resolved again here, so the final file can differ from the path
            // the caller computed.
            xmlResponse.Save(CommonHelper.GetFreeFileName(responseFullFileName));
        }

        /// <summary>
        /// Writes the exception's detailed text as an ExceptionMessage element under a fixed root;
        /// XmlDocument.Save overwrites an existing file at that path.
        /// </summary>
        protected static void SaveException(Exception exception, string exceptionFullFileName)
        {
            var xmlDocument = new XmlDocument();
            xmlDocument.LoadXml("<ELROTORConnector></ELROTORConnector>");
            var rootNode = xmlDocument.CreateElement("ExceptionMessage");
            rootNode.InnerText = exception.ToDetailedString();

            xmlDocument.DocumentElement?.AppendChild(rootNode);
            xmlDocument.Save(exceptionFullFileName);
        }
    }

    /// <summary>
    /// Document card read from local XML. It extends the API card with attachment file names and
    /// the receiver code.
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "", ElementName = "DocumentCard", DataType = "string", IsNullable = true)]
    public class LocalDocumentCard : DocumentCard
    {
        [XmlArray("DocAttachments")]
        [XmlArrayItem("Attachment")]
        public string[] AttachmentFileNames { get; set; } = Array.Empty<string>();

        [XmlElement("ReceiverIuedo")]
        public string ReceiverEdiCode { get; set; }

        /// <summary>
        /// Static tag-name lookups used to build readable element paths in error messages; they
        /// return an empty string if the lookup throws.
        /// </summary>
        [XmlIgnore]
        public static string XmlName => XmlHelper.GetXmlName<LocalDocumentCard>();

        [XmlIgnore]
        public static string ReceiverEdiCodeXmlName => XmlHelper.GetXmlName<LocalDocumentCard>(nameof(ReceiverEdiCode));

        [XmlIgnore]
        public static string NumberXmlName => XmlHelper.GetXmlName<LocalDocumentCard>(nameof(Number));

        [XmlIgnore]
        public static string DateXmlName => XmlHelper.GetXmlName<LocalDocumentCard>(nameof(Date));

        [XmlIgnore]
        public static string TypeCodeXmlName => XmlHelper.GetXmlName<LocalDocumentCard>(nameof(TypeCode));

        [XmlIgnore]
        public static string ContentXmlName => XmlHelper.GetXmlName<LocalDocumentCard>(nameof(Content));

        /// <summary>
        /// Looks up the Filename property on the type of Content rather than on the card itself.
        /// </summary>
        [XmlIgnore]
        public static string ContentFilenameXmlName => XmlHelper.GetXmlName<LocalDocumentCard>("Filename", nameof(Content));


        /// <summary>
        /// Builds a plain DocumentCard without the local-only fields AttachmentFileNames and
        /// ReceiverEdiCode. Each member is assigned directly, so reference-type members are shared
        /// with this card, not cloned.
        /// </summary>
        public DocumentCard GetBaseDocumentCardCopy()
        {
            return new DocumentCard
                   {
                       Content = Content,
                       Contract = Contract,
                       Barcode = Barcode,
                       Attributes = Attributes,
                       Attachments = Attachments,
                       ParentDocumentId = ParentDocumentId,
                       Relation = Relation,
                       TypeCode = TypeCode,
                       TotalSum = TotalSum,
                       VatSum = VatSum,
                       NetSum = NetSum,
                       ExistRouteSigner = ExistRouteSigner,
                       RequestSign = RequestSign,
                       Date = Date,
                       Number = Number,
                       Comment = Comment,
                       Signature = Signature,
                       Properties = Properties
                   };
        }
    }
}
