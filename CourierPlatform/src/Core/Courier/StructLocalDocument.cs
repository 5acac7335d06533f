/*
 * Loads a structured XML document from disk, corrects parts of it to match the account settings,
 * and builds a DocumentCard describing it for upload. The constructor parses the file into Xdoc.
 * CreateCard is the entry point: it checks the КНД code and fills date, number, sums and type code
 * from XPaths that depend on that code. Unless the upload config says the file goes with its own
 * signature, it then runs the enabled corrections on Xdoc, saves the result over the source file
 * and uses those bytes as content. All readers and correctors share Xdoc and the _correctCard
 * flag, reading attributes through GetValueFromXml and writing them through CorrectNode.
 */
using Connector.Common;
using Connector.Common.Core;
using Connector.Common.Settings;
using CourierPlatform.Core.Exceptions;
using CourierPlatform.Settings;
using Syletro.Eds.Api;
using Syletro.Eds.Core;
using Ninject;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace CourierPlatform.Core.Courier
{
    /// <summary>
    /// Every reader and corrector works on the one Xdoc instance, so a change made by one
    /// correction is seen by every later read, including Knd and GetDocumentType.
    /// </summary>
    public class StructLocalDocument : LocalDocumentBase
    {
        /// <summary>
        /// Null if the file could not be opened; an empty document if it opened but did not parse,
        /// because the field is assigned before LoadXml runs.
        /// </summary>
        public readonly XmlDocument Xdoc;
        private readonly Account _account;
        private readonly IClientWrapper _clientWrapper;
        /// <summary>
        /// Source of the operator name, INN and code written by the three CorrectXmlOperatorEdo
        /// methods.
        /// </summary>
        private readonly OedoBase _oedoData;
        /// <summary>
        /// Cache behind the Certificate property; it stays null until the client returns a
        /// certificate.
        /// </summary>
        private Cert _userCertificate;

        /// <summary>
        /// Starts true and is only cleared by GetIuedo when a company lookup returns an error
        /// without an ER- marker; CreateCard checks it before saving the file and again before
        /// finishing the card.
        /// </summary>
        private bool _correctCard = true;

        public StructLocalDocument(string fullFileName, string fullSignatureFileName, OedoBase oedoData, IClientWrapper clientWrapper)
            : base(fullFileName, fullSignatureFileName)
        {
            _oedoData = oedoData;
            _clientWrapper = clientWrapper;
            // The account settings are read once here; their Upload flags decide in CreateCard
            // which corrections run and whether the file is sent as is.
            _account = _clientWrapper.AccountConfigurations;
            try
            {
                // The file is decoded as code page 1251 and parsed from the resulting string, so
                // the encoding named in the XML declaration is not used for reading.
                using (var reader = new StreamReader(FullFileName, Encoding.GetEncoding(1251)))
                {
                    // Whitespace is preserved so that saving the corrected document changes only
                    // the nodes the corrections touch.
                    Xdoc = new XmlDocument { PreserveWhitespace = true };
                    Xdoc.LoadXml(reader.ReadToEnd());
                }
            }
            catch (Exception e)
            {
                // On any read or parse failure the source file is moved into an ErrorSent
                // subfolder beside it; a missing directory name throws instead.
                var receivePath = Path.Combine(Path.GetDirectoryName(FullFileName) ?? throw new InvalidOperationException(), "ErrorSent");
                var fileName = Path.GetFileName(FullFileName);
                // GetFreeFileName picks the target name in ErrorSent, so a file with the same name
                // already there is not overwritten.
                var fatherFile = Helper.GetFreeFileName(receivePath, fileName);
                // The path of the error description is built from the chosen target name plus the
                // FileNameXmlError suffix from the base class.
                var errorFileForFatherFile = Path.Combine(Path.GetDirectoryName(fatherFile) ?? throw new InvalidOperationException(), Path.GetFileNameWithoutExtension(fatherFile) + FileNameXmlError);
                // An existing description with that name is renamed with a prefix first, so it
                // does not collide with the one for this failure.
                if (File.Exists(errorFileForFatherFile))
                {
                    Helper.AddPrefixToFileName(errorFileForFatherFile);
                }
                Helper.ExternMove(FullFileName, fatherFile);
                // The exception is logged and not rethrown, so the object is still constructed
                // with Xdoc null or empty; any later member that reads Xdoc will then fail.
                Logger.Write("Ошибка чтения документа. " +
                    "Файл перенесён по адресу [" + fatherFile + "]. " +
                    "Описание ошибки [" + errorFileForFatherFile + "]", e);
            }
        }

        /// <summary>
        /// Set by CreateCard only as its last step, after every check and correction has passed.
        /// </summary>
        public override DocumentCard DocumentCard { get; set; }

        /// <summary>
        /// Returns the receiver identifier from СвУчДокОбор: ИдПок for formats that are neither UCD
        /// nor UPD, ИдПол for those that are. If СвУчДокОбор is absent it returns an empty string.
        /// </summary>
        public override string Iuedo
        {
            get
            {
                var s = string.Empty;
                if (!KndFormatCode.IsUcd(Knd) && !KndFormatCode.IsUpd(Knd))
                {
                    XmlNode node = Xdoc.SelectSingleNode("//СвУчДокОбор");
                    if (node?.Attributes != null)
                    {
                        s = node.Attributes["ИдПок"].Value;
                    }
                }
                else
                {
                    XmlNode node = Xdoc.SelectSingleNode("//СвУчДокОбор");
                    if (node?.Attributes != null)
                    {
                        s = node.Attributes["ИдПол"].Value;
                    }
                }
                return s;
            }
        }

        /// <summary>
        /// Read from the first Документ element by XPath on every access, so it always reflects the
        /// current Xdoc.
        /// </summary>
        internal string Knd
        {
            get { return GetValueFromXml("//Документ", "КНД"); }
        }

        /// <summary>
        /// Lazily fetched from the client and cached; while the client returns null nothing is
        /// cached, so each access asks the client again.
        /// </summary>
        private Cert Certificate
        {
            get
            {
                if (_userCertificate != null)
                    return _userCertificate;
                Certificate certificate = _clientWrapper.ComClient.UserCertificate();
                if (certificate != null)
                {
                    _userCertificate = new Cert(certificate);
                }
                return _userCertificate;
            }
        }

        public void CorrectCertificateData(string inn)
        {
            // Both branches need the certificate for the signer's names, so a missing one stops
            // the method before the document is touched.
            if (Certificate == null)
            {
                throw new Exception("Сертификат на сервере не установлен.");
            }
            // Outside UPD and UCD the whole Подписант element is rebuilt; inside them the existing
            // element is kept and only its children are replaced.
            if (!KndFormatCode.IsUpdOrUcd(Knd))
            {
                // Any existing signer is removed so that exactly one new Подписант ends up as the
                // last child of Документ.
                XmlNode parentNode = Xdoc.SelectSingleNode("//Документ");
                XmlNode subscriber = Xdoc.SelectSingleNode("//Документ/Подписант");
                if (subscriber != null && parentNode != null)
                {
                    parentNode.RemoveChild(subscriber);
                }
                // ФИО carries family and first name always, and Отчество only when the certificate
                // has a non-empty second name.
                XmlElement elementFio = Xdoc.CreateElement("ФИО");
                XmlAttribute attributeName = Xdoc.CreateAttribute("Фамилия");
                attributeName.InnerText = Certificate.FamilyName;
                elementFio.Attributes.Append(attributeName);
                attributeName = Xdoc.CreateAttribute("Имя");
                attributeName.InnerText = Certificate.FirstName;
                elementFio.Attributes.Append(attributeName);
                if (!String.IsNullOrEmpty(Certificate.SecondName))
                {
                    attributeName = Xdoc.CreateAttribute("Отчество");
                    attributeName.InnerText = Certificate.SecondName;
                    elementFio.Attributes.Append(attributeName);
                }
                // The rebuilt signer is always a legal entity: ЮЛ with the passed INN and the
                // certificate's position, with ФИО nested inside it.
                XmlElement elementUL = Xdoc.CreateElement("ЮЛ");
                attributeName = Xdoc.CreateAttribute("ИННЮЛ");
                attributeName.InnerText = inn;
                elementUL.Attributes.Append(attributeName);
                attributeName = Xdoc.CreateAttribute("Должн");
                attributeName.InnerText = Certificate.Dolgnost;
                elementUL.Attributes.Append(attributeName);
                elementUL.AppendChild(elementFio);
                XmlElement elementCorrectCertificate = Xdoc.CreateElement("Подписант");
                elementCorrectCertificate.AppendChild(elementUL);
                // If the document has no Документ element, the new signer is built but never
                // attached.
                if (parentNode != null) 
                    parentNode.AppendChild(elementCorrectCertificate);
            }
            else
            {
                // In the UPD/UCD branch a document without a Подписант element is left unchanged.
                XmlNode subscriber = Xdoc.SelectSingleNode("//Документ/Подписант");
                if (subscriber != null)
                {
                    XmlNodeList nodes = subscriber.ChildNodes;
                    // The count is taken first and nodes[0] is removed each time because
                    // ChildNodes is live: it shrinks with every removal, so indexing by i would
                    // skip nodes.
                    int cNodes = nodes.Count;
                    for (int i = 0; i < cNodes; i++)
                    {
                        subscriber.RemoveChild(nodes[0]);
                    }
                    XmlElement elementUpdFns;
                    XmlAttribute attributeName;
                    // A 10-digit INN is taken as a legal entity, which gets ИННЮЛ and Должн. Any
                    // other length gets an ФЛ element for 1115125 or an ИП element for the other
                    // formats. Both carry ИННФЛ and ФИО.
                    if (inn.Length == 10)
                    {
                        elementUpdFns = Xdoc.CreateElement("ЮЛ");
                        attributeName = Xdoc.CreateAttribute("ИННЮЛ");
                        attributeName.InnerText = inn;
                        elementUpdFns.Attributes.Append(attributeName);
                        attributeName = Xdoc.CreateAttribute("Должн");
                        attributeName.InnerText = Certificate.Dolgnost;
                        elementUpdFns.Attributes.Append(attributeName);
                    }
                    else
                    {
                        // For example, a 12-digit INN with Knd 1115131 produces an ИП element, and
                        // the same INN with Knd 1115125 produces ФЛ.
                        elementUpdFns = Xdoc.CreateElement(Knd == "1115125" ? "ФЛ" : "ИП");
                        // ИННФЛ is written only for a non-empty INN, so an empty INN yields ФЛ or
                        // ИП with just ФИО inside.
                        if (!String.IsNullOrEmpty(inn))
                        {
                            attributeName = Xdoc.CreateAttribute("ИННФЛ");
                            attributeName.InnerText = inn;
                            elementUpdFns.Attributes.Append(attributeName);
                        }
                    }
                    XmlElement elementFio = Xdoc.CreateElement("ФИО");
                    attributeName = Xdoc.CreateAttribute("Фамилия");
                    attributeName.InnerText = Certificate.FamilyName;
                    elementFio.Attributes.Append(attributeName);
                    attributeName = Xdoc.CreateAttribute("Имя");
                    attributeName.InnerText = Certificate.FirstName;
                    elementFio.Attributes.Append(attributeName);
                    if (!String.IsNullOrEmpty(Certificate.SecondName))
                    {
                        attributeName = Xdoc.CreateAttribute("Отчество");
                        attributeName.InnerText = Certificate.SecondName;
                        elementFio.Attributes.Append(attributeName);
                    }
                    // ФИО becomes the single child of the entity element, which becomes the single
                    // child of the emptied Подписант.
                    elementUpdFns.AppendChild(elementFio);
                    subscriber.AppendChild(elementUpdFns);
                }
            }
        }

        public void CreateCard()
        {
            // Both checks run before any field is read, so a document without Документ or with an
            // unlisted КНД fails before anything is parsed or written.
            if (Xdoc.SelectSingleNode("//Документ") == null)
            {
                throw new XmlException(@"Тэг <Документ> не обнаружен.");
            }
            if (!KndFormatCode.GetAllFormatCode().Contains(Knd))
            {
                throw new XmlException($@"Атрибут <КНД>, тэга <Документ> не обнаружен, либо не равен одному из них: {KndFormatCode.GetAllFormatCode()}");
            }
            var documentCard = new DocumentCard();
            var content = new FileContent();
            // Receives the corrected XML only on the path without an attached signature.
            var stream = new MemoryStream();
            switch (Knd)
            {
                case "1115125":
                    // Dates must match dd.MM.yyyy exactly; any other form makes ParseExact throw
                    // and stops card creation.
                    documentCard.Date = DateTime.ParseExact(GetValueFromXml("//СвСчФакт", "ДатаСчФ"), "dd.MM.yyyy", CultureInfo.InvariantCulture);
                    documentCard.Number = GetValueFromXml("//СвСчФакт", "НомерСчФ");
                    // The Функция value is compared in upper case; a value matching none of the
                    // three cases leaves TypeCode unset and no exception is raised.
                    switch (GetValueFromXml("//Документ", "Функция").ToUpper())
                    {
                        case "СЧФДОП":
                            documentCard.TypeCode = "UPD_SF_DOP";
                            break;
                        case "СЧФ":
                            documentCard.TypeCode = "UPD_SF";
                            break;
                        case "ДОП":
                            documentCard.TypeCode = "UPD_DOP";
                            break;
                    }
                    break;
                case "1115131":
                    documentCard.Date = DateTime.ParseExact(GetValueFromXml("//СвСчФакт", "ДатаСчФ"), "dd.MM.yyyy", CultureInfo.InvariantCulture);
                    documentCard.Number = GetValueFromXml("//СвСчФакт", "НомерСчФ");
                    switch (GetValueFromXml("//Документ", "Функция").ToUpper())
                    {
                        case "СЧФДОП":
                            documentCard.TypeCode = "UPD_SF_DOP";
                            break;
                        case "СЧФ":
                            documentCard.TypeCode = "UPD_SF";
                            break;
                        case "ДОП":
                            documentCard.TypeCode = "UPD_DOP";
                            break;
                    }
                    break;
                case "1115101":
                    documentCard.Date = DateTime.ParseExact(GetValueFromXml("//СвСчФакт", "ДатаСчФ"), "dd.MM.yyyy", CultureInfo.InvariantCulture);
                    documentCard.Number = GetValueFromXml("//СвСчФакт", "НомерСчФ");
                    // Only this invoice format and the 1175004 and 1175006 formats carry sums on
                    // the card; the other formats leave TotalSum, NetSum and VatSum unset.
                    documentCard.TotalSum = GetValueFromXml("//ВсегоОпл", "СтТовУчНалВсего").ToDecimalForce();
                    documentCard.NetSum = GetValueFromXml("//ВсегоОпл", "СтТовБезНДСВсего").ToDecimalForce();
                    documentCard.TypeCode = "SF";
                    break;
                case "1115108":
                    documentCard.Date = DateTime.ParseExact(GetValueFromXml("//СвКСчФ", "ДатаКСчФ"), "dd.MM.yyyy", CultureInfo.InvariantCulture);
                    documentCard.Number = GetValueFromXml("//СвКСчФ", "НомерКСчФ");
                    documentCard.TypeCode = "CSF";
                    break;
                case "1175004":
                    documentCard.Date = DateTime.ParseExact(GetValueFromXml("//Документ", "ДатаДок"), "dd.MM.yyyy", CultureInfo.InvariantCulture);
                    // The four assignments run in order inside one try with an empty catch, so a
                    // failure at any step leaves that field and every later one at its default
                    // while the card is still built.
                    try
                    {
                        documentCard.Number = GetValueFromXml("//ТН", "НомТН");
                        documentCard.TotalSum = GetValueFromXml("//ВсегоНакл", "СумУчНДСВс").ToDecimalForce();
                        documentCard.NetSum = GetValueFromXml("//ВсегоНакл", "СумБезНДСВс").ToDecimalForce();
                        documentCard.VatSum = GetValueFromXml("//ВсегоНакл", "СумНДСВс").ToDecimalForce();
                    }
                    catch { }
                    documentCard.TypeCode = "WAYBILL";
                    break;
                case "1175006":
                    documentCard.Date = DateTime.ParseExact(GetValueFromXml("//Документ", "ДатаДок"), "dd.MM.yyyy", CultureInfo.InvariantCulture);
                    documentCard.Number = GetValueFromXml("//СвАктИ", "НомАкт");
                    documentCard.TotalSum = GetValueFromXml("//ОписРабот", "СумУчНДСИт").ToDecimalForce();
                    documentCard.NetSum = GetValueFromXml("//ОписРабот", "СумБезНДСИт").ToDecimalForce();
                    documentCard.VatSum = GetValueFromXml("//ОписРабот", "СумНДСИт").ToDecimalForce();
                    documentCard.TypeCode = "ACTFNS";
                    break;
                case "1115127":
                    documentCard.Date = DateTime.ParseExact(GetValueFromXml("//СвКСчФ", "ДатаКСчФ"), "dd.MM.yyyy", CultureInfo.InvariantCulture);
                    documentCard.Number = GetValueFromXml("//СвКСчФ", "НомерКСчФ");
                    switch (GetValueFromXml("//Документ", "Функция").ToUpper())
                    {
                        case "ДИС":
                            documentCard.TypeCode = "UCD_DIC";
                            break;
                        case "КСЧФ":
                            documentCard.TypeCode = "UCD_CSF";
                            break;
                        case "КСЧФДИС":
                            documentCard.TypeCode = "UCD_CSF_DIC";
                            break;
                    }
                    break;
                case "1115133":
                    documentCard.Date = DateTime.ParseExact(GetValueFromXml("//СвКСчФ", "ДатаКСчФ"), "dd.MM.yyyy", CultureInfo.InvariantCulture);
                    documentCard.Number = GetValueFromXml("//СвКСчФ", "НомерКСчФ");
                    switch (GetValueFromXml("//Документ", "Функция").ToUpper())
                    {
                        case "ДИС":
                            documentCard.TypeCode = "UCD_DIC";
                            break;
                        case "КСЧФ":
                            documentCard.TypeCode = "UCD_CSF";
                            break;
                        case "КСЧФДИС":
                            documentCard.TypeCode = "UCD_CSF_DIC";
                            break;
                    }
                    break;
                default:
                    throw new XmlException($@"Атрибут <КНД>, тэга <Документ> не равен одному из них: {KndFormatCode.GetAllFormatCode()}");
            }
            // When the upload config sends the file with its signature, the document is not
            // corrected at all and its bytes on disk are used unchanged.
            if (!((DocExchangeCfg)_account.Upload.Struct).WithSignature)
            {
                if (_account.Upload.ExtAtributeEnable)
                {
                    try
                    {
                        // The provider is resolved from the Ninject kernel and returns the
                        // key/value attributes stored for this document file.
                        IDocumentAtributeDataProvider retriveAtributeFromFile = CourierPlatform.Kernel.Get<IDocumentAtributeDataProvider>();
                        List<KeyValueObject> attributes = retriveAtributeFromFile.Get(FullFileName);
                        // The list is created before any check, so a card whose templates come
                        // back null carries an empty attribute list.
                        documentCard.Attributes = new List<KeyValueObject>();

                        // Templates are requested for the type code chosen above and the receiver
                        // identifier from Iuedo, so both must already be set.
                        ClassifierTemplate[] clasifiersTemplate = _clientWrapper.ComClient.ClassifierTemplate(documentCard.TypeCode, Iuedo);
                        if (clasifiersTemplate != null)
                        {
                            // Every required template must have a matching key among the file's
                            // attributes; the first one missing is logged and aborts the card.
                            foreach (ClassifierTemplate item in clasifiersTemplate
                                .Where(val => val.IsRequired)
                                .ToList()
                                .Where(item => !attributes.Exists(x => x.Key == item.Id)))
                            {
                                Logger.Write("Файл атрибутов не содержит обязательный идентификатор атрибута и/или значение атрибута:" +
                                    $" Id справочника {item.Id}," +
                                    $". Файл: {FullFileName}", new Exception());
                                throw new XmlException("Файл атрибутов не содержит обязательный идентификатор атрибута и/или значение атрибута:" +
                                    $" Id справочника {item.Id}," +
                                    $". Файл: {FullFileName}");

                            }
                        }

                        // Values for every classifier are loaded into a dictionary keyed by
                        // classifier id; classifiers with no values are left out of it.
                        Classifier[] classifiers = _clientWrapper.ComClient.Classifiers();
                        var dictionaryClassifierValue = new Dictionary<long, List<ClassifierValue>>();
                        foreach (Classifier item in classifiers)
                        {
                            ClassifierValue[] classifierValue = _clientWrapper.ComClient.ClassifierValues(item.Id, false);
                            if (classifierValue.Length != 0)
                            {
                                dictionaryClassifierValue.Add(item.Id, classifierValue.ToList());
                            }
                        }

                        if (clasifiersTemplate != null)
                        {
                            foreach (KeyValueObject attribute in attributes)
                            {
                                ClassifierTemplate temp = clasifiersTemplate.FirstOrDefault(x => x.Id == attribute.Key);
                                // A select-only attribute must have a value found in its
                                // classifier's value list and must not be empty; a classifier with
                                // no entry in the dictionary makes the lookup throw.
                                if (temp is { IsSelectOnly: true })
                                {
                                    if (dictionaryClassifierValue[attribute.Key].Exists(x => x.Value == attribute.Value))
                                    {
                                        if (!String.IsNullOrEmpty(attribute.Value))
                                        {
                                            documentCard.Attributes.Add(new KeyValueObject(attribute.Key, attribute.Value));
                                        }
                                        else
                                        {
                                            Logger.Write($"Атрибут {temp.Name} содержит пустое значение атрибута: Id справочника {attribute.Key}." +
                                                $" Файл: {FullFileName}", new Exception());
                                            throw new XmlException($"Атрибут {temp.Name} содержит пустое значение атрибута: Id справочника {attribute.Key}." +
                                                $" Файл: {FullFileName}");
                                        }
                                    }
                                    else
                                    {
                                        Logger.Write($"Файл атрибутов содержит некорректный идентификатор атрибута: Id справочника {attribute.Key}," +
                                            $" значение атрибута {attribute.Value}. Файл: {FullFileName}", new Exception());
                                        throw new XmlException($"Файл атрибутов содержит некорректный идентификатор атрибута: Id справочника {attribute.Key}, " +
                                            $"значение атрибута {attribute.Value}. Файл: {FullFileName}");
                                    }
                                }
                                else if (temp != null && !temp.IsSelectOnly)
                                {
                                    if (!String.IsNullOrEmpty(attribute.Value))
                                    {
                                        documentCard.Attributes.Add(new KeyValueObject(attribute.Key, attribute.Value));
                                    }
                                }
                                else if (temp == null)
                                {
                                    Logger.Write($"Атрибут не найден в списке атрибутов. Файл: {FullFileName}", new Exception());
                                    throw new XmlException($"Атрибут не найден в списке атрибутов. Файл: {FullFileName}");
                                }
                            }
                        }
                    }
                    catch (Exception exx)
                    {
                        // Every failure in the attribute block is rethrown as a plain Exception
                        // that carries only the message.
                        throw new Exception(exx.Message ?? "");
                    }
                }
                // The corrections run in a fixed order. ID file correction comes before the
                // sender/receiver and operator checks because those read the document type from
                // ИдФайл, which it may rewrite.
                if (_account.Upload.UploadCorrectStructDocument.TotalSumm)
                {
                    CorrectTotalSumm();
                }
                if (_account.Upload.UploadCorrectStructDocument.TdNumber)
                {
                    CorrectTdNumber();
                }
                if (_account.Upload.UploadCorrectStructDocument.IdFile)
                {
                    // The sender is looked up by the account's INN and KPP with an empty OGRN; the
                    // receiver comes from the document itself.
                    var senderIuedo = GetIuedo(_account.Inn, String.Empty, _account.Kpp);
                    var receiverIuedo = ReceiverIuedo();
                    CorrectIdFile(senderIuedo, receiverIuedo);
                }
                if (_account.Upload.UploadCorrectStructDocument.IuedoSenderReceiver)
                {
                    if (!KndFormatCode.IsUpdOrUcd(Knd))
                    {
                        // Outside UPD and UCD, sender and receiver IDs are corrected only for
                        // invoice and TORG files, as classified by GetDocumentType.
                        if (GetDocumentType() == "Sfact".ToUpper() ||
                            GetDocumentType() == "Torg".ToUpper())
                        {
                            var senderIuedo = GetIuedo(_account.Inn, String.Empty, _account.Kpp);
                            var receiverIuedo = ReceiverIuedo();
                            CorrectXml(senderIuedo, receiverIuedo);
                        }
                    }
                    else
                    {
                        var senderIuedo = GetIuedo(_account.Inn, String.Empty, _account.Kpp);
                        var receiverIuedo = ReceiverIuedo();
                        CorrectXmlUpd(senderIuedo, receiverIuedo);
                    }
                }
                if (_account.Upload.UploadCorrectStructDocument.OperatorEDO)
                {
                    if (!KndFormatCode.IsUpdOrUcd(Knd))
                    {
                        // An invoice gets the СвОЭДОтпр operator element; TORG and IAKTPRM files
                        // get СвОЭДОтпрСФ.
                        if (GetDocumentType() == "Sfact".ToUpper())
                        {
                            CorrectXmlOperatorEdo();
                        }
                        if (GetDocumentType() == "Torg".ToUpper() ||
                            GetDocumentType() == "Iaktprm".ToUpper())
                        {
                            CorrectXmlOperatorEdoTorg12();
                        }
                    }
                    else
                    {
                        CorrectXmlOperatorEdoUpd();
                    }
                }
                // Signer data is rewritten with the client's INN, not the account INN, and only
                // when a server certificate is available.
                if (_account.Upload.Struct.AutoInputDataOfSigner && Certificate != null)
                {
                    CorrectCertificateData(_clientWrapper.Inn);
                }
                // A failed company lookup stops the card here, before the corrected document is
                // written back over the source file.
                if (!_correctCard)
                    throw new Exception("Ошибка при формировании карточки документа");
                // The corrected XML replaces the original on disk, and the same document is then
                // serialized to memory for the card content.
                Xdoc.Save(FullFileName);
                Xdoc.Save(stream);
                content.Content = stream.ToArray();
                stream.Close();
            }
            else
            {
                // The unchanged file bytes are used here, so the content matches the file as it
                // was signed.
                content.Content = File.ReadAllBytes(FullFileName);

            }
            if (!_correctCard)
                throw new Exception("Ошибка при формировании карточки документа");
            // The XPath Файл is relative to the document node, so it matches only a root element
            // named Файл; its ИдФайл, possibly rewritten by CorrectIdFile, names the content.
            content.Filename = GetValueFromXml("Файл", "ИдФайл") + ".xml";
            content.MimeType = "text/xml";
            documentCard.Content = content;
            documentCard.Signature = GetSignature();
            DocumentCard = documentCard;
        }

        /// <summary>
        /// Drops СвТД children of every СведТов that have fewer than two attributes, or an
        /// empty КодПроисх or НомерТД. The children are copied to a list first because removing
        /// them while walking the live ChildNodes would skip items.
        /// </summary>
        internal void CorrectKodTd()
        {
            // A СвТД with two or more attributes whose КодПроисх or НомерТД attribute is absent,
            // rather than empty, is kept.
            foreach (XmlNode node in Xdoc.SelectNodes("//ТаблСчФакт/СведТов")?.Cast<XmlNode>() ?? Enumerable.Empty<XmlNode>())
            if (node != null)
            {
                foreach (XmlNode el in node.ChildNodes.Cast<XmlNode>().ToList())
                {
                    if (el.Name == "СвТД")
                    {
                        if (el.Attributes != null && el.Attributes.Count < 2)
                        {
                            node.RemoveChild(el);
                        }
                        else if (el.Attributes != null && (el.Attributes["КодПроисх"]?.Value == string.Empty ||
                                                      el.Attributes["НомерТД"]?.Value == string.Empty))
                        {
                            node.RemoveChild(el);
                        }
                    }
                }
            }
        }

        internal void CorrectSum()
        {
            // Compares the sum of every item's СтТовУчНал with the total in ВсегоОпл and rewrites
            // the total when they differ.
            XmlNodeList listNode = Xdoc.SelectNodes("//ТаблСчФакт/СведТов");
            if (listNode != null)
            {
                try
                {
                    // An item without СтТовУчНал makes the Value access throw, which is caught
                    // below and reported as an XmlException.
                    decimal? sum = listNode.Cast<XmlNode>().Sum(node => node.Attributes?["СтТовУчНал"].Value.ToDecimalForce());
                    decimal sumAttribute = GetValueFromXml("//ТаблСчФакт/ВсегоОпл", "СтТовУчНалВсего").ToDecimalForce();
                    if (sumAttribute != sum)
                    {
                        XmlNode node = Xdoc.SelectSingleNode("//ТаблСчФакт/ВсегоОпл");
                        if (node?.Attributes?["СтТовУчНалВсего"] != null)
                        {
                            // The new total uses invariant formatting, so the separator is a dot:
                            // items parsing to 100.50 and 20.00 give the text 120.50.
                            node.Attributes["СтТовУчНалВсего"].Value = sum.HasValue
                                ? sum.Value.ToString(CultureInfo.InvariantCulture)
                                : null;
                        }
                    }
                }
                catch (Exception e)
                {
                    throw new XmlException($"Ошибка корректировки суммы в ноде {listNode}. {e}");
                }
            }
        }

        /// <summary>
        /// Recomputes the total without VAT from the items' СтТовБезНДС, counting an item without
        /// that attribute as 0.
        /// </summary>
        internal void CorrectSumBezNds()
        {
            XmlNodeList listNode = Xdoc.SelectNodes("//ТаблСчФакт/СведТов");
            if (listNode != null)
            {
                decimal sumBezNds = listNode.Cast<XmlNode>().Sum(node => node.Attributes?["СтТовБезНДС"]?.Value.ToDecimalForce() ?? default);

                XmlNode parentNode = Xdoc.SelectSingleNode("//ТаблСчФакт/ВсегоОпл");

                decimal? docSumBezNds = parentNode?.Attributes?["СтТовБезНДСВсего"]?.Value.ToDecimalForce();

                // The total is only rewritten when ВсегоОпл already carries СтТовБезНДСВсего; a
                // missing attribute is never added.
                if (docSumBezNds.HasValue)
                {
                    if (docSumBezNds != sumBezNds)
                    {
                        parentNode.Attributes["СтТовБезНДСВсего"].Value = sumBezNds.ToString(CultureInfo.InvariantCulture);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the other sum corrections, this one requires the total VAT element and throws
        /// when it is absent.
        /// </summary>
        internal void CorrectSumNds()
        {
            decimal validateSum = CalculateSumNds();
            XmlNode item = Xdoc.SelectSingleNode("//ТаблСчФакт/ВсегоОпл/СумНалВсего/СумНал");
            if (item == null)
            {
                throw new XmlException("В структурe передаваемого документа отсутствует обязательный элемент СумНал");
            }
            // The element text is replaced only when it differs from the recomputed item VAT sum,
            // and it is written in invariant format.
            if (item.InnerText.ToDecimalForce() != validateSum)
            {
                var parentNode = Xdoc.SelectSingleNode("//ТаблСчФакт/ВсегоОпл/СумНалВсего/СумНал");
                if (parentNode != null)
                {
                    parentNode.InnerText = validateSum.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// The sender ID is always corrected, and the buyer ID only when the current value does not
        /// contain the literal 2BK.
        /// </summary>
        internal void CorrectXml(string senderIuedo, string receiverIuedo)
        {
            // CorrectNode throws when СвУчДокОбор is missing, so the buyer check below is only
            // reached when the element exists.
            CorrectNode("//СвУчДокОбор", "ИдОтпр", senderIuedo);
            XmlNode node = Xdoc.SelectSingleNode("//СвУчДокОбор");
            if (node?.Attributes != null)
            {
                if (!node.Attributes["ИдПок"].Value.Trim().Contains(@"2BK"))
                {
                    CorrectNode("//СвУчДокОбор", "ИдПок", receiverIuedo);
                }
            }
        }

        /// <summary>
        /// Writes the operator's name, INN and code into СвОЭДОтпр; each write throws if the
        /// element is missing.
        /// </summary>
        internal void CorrectXmlOperatorEdo()
        {
            CorrectNode("//СвОЭДОтпр", "НаимОрг", _oedoData.OrgName);
            CorrectNode("//СвОЭДОтпр", "ИННЮЛ", _oedoData.Inn);
            CorrectNode("//СвОЭДОтпр", "ИдЭДО", _oedoData.Code);
        }
        /// <summary>
        /// Same as CorrectXmlOperatorEdo, but targets СвОЭДОтпрСФ and writes the code into ИдЭДОСФ.
        /// </summary>
        internal void CorrectXmlOperatorEdoTorg12()
        {
            CorrectNode("//СвОЭДОтпрСФ", "НаимОрг", _oedoData.OrgName);
            CorrectNode("//СвОЭДОтпрСФ", "ИННЮЛ", _oedoData.Inn);
            CorrectNode("//СвОЭДОтпрСФ", "ИдЭДОСФ", _oedoData.Code);
        }

        internal void CorrectXmlOperatorEdoUpd()
        {
            CorrectNode("//СвОЭДОтпр", "НаимОрг", _oedoData.OrgName);
            CorrectNode("//СвОЭДОтпр", "ИННЮЛ", _oedoData.Inn);
            CorrectNode("//СвОЭДОтпр", "ИдЭДО", _oedoData.Code);
        }

        /// <summary>
        /// For UPD and UCD both IDs are overwritten unconditionally, with no exception for an
        /// existing buyer ID.
        /// </summary>
        internal void CorrectXmlUpd(string senderIuedo, string receiverIuedo)
        {
            CorrectNode("//СвУчДокОбор", "ИдОтпр", senderIuedo);
            CorrectNode("//СвУчДокОбор", "ИдПол", receiverIuedo);
        }

        /// <summary>
        /// Returns the document date converted from dd.MM.yyyy to yyyyMMdd for use in the file ID.
        /// </summary>
        internal string DocumentDate()
        {
            string date;
            switch (Knd)
            {
                case "1115101":
                    date = GetValueFromXml("//СвСчФакт", "ДатаСчФ");
                    break;
                case "1115108":
                    date = GetValueFromXml("//СвКСчФ", "ДатаКСчФ");
                    break;
                case "1175006":
                    date = GetValueFromXml("//СвАктИ", "ДатаАкт");
                    break;
                case "1175004":
                    date = GetValueFromXml("//ТН", "ДатаТН");
                    break;
                case "1115131":
                    date = GetValueFromXml("//СвСчФакт", "ДатаСчФ");
                    break;
                case "1115125":
                    date = GetValueFromXml("//СвСчФакт", "ДатаСчФ");
                    break;
                case "1115133":
                    date = GetValueFromXml("//СвКСчФ", "ДатаКСчФ");
                    break;
                case "1115127":
                    date = GetValueFromXml("//СвКСчФ", "ДатаКСчФ");
                    break;
                default:
                    throw new XmlException("DocumentDate(). Неизвестный тип документа");
            }

            var outDate = String.Empty;
            // A missing or malformed date is not an error here: the method returns an empty
            // string, which leaves an empty date segment in the new file ID.
            if (DateTime.TryParseExact(date, "dd.MM.yyyy", new CultureInfo("ru-RU"), DateTimeStyles.None, out var result))
            {
                outDate = result.ToString("yyyyMMdd");
            }
            return outDate;
        }

        /// <summary>
        /// Gives the file ID prefix for each supported КНД; CorrectIdFile puts it first in the
        /// rebuilt ИдФайл.
        /// </summary>
        internal string FileIdPrefix()
        {
            switch (Knd)
            {
                case "1115101":
                    return "ON_SFAKT";
                case "1175006":
                    return "DP_IAKTPRM";
                case "1175004":
                    return "DP_OTORG12";
                case "1115108":
                    return "ON_KORSFAKT";
                case "1115131":
                    return "ON_NSCHFDOPPR";
                case "1115125":
                    return "ON_SCHFDOPPR";
                case "1115133":
                    return "ON_NKORSCHFDOPPR";
                case "1115127":
                    return "ON_KORSCHFDOPPR";
                default:
                    throw new XmlException("FileIdPrefix(). Неизвестный тип документа");
            }
        }

        internal string GetDocumentType()
        {
            // Classifies the file by substrings of ИдФайл, checked in order. SFAKT is tested
            // first, so an ON_KORSFAKT id is reported as SFACT, while an id containing none of the
            // three substrings yields an empty string.
            XmlNode node = Xdoc.SelectSingleNode("//Файл");
            if (node?.Attributes != null)
            {
                string idFile = node.Attributes["ИдФайл"].Value;
                if(idFile.Contains("SFAKT")) { return "SFACT"; }
                if (idFile.Contains("TORG")) { return "TORG"; }
                if (idFile.Contains("IAKTPRM")) { return "IAKTPRM"; }
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads the receiver's INN from the legal-entity element and falls back to the
        /// individual's element when that is empty.
        /// </summary>
        internal string ReceiverInn()
        {
            string inn;
            if (!KndFormatCode.IsUpdOrUcd(Knd))
            {
                // Outside UPD and UCD only three formats are handled; 1175006 would throw here,
                // but ReceiverIuedo never calls this for that format.
                switch (Knd)
                {
                    case "1115101":
                        inn = GetValueFromXml("//СвПокуп/ИдСв/СвЮЛ", "ИННЮЛ");
                        if (string.IsNullOrEmpty(inn))
                        {
                            inn = GetValueFromXml("//СвПокуп/ИдСв/СвФЛ", "ИННФЛ");
                        }
                        break;
                    case "1175004":
                        inn = GetValueFromXml("//Плательщик/ИдСв/СвЮЛ", "ИННЮЛ");
                        if (string.IsNullOrEmpty(inn))
                        {
                            inn = GetValueFromXml("//Плательщик/ИдСв/СвФЛ", "ИННФЛ");
                        }
                        break;
                    case "1115108":
                        inn = GetValueFromXml("//СвПокуп/ИдСв/СвЮЛ", "ИННЮЛ");
                        if (string.IsNullOrEmpty(inn))
                        {
                            inn = GetValueFromXml("//СвПокуп/ИдСв/СвФЛ", "ИННФЛ");
                        }
                        break;
                    default:
                        throw new XmlException("ReceiverInn(). Неизвестный тип документа");
                }
            }
            else
            {
                inn = GetValueFromXml("//СвПокуп/ИдСв/СвЮЛУч", "ИННЮЛ");
                if (string.IsNullOrEmpty(inn))
                {
                    inn = GetValueFromXml("//СвПокуп/ИдСв/СвИП", "ИННФЛ");
                }
            }
            return inn;
        }

        /// <summary>
        /// The branch test is IsUpd rather than IsUpdOrUcd, and the switch itself lists 1115127 and
        /// 1115133, which read КПП from СвЮЛУч.
        /// </summary>
        internal string ReceiverKpp()
        {
            string kpp;
            if (!KndFormatCode.IsUpd(Knd))
            {
                switch (Knd)
                {
                    case "1115101":
                        kpp = GetValueFromXml("//СвПокуп/ИдСв/СвЮЛ", "КПП");
                        break;
                    case "1115108":
                        kpp = GetValueFromXml("//СвПокуп/ИдСв/СвЮЛ", "КПП");
                        break;
                    case "1175004":
                        kpp = GetValueFromXml("//Плательщик/ИдСв/СвЮЛ", "КПП");
                        break;
                    case "1115127":
                        kpp = GetValueFromXml("//СвПокуп/ИдСв/СвЮЛУч", "КПП");
                        break;
                    case "1115133":
                        kpp = GetValueFromXml("//СвПокуп/ИдСв/СвЮЛУч", "КПП");
                        break;
                    case "1175006":
                        kpp = GetValueFromXml("//Исполнитель/ИдСв/СвЮЛ", "КПП");
                        break;
                    default:
                        throw new XmlException("ReceiverKpp(). Неизвестный тип документа");
                }
            }
            else
            {
                // The UPD branch falls back to СвФЛУч when the legal-entity element has no КПП.
                kpp = GetValueFromXml("//СвПокуп/ИдСв/СвЮЛУч", "КПП");
                if (string.IsNullOrEmpty(kpp))
                {
                    kpp = GetValueFromXml("//СвПокуп/ИдСв/СвФЛУч", "КПП");
                }
            }
            return kpp;
        }

        /// <summary>
        /// Sums the VAT amount of every item, skipping items whose text is the literal "без НДС",
        /// and returns 0 when the item query yields nothing.
        /// </summary>
        private decimal CalculateSumNds()
        {
            var nodes = Xdoc.SelectNodes("//ТаблСчФакт/СведТов")?.Cast<XmlNode>();

            // Извлекаем текстовые значения узлов с XPath ".//СумНал/СумНал"
            var ndsStrings = nodes?
                .Select(node => node.SelectSingleNode(".//СумНал/СумНал")?.InnerText)
                .Select(ndsStr => ndsStr);

            // Отфильтровываем "без НДС", затем парсим в decimal
            var sum = ndsStrings?
                .Where(s => s != "без НДС")
                .Sum(s => s.ToDecimalForce());

            return sum ?? 0;
        }

        private void CorrectIdFile(string senderIuedo, string receiverIuedo)
        {
            // Both IDs must be resolved; a null from either company lookup aborts with an
            // XmlException.
            if (senderIuedo != null && receiverIuedo != null)
            {
                // The new ID is prefix, receiver, sender and date joined with underscores plus a
                // trailing underscore, for example ON_SFAKT_R_S_D_ for receiver R, sender S and
                // date D.
                var newIdFile = FileIdPrefix() + "_" + receiverIuedo + "_" + senderIuedo + "_" + DocumentDate() + "_";
                // If the current ID already contains that base, it is kept together with its
                // existing suffix, so running the correction again does not generate a new GUID.
                if (!GetValueFromXml("//Файл", "ИдФайл").Contains(newIdFile))
                {
                    // The appended GUID is upper-cased in its default hyphenated form.
                    CorrectNode("//Файл", "ИдФайл", newIdFile + Guid.NewGuid().ToString().ToUpper());
                }
            }
            else
            {
                throw new XmlException("Ошибка корректировки Id файла");
            }
        }

        /// <summary>
        /// Writes needValue into the attribute only when it differs from the current value, and
        /// logs every change it makes.
        /// </summary>
        private void CorrectNode(string node, string attribute, string needValue)
        {
            // An absent attribute on an existing element makes GetValueFromXml throw; a null
            // result here means the element itself was not found.
            string curValue = GetValueFromXml(node, attribute);
            if (curValue != needValue)
            {
                XmlNode xmlNode = Xdoc.SelectSingleNode(node);
                if (xmlNode?.Attributes?[attribute] != null)
                {
                    xmlNode.Attributes[attribute].Value = needValue;
                }
                Logger.Write($"Для документа исправлено значение {node}@{attribute} на {needValue}");
            }
            // When the element is missing, nothing is written, but the change is still logged
            // before this check throws.
            if (curValue == null)
            {
                throw new XmlException($"В структура передаваемого документа отсутствует обязательный атрибут {attribute}");
            }
        }

        private void CorrectTdNumber()
        {
            // Item code checks apply only to the 1115125 and 1115131 formats; every other format
            // is left unchanged.
            if (Knd == "1115125" || Knd == "1115131")
            {
                CorrectKodTd();
            }
        }

        private void CorrectTotalSumm()
        {
            if (Knd == "1115125" || Knd == "1115131")
            {
                // The three totals are corrected in turn: the total with tax, the total without
                // VAT, and the VAT sum.
                CorrectSum();
                CorrectSumBezNds();
                CorrectSumNds();
            }
        }

        /// <summary>
        /// Looks up the company by INN and KPP, and retries without KPP when the first lookup
        /// returns no code.
        /// </summary>
        private string GetIuedo(string inn, string ogrn, string kpp)
        {
            Company company = _clientWrapper.GetCompany(inn, ogrn, kpp);
            if (company?.Code == null)
            {
                company = _clientWrapper.GetCompany(inn, ogrn, null);
            }

            // An error result carrying ER- in its message aborts at once; any other error only
            // clears _correctCard, and its Code is still returned to the caller.
            if (company.GetType() == typeof(FindCompanyError))
            {
                var error = (FindCompanyError)(object)company;
                if (error.ErrorMessage.Contains("ER-"))
                    throw new Exception(error.ErrorMessage);
                _correctCard = false;
            }
            return company.Code;
        }

        /// <summary>
        /// Returns null when the path matches nothing, and throws an XmlException when the element
        /// exists but lacks the attribute.
        /// </summary>
        private string GetValueFromXml(string path, string attribute)
        {
            try
            {
                XmlNode node = Xdoc.SelectSingleNode(path);
                if (node?.Attributes != null)
                {
                    return node.Attributes[attribute].Value;
                }
            }
            catch (Exception)
            {
                throw new XmlException("Ошибка получения значение xml аттрибута " + attribute + " элемента " + path + ".");
            }
            return null;
        }

        /// <summary>
        /// For every listed format except 1175006, the receiver ID is resolved through a company
        /// lookup by INN and KPP. For 1175006 it is taken as is from ИдПок in the document.
        /// </summary>
        private string ReceiverIuedo()
        {
            if (Knd != "1175006" && KndFormatCode.GetAllFormatCode().Contains(Knd))
            {
                string receiverIuedo = GetIuedo(ReceiverInn(), String.Empty, ReceiverKpp());
                return receiverIuedo;
            }
            if (Knd == "1175006")
            {
                string receiverIuedo = GetValueFromXml("//СвУчДокОбор", "ИдПок");
                return receiverIuedo;
            }
            throw new XmlException("ReceiverIuedo(). Неизвестный тип документа");
        }

    }
}
