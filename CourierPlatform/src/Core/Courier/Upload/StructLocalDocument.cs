/*
 * Reads one structured XML file in code page 1251, checks it, optionally rewrites parts of it, and
 * builds the card that is sent through the client wrapper. The constructor loads the XML and picks
 * the upload settings. CheckAndPrepare then checks the signature file, the load flag and an
 * optional external filter before calling CreateCard. CreateCard reads the date and number, maps
 * the КНД value and the Функция attribute to a type code, and runs the correction steps enabled in
 * settings when no detached signature is used. It then saves the changed XML back to disk and
 * takes its bytes as the content. Most lookups branch on Knd, and for "1115131" also on Format
 * "5.02", and throw XmlException for any unlisted КНД; GetEdiCode shares the _correctCard flag
 * with CreateCard, which abandons the card after a failed company lookup.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Connector.Common;
using Connector.Common.Core;
using Connector.Common.Settings.UploadSettings;
using CourierPlatform.Core.Interfaces;
using CourierPlatform.Core.Utils;
using CourierPlatform.Settings;
using Syletro.Eds.Api;
using Syletro.Eds.Core;

namespace CourierPlatform.Core.Courier.Upload
{
    /// <summary>
    /// Класс структурированного локального документа, готового к отправке
    /// </summary>
    public class StructLocalDocument : LocalDocumentBase
    {
        /// <summary>
        /// Формат даты в строку
        /// </summary>
        public const string FormatDateToString = @"yyyyMMdd";

        /// <summary>
        /// Формат даты из строки
        /// </summary>
        private const string FormatStringToDate = "dd.MM.yyyy";

        /// <summary>
        /// Xml-документ
        /// </summary>
        public readonly XmlDocument Xdoc;

        /// <summary>
        /// Настройки загрузки
        /// </summary>
        private BaseUploadStruct _baseUploadStruct;

        /// <summary>
        /// Загружать документы с будущей датой
        /// </summary>
        private readonly bool _uploadFutureDoc;

        /// <summary>
        /// Вложенные сигнатуры
        /// </summary>
        private readonly bool _withSignature;

        /// <summary>
        /// Инн-аккаунта
        /// </summary>
        private readonly string _accountInn;

        /// <summary>
        /// Кпп-аккаунта
        /// </summary>
        private readonly string _accountKpp;

        /// <summary>
        /// Клиент
        /// </summary>
        private readonly IClientWrapper _clientWrapper;

        /// <summary>
        /// Провайдер атрибутов
        /// </summary>
        private readonly IDocumentAttributeDataProvider _documentAttributeDataProvider;

        /// <summary>
        /// Данные оператора ЭДО
        /// </summary>
        private readonly OedoBase _oedoData;

        /// <summary>
        /// Фиксация того, что была возможность корректного формирования карточки
        /// </summary>
        private bool _correctCard = true;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="fullFileName">Имя файла</param>
        /// <param name="apiUrl">Base url api Сферы Курьер.</param>
        /// <param name="clientWrapper">Обертка для работы с сервисом "Сфера Курьер"</param>
        /// <param name="documentAttributeDataProvider">Провайдер атрибутов</param>
        /// <param name="isPartOfPackage">Метод вызван при создании пакета (папки с документами)?</param>
        public StructLocalDocument(
            string fullFileName,
            string apiUrl,
            IClientWrapper clientWrapper,
            IDocumentAttributeDataProvider documentAttributeDataProvider,
            bool isPartOfPackage = false)
            : base(clientWrapper, fullFileName)
        {
            // Operator data chosen by the API url; CorrectXmlOperatorEdo and
            // CorrectXmlOperatorEdoSF copy its OrgName, Inn and Code into the XML.
            _oedoData = OedoBase.GetOedo(apiUrl);
            _clientWrapper = clientWrapper;
            _documentAttributeDataProvider = documentAttributeDataProvider;
            // Package members use the DocumentPackages settings and single files use
            // DocumentsStruct. Either one supplies the Correction flags, ExtAttributeEnable and
            // AutoInputDataOfSigner that CreateCard reads.
            _baseUploadStruct = isPartOfPackage
                ? _clientWrapper.AccountConfigurations.Upload.DocumentPackages
                : _clientWrapper.AccountConfigurations.Upload.DocumentsStruct;
            // A package member never uses a detached signature, whatever DocumentsStruct says.
            // When this flag is true, CreateCard sends the file bytes as they are on disk and
            // skips every correction step.
            _withSignature = !isPartOfPackage &&
                             _clientWrapper.AccountConfigurations.Upload.DocumentsStruct.WithSignature;
            _uploadFutureDoc = _clientWrapper.AccountConfigurations.Upload.UploadFutureDoc;
            _accountInn = _clientWrapper.AccountConfigurations.Inn;
            _accountKpp = _clientWrapper.AccountConfigurations.Kpp;

            // Load failures do not escape the constructor. They leave IsXmlLoaded false and Xdoc
            // null, so CheckAndPrepare rejects the document later instead of the caller seeing an
            // exception here.
            try
            {
                using (var sr = new StreamReader(FullFileName, System.Text.Encoding.GetEncoding(1251)))
                {
                    // PreserveWhitespace keeps the file's whitespace nodes, so the later Xdoc.Save
                    // calls write the original layout back with only the corrected values changed.
                    Xdoc = new XmlDocument { PreserveWhitespace = true };
                    Xdoc.LoadXml(sr.ReadToEnd());
                }
                IsXmlLoaded = true;
            }
            catch (FileNotFoundException e)
            {
                // A missing file is only logged. CheckAndPrepareError is left unset here, so the
                // error the caller finally sees comes from the "не прочитан" branch of
                // CheckAndPrepare.
                IsXmlLoaded = false;
                Logger.Error($"Не удалось найти файл [{FullFileName}].", e);
            }
            catch (Exception e)
            {
                IsXmlLoaded = false;
                // Any other read or parse failure stores its own message at once. CheckAndPrepare
                // overwrites it with the "не прочитан" text unless the signature check fails
                // first.
                CheckAndPrepareError = $"Ошибка чтения документа [{FullFileName}]." + e.Message;
                Logger.Error($"Ошибка чтения документа [{FullFileName}].", e);
            }
        }

        /// <summary>
        /// Проверка документа и подготовка его к отправке
        /// </summary>
        /// <param name="_externalFilter">Внешний фильтр документов</param>
        /// <param name="needSkipDocument">Признак того, что отправку документа нужно отложить</param>
        /// <returns>Признак успешной подготовки</returns>
        public bool CheckAndPrepare(IUploadDocumentsExternalFilter _externalFilter, out bool needSkipDocument)
        {
            needSkipDocument = false;
            try
            {
                // The signature file is checked before the load flag. A document that needs a
                // signature but has no .sgn file is rejected with that reason even if its XML
                // loaded.
                if (_withSignature)
                {
                    // The signature sits next to the document with the same base name, for example
                    // "in\doc.xml" gives "in\doc.sgn".
                    SignatureFullFileName = Path.Combine(
                        Path.GetDirectoryName(FullFileName),
                        Path.GetFileNameWithoutExtension(FullFileName) + ".sgn");
                    if (!File.Exists(SignatureFullFileName))
                    {
                        CheckAndPrepareError = $"Для документа [{FullFileName}] не найдена подпись (файл [{SignatureFullFileName}])." +
                                               " Документ не отправлен.";
                        Logger.Error(CheckAndPrepareError);
                        return false;
                    }
                }

                if (!IsXmlLoaded)
                {
                    CheckAndPrepareError = $"Документ [{FullFileName}] не прочитан для отправки.";
                    Logger.Error(CheckAndPrepareError);
                    return false;
                }

                // The external filter is optional; with null every loaded document passes this
                // step.
                if (_externalFilter != null && !_externalFilter.CheckDocument(this))
                {
                    CheckAndPrepareError = $"Документ [{FullFileName}] не соответствует фильтру {_externalFilter.ExternalFilterFileName}." +
                                           " Документ не отправлен.";
                    Logger.Error(CheckAndPrepareError);
                    return false;
                }

                // CreateCard throws for an unsupported КНД, a missing date or number, an attribute
                // problem or a failed company lookup. The catch below turns all of these into a
                // false result.
                DocumentCard = CreateCard();

                // Once a signature is required, a card that comes back without one is rejected
                // even though CreateCard itself succeeded.
                if (_withSignature && DocumentCard.Signature == null)
                {
                    CheckAndPrepareError = $"Не удалось добавить подпись [{SignatureFullFileName}] для документа [{FullFileName}].";
                    Logger.Error(CheckAndPrepareError);
                    return false;
                }

                // A future-dated document still counts as prepared and true is returned. Only
                // needSkipDocument tells the caller to postpone it, and UploadFutureDoc turns this
                // postponement off.
                if (DocumentCard != null && !_uploadFutureDoc && DocumentCard.Date > DateTime.Now)
                {
                    Logger.Write($"Дата документа [{FullFileName}] находится в будущем. Документ будет отправлен позже.");
                    needSkipDocument = true;
                }

                return true;
            }
            catch (Exception e)
            {
                CheckAndPrepareError = "Ошибка при подготовке к отправке в СФЕРА Курьер и проверке структурированного документа " +
                                       $"[{FullFileName}].";
                Logger.Error(CheckAndPrepareError, e);
                // For an XmlException the stored error is replaced by the exception's own message,
                // while the log keeps the generic text together with the full exception.
                // Exceptions rethrown by AddExtAttributes are plain Exception, so the generic text
                // stays for them.
                if (e is XmlException xmlException)
                {
                    CheckAndPrepareError = xmlException.Message;
                }

                return false;
            }
        }

        /// <summary>
        /// Признак того, что структурированный документ успешно загружен
        /// </summary>
        public bool IsXmlLoaded { get; set; }

        /// <inheritdoc/>
        public override DocumentCard DocumentCard { get; set; }

        /// <inheritdoc/>
        public override string Iuedo
        {
            get
            {
                // Starts empty, so a document whose СвУчДокОбор node is missing yields an empty
                // receiver id rather than null.
                var iuedo = string.Empty;
                bool fromFileId;

                // Chooses where the receiver id lives. For "1110332", and for "1115131" in format
                // "5.02", it is cut out of ИдФайл; the other supported КНД read ИдПол of
                // СвУчДокОбор. The same split is repeated in
                // ChangeSignerChildNodesByCertificateData.
                switch (Knd)
                {
                    case "1115131":
                        fromFileId = Format == "5.02";
                        break;
                    case "1110332":
                        fromFileId = true;
                        break;
                    case "1115125":
                    case "1115127":
                    case "1115133":
                    case "1175014":
                        fromFileId = false;
                        break;
                    default:
                        throw new XmlException($"Iuedo. Недоступный для отправки тип документа (КНД = {Knd}).");
                }

                if (fromFileId)
                {
                    var idFile = GetValueFromXml(@"//Файл", "ИдФайл", false);
                    var prefixLength = GetFileIdPrefixByKnd().Length;
                    // Skips the КНД prefix and the underscore after it, then keeps the text up to
                    // the next underscore. Example: prefix "ON_AKTSVEROTP" has 13 characters, so
                    // ИдФайл "ON_AKTSVEROTP_R1_S2_X" is cut from index 14 to "R1_S2_X" and split
                    // to give "R1". This matches the receiver-first order written by
                    // CorrectXmlFileId.
                    var iuedoFinishIndex = prefixLength + 1;
                    // An ИдФайл no longer than the prefix plus its underscore gives an empty id.
                    iuedo = idFile.Length > iuedoFinishIndex ? idFile.Substring(iuedoFinishIndex, idFile.Length - iuedoFinishIndex).Split('_').FirstOrDefault() : string.Empty;
                }
                else
                {
                    var node = Xdoc.SelectSingleNode(@"//СвУчДокОбор");
                    if (node?.Attributes != null)
                        iuedo = node.Attributes["ИдПол"].Value;
                }

                return iuedo;
            }
        }

        /// <summary>
        /// Knd and Format are read again from the XML on every access. With ignoreException set
        /// they return null when missing, and a null Knd then falls into the default branches that
        /// throw.
        /// </summary>
        internal string Knd => GetValueFromXml(@"//Документ", "КНД", true);

        internal string Format => GetValueFromXml(@"//Файл", "ВерсФорм", true);

        /// <summary>
        /// Дополнительные атрибуты
        /// </summary>
        public void AddExtAttributes(DocumentCard card)
        {
            try
            {
                // The attribute list is fetched by file name; its keys are matched against
                // template ids and used as keys of the classifier dictionary built below.
                var attributes = _documentAttributeDataProvider.Get(FullFileName);
                card.Attributes = new List<KeyValueObject>();
                // Templates depend on card.TypeCode and the receiver id, so CreateCard must set
                // TypeCode before this method runs. A null template list skips both the required
                // check and the per-attribute validation, but the classifier values are still
                // loaded.
                var templates = _clientWrapper.ComClient.ClassifierTemplate(card.TypeCode, Iuedo);
                if (templates != null)
                {
                    // Finds the required templates that have no matching attribute key; only the
                    // first one found is named in the error.
                    var attributesWereNotFound = templates
                        .Where(val => val.IsRequired)
                        .ToList()
                        .Where(item => !attributes.Exists(x => x.Key == item.Id))
                        .ToArray();
                    if (attributesWereNotFound.Any())
                    {
                        var message = $"Файл атрибутов не содержит обязательный атрибут [{attributesWereNotFound[0].Name}]:" +
                                       $" идентификатор [{attributesWereNotFound[0].Id}]. Файл: [{FullFileName}].";
                        Logger.Error(message);
                        throw new XmlException(message);
                    }
                }

                // Loads every classifier's values from the service. Classifiers with an empty
                // value list are left out of the dictionary.
                var classifiers = _clientWrapper.ComClient.Classifiers();
                var classifierValues = new Dictionary<long, List<ClassifierValue>>();
                foreach (var classifier in classifiers)
                {
                    var classifierValueArray = _clientWrapper.ComClient.ClassifierValues(classifier.Id);
                    if (classifierValueArray.Length == 0)
                        continue;

                    classifierValues.Add(classifier.Id, classifierValueArray.ToList());
                }

                if (templates != null)
                {
                    foreach (var attribute in attributes)
                    {
                        var template = templates.FirstOrDefault(x => x.Id == attribute.Key);
                        if (template != null && template.IsSelectOnly)
                        {
                            // A select-only attribute must equal one of the values of the
                            // classifier whose id is the attribute key.
                            if (classifierValues[attribute.Key].Exists(x => x.Value == attribute.Value))
                            {
                                // A value that matches a classifier entry is still rejected when
                                // it is empty.
                                if (!string.IsNullOrEmpty(attribute.Value))
                                {
                                    card.Attributes.Add(new KeyValueObject(attribute.Key, attribute.Value));
                                }
                                else
                                {
                                    var message = $"Для атрибута [{template.Name}] указано пустое значение: идентификатор [{attribute.Key}]." +
                                                   $" Файл: [{FullFileName}].";
                                    Logger.Error(message);
                                    throw new XmlException(message);
                                }
                            }
                            else
                            {
                                var message = $"Для атрибута [{template.Name}] указано некорректное значение (не из справочника): идентификатор [{attribute.Key}]," +
                                               $" значение атрибута [{attribute.Value}]. Файл: [{FullFileName}].";
                                Logger.Error(message);
                                throw new XmlException(message);
                            }
                        }
                        else if (template != null && template.IsSelectOnly == false)
                        {
                            // A free-text attribute with an empty value is dropped without an
                            // error.
                            if (!string.IsNullOrEmpty(attribute.Value))
                            {
                                card.Attributes.Add(new KeyValueObject(attribute.Key, attribute.Value));
                            }
                        }
                        else if (template == null)
                        {
                            // An attribute key that no template knows stops the whole card.
                            var message = $"Атрибут с идентификатором [{attribute.Key}] не найден в списке атрибутов. Файл: [{FullFileName}].";
                            Logger.Error(message);
                            throw new XmlException(message);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Every failure leaves here as a plain Exception carrying only the message.
                // CheckAndPrepare therefore logs its generic text and keeps that text as the
                // error, because this is no longer an XmlException.
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Fills the Подписант node under Документ from the client certificate, creating that node
        /// when it is absent. The inn argument decides between a legal-entity and an individual
        /// signer block.
        /// </summary>
        public void ChangeSignerChildNodesByCertificateData(string inn)
        {
            var signerNode = Xdoc.SelectSingleNode(@"//Документ/Подписант");
            if (signerNode == null)
            {
                var documentNode = Xdoc.SelectSingleNode(@"//Документ");
                XmlElement signerElement = Xdoc.CreateElement("Подписант");
                // Without a Документ node the method returns and the element created above is
                // never attached.
                if (documentNode == null)
                    return;

                documentNode.AppendChild(signerElement);
                signerNode = Xdoc.SelectSingleNode(@"//Документ/Подписант");
            }

            if (signerNode == null)
                return;

            bool replaceNameOnly;
            // Uses the same КНД and format split as Iuedo. The types whose receiver id comes from
            // ИдФайл get only their ФИО replaced; the others get the whole signer block rebuilt.
            switch (Knd)
            {
                case "1115131":
                    replaceNameOnly = Format == "5.02";
                    break;
                case "1110332":
                    replaceNameOnly = true;
                    break;
                case "1115125":
                case "1115127":
                case "1115133":
                case "1175014":
                    replaceNameOnly = false;
                    break;
                default:
                    throw new XmlException($"ChangeSignerChildNodesByCertificateData. Недоступный для отправки тип документа (КНД = {Knd}).");
            }

            if (replaceNameOnly)
            {
                // In name-only mode just the ФИО children are removed. Every other child of
                // Подписант stays, and the new ФИО is placed first.
                foreach (XmlNode childNode in signerNode.ChildNodes)
                {
                    if (childNode.Name == "ФИО")
                    {
                        signerNode.RemoveChild(childNode);
                    }
                }
                XmlElement nameElement = Xdoc.CreateElement("ФИО");
                var nameAttr = Xdoc.CreateAttribute("Фамилия");
                nameAttr.InnerText = _clientWrapper.CertificateInfo.FamilyName;
                nameElement.Attributes.Append(nameAttr);

                nameAttr = Xdoc.CreateAttribute("Имя");
                nameAttr.InnerText = _clientWrapper.CertificateInfo.FirstName;
                nameElement.Attributes.Append(nameAttr);

                // The Отчество attribute is written only when the certificate has a second name.
                // Фамилия and Имя are written in every case.
                if (!string.IsNullOrEmpty(_clientWrapper.CertificateInfo.SecondName))
                {
                    nameAttr = Xdoc.CreateAttribute("Отчество");
                    nameAttr.InnerText = _clientWrapper.CertificateInfo.SecondName;
                    nameElement.Attributes.Append(nameAttr);
                }
                signerNode.PrependChild(nameElement);
                return;
            }

            // In full mode every existing child is removed before the new person element is built.
            while (signerNode.HasChildNodes)
                signerNode.RemoveChild(signerNode.FirstChild);

            XmlElement signerPersionElement;
            //В случае подписанта ИП или ФЛ, формируем узлы ИП или ФЛ.
            if (KndFormatCode.IsUpdOrUcd(Knd) && inn.Length != 10)
            {
                // Any INN whose length is not 10, including an empty one, counts as an individual
                // for КНД accepted by IsUpdOrUcd. "1115125" then gets ФЛ and the others get ИП; a
                // 12-digit INN with "1115131" gives ИП with ИННФЛ. An empty INN gives the element
                // without ИННФЛ.
                signerPersionElement = Xdoc.CreateElement(Knd == "1115125" ? "ФЛ" : "ИП");
                if (!string.IsNullOrEmpty(inn))
                {
                    var signerAttribute = Xdoc.CreateAttribute("ИННФЛ");
                    signerAttribute.InnerText = inn;
                    signerPersionElement.Attributes.Append(signerAttribute);
                }
            }
            else
            {
                // The legal-entity block always carries ИННЮЛ and Должн, the latter taken from the
                // certificate title.
                signerPersionElement = Xdoc.CreateElement("ЮЛ");
                var signerAttribute = Xdoc.CreateAttribute("ИННЮЛ");
                signerAttribute.InnerText = inn;
                signerPersionElement.Attributes.Append(signerAttribute);

                signerAttribute = Xdoc.CreateAttribute("Должн");
                signerAttribute.InnerText = _clientWrapper.CertificateInfo.Title;
                signerPersionElement.Attributes.Append(signerAttribute);
            }

            XmlElement nameElement1 = Xdoc.CreateElement("ФИО");
            var nameAttr1 = Xdoc.CreateAttribute("Фамилия");
            nameAttr1.InnerText = _clientWrapper.CertificateInfo.FamilyName;
            nameElement1.Attributes.Append(nameAttr1);

            nameAttr1 = Xdoc.CreateAttribute("Имя");
            nameAttr1.InnerText = _clientWrapper.CertificateInfo.FirstName;
            nameElement1.Attributes.Append(nameAttr1);

            if (!string.IsNullOrEmpty(_clientWrapper.CertificateInfo.SecondName))
            {
                nameAttr1 = Xdoc.CreateAttribute("Отчество");
                nameAttr1.InnerText = _clientWrapper.CertificateInfo.SecondName;
                nameElement1.Attributes.Append(nameAttr1);
            }

            // ФИО is nested inside the person element, which becomes the only child of Подписант.
            signerPersionElement.AppendChild(nameElement1);

            signerNode.AppendChild(signerPersionElement);
        }

        /// <summary>
        /// Создать карточку документа для отправки в Сферу Курьер.
        /// </summary>
        /// <returns>Карточка документа.</returns>
        public DocumentCard CreateCard()
        {
            // Both guards run before any field is read, so a missing Документ tag or an unlisted
            // КНД fails with a specific message.
            if (Xdoc.SelectSingleNode(@"//Документ") == null)
            {
                throw new XmlException("Тег <Документ> не обнаружен.");
            }

            if (!KndFormatCode.GetAllKndToUploadStruct().Contains(Knd))
            {
                throw new XmlException("Атрибут <КНД> тега <Документ> не обнаружен," +
                                       " либо не равен ни одному из списка: " +
                                       $"{string.Join(",", KndFormatCode.GetAllKndToUploadStruct())}.");
            }

            var card = new DocumentCard();
            var fileContent = new FileContent();
            // Value is taken directly because GetDocumentDateFromXml without its ignore flag
            // throws instead of returning null.
            card.Date = GetDocumentDateFromXml().Value;
            card.Number = GetDocumentNumberFromXml();

            // определение типа документа (<TypeCode>) по <КНД>:
            switch (Knd)
            {
                case "1115125":
                case "1115131":
                    // Функция is compared upper-cased. A value that matches no case leaves
                    // TypeCode null without an error, which AddExtAttributes then passes to
                    // ClassifierTemplate.
                    switch (GetValueFromXml("//Документ", "Функция").ToUpper())
                    {
                        case "СЧФДОП":
                            card.TypeCode = "UPD_SF_DOP";
                            break;
                        case "СЧФ":
                            card.TypeCode = "UPD_SF";
                            break;
                        case "ДОП":
                            card.TypeCode = "UPD_DOP";
                            break;
                    }
                    break;
                case "1115127":
                case "1115133":
                    switch (GetValueFromXml("//Документ", "Функция").ToUpper())
                    {
                        case "ДИС":
                            card.TypeCode = "UCD_DIC";
                            break;
                        case "КСЧФ":
                            card.TypeCode = "UCD_CSF";
                            break;
                        case "КСЧФДИС":
                            card.TypeCode = "UCD_CSF_DIC";
                            break;
                    }
                    break;
                case "1175014":
                    card.TypeCode = "PRIRASXPRIN";
                    break;
                case "1110332":
                    card.TypeCode = "AKTSVER";
                    break;
                default:
                    throw new XmlException($"CreateCard. Недоступный для отправки тип документа (КНД = {Knd}).");
            }

            // With a detached signature, none of the correction steps runs and the file is sent
            // byte for byte as it is on disk.
            if (!_withSignature)
            {
                // The order matters. TypeCode is already set for AddExtAttributes, and the
                // EDI-code lookups inside the sender/receiver and file id steps can clear
                // _correctCard before the check below.
                if (_baseUploadStruct.Correction.OperatorEdoInfo)
                    CorrectOperatorEdoIfApplicable();

                if (_baseUploadStruct.Correction.SenderAndReceiverEdiCodes)
                    CorrectSenderReceiverIfApplicable();

                if (_baseUploadStruct.Correction.FileId)
                    CorrectFileIdIfApplicable();

                if (_baseUploadStruct.Correction.TotalSums)
                    CorrectTotalSumsIfApplicable();

                if (_baseUploadStruct.Correction.CustomsDeclarationNumber)
                    CorrectCustomsDeclarationNumberIfApplicable();

                // добавление атрибутов
                if (_baseUploadStruct.ExtAttributeEnable)
                    AddExtAttributes(card);

                if (_baseUploadStruct.AutoInputDataOfSigner)
                    ChangeSignerChildNodesByCertificateData(_clientWrapper.AccountConfigurations.Inn);

                // This check sits before Save, so a card with a failed company lookup leaves the
                // source file on disk unchanged.
                if (!_correctCard)
                {
                    throw new Exception("Ошибка при формировании карточки документа");
                }

                // The corrected XML overwrites the source file first and is then serialized into
                // memory to become the uploaded content.
                Xdoc.Save(FullFileName);
                using (var ms = new MemoryStream())
                {
                    Xdoc.Save(ms);
                    fileContent.Content = ms.ToArray();
                    ms.Close();
                }
            }
            else
            {
                // Signed documents are sent as raw file bytes, so any in-memory change would not
                // reach the upload.
                fileContent.Content = File.ReadAllBytes(FullFileName);
            }

            // _correctCard turns false when a company lookup failed without an "ER-" error; a
            // corrected file is checked before it is saved.
            if (!_correctCard)
            {
                throw new Exception("Ошибка при формировании карточки документа");
            }

            // The path has no leading "//", so it matches only a root element named Файл. The
            // upload name is its ИдФайл plus ".xml".
            fileContent.Filename = GetValueFromXml(@"Файл", "ИдФайл", false) + ".xml";
            fileContent.MimeType = "text/xml";
            card.Content = fileContent;
            // The signature is read last, after the content is set; CheckAndPrepare checks
            // afterwards whether it is null.
            card.Signature = ReadSignature();
            return card;
        }

        /// <summary>
        /// Корректировка номера ГТД в XML.
        /// </summary>
        internal void CorrectXmlCustomsDeclarationNumber()
        {
            // Every СведТов row is checked.
            foreach (XmlNode node in Xdoc.SelectNodes(@"//ТаблСчФакт/СведТов").Cast<XmlNode>().ToList())
            {
                // Проверяем наличие родительского тега СвТД и номера ГТД
                foreach (XmlNode childNode in node.ChildNodes.Cast<XmlNode>().ToList())
                {
                    // A СвТД child is removed when it has fewer than two attributes, or when
                    // КодПроисх or НомерТД is present but empty. A missing attribute gives null,
                    // which does not match the empty string. Both node lists are copied with
                    // ToList, so removing children does not disturb the loops.
                    if (childNode.Name == "СвТД")
                    {
                        if (childNode.Attributes != null && childNode.Attributes.Count < 2)
                        {
                            node.RemoveChild(childNode);
                        }
                        else if (childNode.Attributes != null &&
                            (childNode.Attributes["КодПроисх"]?.Value == string.Empty ||
                            childNode.Attributes["НомерТД"]?.Value == string.Empty))
                        {
                            node.RemoveChild(childNode);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Корректировка суммы в XML.
        /// </summary>
        internal void CorrectSum()
        {
            // Adds up СтТовУчНал of every СведТов row and writes that sum into СтТовУчНалВсего
            // when the two differ. Example: rows "100.50" and "20" give a total of "120.50".
            var ndSsS = Xdoc.SelectNodes(@"//ТаблСчФакт/СведТов");
            if (ndSsS != null)
            {
                try
                {
                    // Attributes?. makes each term nullable, and the nullable Sum skips null
                    // terms.
                    var siimaPpoMnogoNds = ndSsS.Cast<XmlNode>().Sum(node => node.Attributes?["СтТовУчНал"].Value.ToDecimalForce());

                    var sumTotal = GetValueFromXml(@"//ТаблСчФакт/ВсегоОпл", "СтТовУчНалВсего").ToDecimalForce();

                    if (sumTotal != siimaPpoMnogoNds)
                    {
                        var sum = Xdoc.SelectSingleNode(@"//ТаблСчФакт/ВсегоОпл")?.Attributes?["СтТовУчНалВсего"];

                        if (sum != null)
                        {
                            // Written with the invariant culture, so the decimal separator is a
                            // point whatever the machine culture.
                            sum.Value = siimaPpoMnogoNds?.ToString(CultureInfo.InvariantCulture);
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any failure, for example a row without СтТовУчНал, is rethrown as an
                    // XmlException carrying the full text of the original exception.
                    throw new XmlException($"Ошибка корректировки суммы в ноде {ndSsS}. {e}");
                }
            }
        }

        /// <summary>
        /// Корректировка сумм без НДС.
        /// </summary>
        internal void CorrectSumBezNds()
        {
            var ndSsS = Xdoc.SelectNodes(@"//ТаблСчФакт/СведТов");
            if (ndSsS != null)
            {
                // Rows without СтТовБезНДС count as zero. Example: rows "10", missing and "5.5"
                // give 15.5.
                var sum = 0m;

                foreach (XmlNode node in ndSsS.Cast<XmlNode>())
                    sum += node.Attributes?["СтТовБезНДС"]?.Value.ToDecimalForce() ?? 0m;

                var bezNds = Xdoc.SelectSingleNode(@"//ТаблСчФакт/ВсегоОпл")?.Attributes?["СтТовБезНДСВсего"]?.Value.ToDecimalForce();
                // The total is rewritten only when ВсегоОпл already has СтТовБезНДСВсего and its
                // value differs. A missing total attribute is left missing.
                if (bezNds != null && bezNds != sum)
                    Xdoc.SelectSingleNode(@"//ТаблСчФакт/ВсегоОпл").Attributes["СтТовБезНДСВсего"].Value = sum.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Корректировка суммы НДС.
        /// </summary>
        internal void CorrectSumNds()
        {
            // The row sum is computed before the total is checked, so a failure in a row's value
            // surfaces before the missing-element error.
            var sum = CalculateSumNds();
            var sumNDs = Xdoc.SelectSingleNode(@"//ТаблСчФакт/ВсегоОпл/СумНалВсего/СумНал");
            if (sumNDs == null)
            {
                // Unlike the other totals, a missing СумНал total is an error rather than a skip.
                throw new XmlException("В структурe передаваемого документа отсутствует обязательный элемент СумНал");
            }

            // The stored text is compared as a decimal, so "20" and "20.00" count as equal and are
            // left untouched.
            if (sumNDs.InnerText.ToDecimalForce() != sum)
            {
                var node = Xdoc.SelectSingleNode(@"//ТаблСчФакт/ВсегоОпл/СумНалВсего/СумНал");
                if (node != null)
                {
                    node.InnerText = sum.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// Корректировка кодов отправителя и получателя
        /// для документов формата 5.01
        /// </summary>
        /// <param name="senderEdiCode">Код ЭДО отправителя</param>
        /// <param name="receiverEdiCode">Код ЭДО получателя</param>
        internal void CorrectXmlSenderReceiver(string senderEdiCode, string receiverEdiCode)
        {
            // корректировка кода отправителя
            CorrectNode(@"//СвУчДокОбор", "ИдОтпр", senderEdiCode);

            // корректировка кода получателя
            CorrectNode(@"//СвУчДокОбор", "ИдПол", receiverEdiCode);
        }

        /// <summary>
        /// Корректировка кодов отправителя и получателя
        /// для документов формата 5.02
        /// </summary>
        /// <param name="senderEdiCode">Код ЭДО отправителя</param>
        /// <param name="buyerEdiCode">Код ЭДО покупателя</param>
        internal void CorrectXmlSenderBuyer(string senderEdiCode, string buyerEdiCode)
        {
            // корректировка кода отправителя
            CorrectNode(@"//СвУчДокОбор", "ИдОтпр", senderEdiCode);

            // корректировка кода ОРГАНИЗАЦИИ ПОКУПАТЕЛЯ
            // если код покупателя содержит 2BK, то код корректировать не надо
            var node = Xdoc.SelectSingleNode(@"//СвУчДокОбор");
            // ИдОтпр is corrected in every case. ИдПок is left alone when its trimmed value
            // contains "2BK", otherwise it is set to the buyer code.
            XmlAttributeCollection attributes = node?.Attributes;

            if (attributes != null && !attributes["ИдПок"].Value.Trim().Contains("2BK"))
            {
                CorrectNode(@"//СвУчДокОбор", "ИдПок", buyerEdiCode);
            }
        }

        /// <summary>
        /// Copies the operator name, INN and code into СвОЭДОтпр. Each CorrectNode call throws if
        /// its attribute is missing from the document.
        /// </summary>
        internal void CorrectXmlOperatorEdo()
        {
            CorrectNode(@"//СвОЭДОтпр", "НаимОрг", _oedoData.OrgName);
            CorrectNode(@"//СвОЭДОтпр", "ИННЮЛ", _oedoData.Inn);
            CorrectNode(@"//СвОЭДОтпр", "ИдЭДО", _oedoData.Code);
        }

        /// <summary>
        /// Same as CorrectXmlOperatorEdo but for the СвОЭДОтпрСФ node, whose code attribute is
        /// ИдЭДОСФ; CorrectOperatorEdoIfApplicable uses it only for "1175014".
        /// </summary>
        internal void CorrectXmlOperatorEdoSF()
        {
            CorrectNode(@"//СвОЭДОтпрСФ", "НаимОрг", _oedoData.OrgName);
            CorrectNode(@"//СвОЭДОтпрСФ", "ИННЮЛ", _oedoData.Inn);
            CorrectNode(@"//СвОЭДОтпрСФ", "ИдЭДОСФ", _oedoData.Code);
        }

        /// <summary>
        /// Получить дату документа из XML документа
        /// </summary>
        /// <param name="ignoreDateParseException">Признак,
        /// при котором не выбрасывается исключение при ошибке в дате.</param>
        /// <returns>Дата документа</returns>
        internal DateTime? GetDocumentDateFromXml(bool ignoreDateParseException = false)
        {
            string dateStr;
            // Each КНД keeps its date in a different node and attribute; "1115131" switches the
            // attribute name on format "5.02".
            switch (Knd)
            {
                case "1115131":
                    dateStr = Format == "5.02"
                        ? GetValueFromXml(@"//СвСчФакт", "ДатаДок")
                        : GetValueFromXml(@"//СвСчФакт", "ДатаСчФ");
                    break;
                case "1115125":
                    dateStr = GetValueFromXml(@"//СвСчФакт", "ДатаСчФ");
                    break;
                case "1115127":
                case "1115133":
                    dateStr = GetValueFromXml(@"//СвКСчФ", "ДатаКСчФ");
                    break;
                case "1175014":
                    dateStr = GetValueFromXml(@"//ИдентДокПР", "ДатаДокПР");
                    break;
                case "1110332":
                    dateStr = GetValueFromXml(@"//Документ", "ДатаИнфОтпр");
                    break;
                default:
                    throw new XmlException($"GetDocumentDateFromXml. Недоступный для отправки тип документа (КНД = {Knd}).");
            }

            // Only the exact "dd.MM.yyyy" form parses. A day or month without its leading zero, or
            // a missing attribute that gives null, fails here.
            if (DateTime.TryParseExact(dateStr, FormatStringToDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out var result))
            {
                return result;
            }

            if (!ignoreDateParseException)
            {
                throw new XmlException($"GetDocumentDateFromXml. Невозможно использование даты [{dateStr}].");
            }
            // With the ignore flag a bad date becomes null; CorrectXmlFileId turns that into an
            // empty date segment.
            return null;
        }

        /// <summary>
        /// Получить номер документа из XML документа
        /// </summary>
        /// <returns>Номер документа</returns>
        internal string GetDocumentNumberFromXml()
        {
            // Same КНД split as the date lookup. Missing nodes give null here instead of an
            // exception.
            switch (Knd)
            {
                case "1115131":
                    return Format == "5.02"
                        ? GetValueFromXml(@"//СвСчФакт", "НомерДок")
                        : GetValueFromXml(@"//СвСчФакт", "НомерСчФ");
                case "1115125":
                    return GetValueFromXml(@"//СвСчФакт", "НомерСчФ");
                case "1115127":
                case "1115133":
                    return GetValueFromXml(@"//СвКСчФ", "НомерКСчФ");
                case "1175014":
                    return GetValueFromXml(@"//ИдентДокПР", "НомДокПР");
                case "1110332":
                    return GetValueFromXml(@"//Документ", "НомерАкт");
                default:
                    throw new XmlException($"GetDocumentNumberFromXml. Недоступный для отправки тип документа (КНД = {Knd}).");
            }
        }

        /// <summary>
        /// Получить префикс имени файла взависимости от КНД
        /// </summary>
        /// <returns>Префикс имени файла</returns>
        internal string GetFileIdPrefixByKnd()
        {
            // Besides naming the file, the prefix length tells Iuedo where the receiver id starts
            // inside ИдФайл.
            switch (Knd)
            {
                case "1115131":
                    return "ON_NSCHFDOPPR";
                case "1115125":
                    return "ON_SCHFDOPPR";
                case "1115133":
                    return "ON_NKORSCHFDOPPR";
                case "1115127":
                    return "ON_KORSCHFDOPPR";
                case "1175014":
                    return "DP_PRIRASXPRIN";
                case "1110332":
                    return "ON_AKTSVEROTP";
                default:
                    throw new XmlException($"GetFileIdPrefixByKnd. Недоступный для отправки тип документа (КНД = {Knd}).");
            }
        }

        /// <summary>
        /// Тип отправляемого документа по префиксу файла отправки
        /// </summary>
        /// <returns>Тип отправляемого документа</returns>
        internal string GetDocumentTypeByFilePrefix()
        {
            // Substrings are tested in a fixed order and the first match wins, so an ИдФайл
            // holding both "TOVTORG" and "REZRU" is reported as "TOVTORG". An empty string is
            // returned when nothing matches or Файл has no attributes.
            XmlNode node = Xdoc.SelectSingleNode(@"//Файл");
            if (node?.Attributes != null)
            {
                var idFile = node.Attributes["ИдФайл"].Value;
                if (idFile.Contains("TOVTORG"))
                    return "TOVTORG";
                if (idFile.Contains("REZRU"))
                    return "REZRU";
                if (idFile.Contains("PRIRASXPRIN"))
                    return "PRIRASXPRIN";
            }

            return string.Empty;
        }

        /// <summary>
        /// Получить ИНН получателя
        /// </summary>
        /// <returns>ИНН получателя</returns>
        internal string GetReceiverInnFromXml()
        {
            // Tries the legal-entity INN first, then the ИП INN and then the ФЛ INN, stopping at
            // the first non-empty value. Only a missing node or an empty value moves on to the
            // next path; a node that exists without the attribute makes GetValueFromXml throw.
            string innUl; //ИННЮЛ
            switch (Knd)
            {
                case "1115131":
                case "1115125":
                case "1115133":
                case "1115127":
                    innUl = GetValueFromXml(@"//СвПокуп/ИдСв/СвЮЛУч","ИННЮЛ");

                    if (string.IsNullOrEmpty(innUl))
                        innUl = GetValueFromXml(@"//СвПокуп/ИдСв/СвИП", "ИННФЛ");

                    if (!string.IsNullOrEmpty(innUl))
                        break;

                    innUl = GetValueFromXml(@"//СвПокуп/ИдСв/СвФЛУч", "ИННФЛ");
                    break;
                case "1175014":
                    innUl = GetValueFromXml(@"//СодФХЖ1/Покупатель/ИдСв/СвОрг/СвОргУч", "ИННЮЛ");
                    if (string.IsNullOrEmpty(innUl))
                        innUl = GetValueFromXml(@"//СодФХЖ1/Покупатель/ИдСв/СвОрг/СвОргУч", "ИННФЛ");
                    break;
                case "1110332":
                    innUl = GetValueFromXml(@"//СвДокКрАкт/СвПол/ИдСв/СвЮЛУч", "ИННЮЛ");

                    if (string.IsNullOrEmpty(innUl))
                        innUl = GetValueFromXml(@"//СвДокКрАкт/СвПол/ИдСв/СвИП", "ИННФЛ");

                    if (string.IsNullOrEmpty(innUl))
                        innUl = GetValueFromXml(@"//СвДокКрАкт/СвПол/ИдСв/СвФЛ", "ИННФЛ");
                    break;
                default:
                    throw new XmlException($"GetReceiverInnFromXml. Недоступный для отправки тип документа (КНД = {Knd}).");
            }

            return innUl;
        }

        /// <summary>
        /// Получить КПП получателя
        /// </summary>
        /// <returns>КПП получателя</returns>
        internal string GetReceiverKppFromXml()
        {
            // Only legal-entity paths are read, so the КПП is null for individual receivers and
            // reaches GetEdiCode as null.
            string kpp;
            switch (Knd)
            {
                case "1115131":
                case "1115125":
                case "1115133":
                case "1115127":
                    kpp = GetValueFromXml(@"//СвПокуп/ИдСв/СвЮЛУч", "КПП");
                    break;
                case "1175014":
                    kpp = GetValueFromXml(@"//СодФХЖ1/Покупатель/ИдСв/СвОрг/СвОргУч", "КПП");
                    break;
                case "1110332":
                    kpp = GetValueFromXml(@"//СвДокКрАкт/СвПол/ИдСв/СвЮЛУч", "КПП");
                    break;
                default:
                    throw new XmlException($"GetReceiverKppFromXml. Недоступный для отправки тип документа (КНД = {Knd}).");
            }

            return kpp;
        }

        /// <summary>
        /// Рассчитать сумму НДС
        /// </summary>
        /// <returns>Сумма НДС</returns>
        private decimal CalculateSumNds()
        {
            // Sums СумНал/СумНал of each row, skipping rows whose text is exactly "без НДС".
            // Example: "18.00", "без НДС" and "2" give 20.00.
            return (from XmlNode node in Xdoc.SelectNodes(@"//ТаблСчФакт/СведТов")
                    select node.SelectSingleNode(".//СумНал/СумНал")?.InnerText
                    into ndsStr
                    where ndsStr != "без НДС"
                    select ndsStr.ToDecimalForce()).Sum();
        }

        /// <summary>
        /// Корректировка Id файла для документов формата 5.01 и некорректировка для формата 5.02
        /// </summary>
        /// <param name="senderEdiCode">Код ЭДО отправителя</param>
        /// <param name="receiverEdiCode">Код ЭДО получателя</param>
        private void CorrectXmlFileId(string senderEdiCode, string receiverEdiCode)
        {
            // Both codes must be non-null, so a failed company lookup that returns no code ends in
            // the error below.
            if (!(senderEdiCode is null) && !(receiverEdiCode is null))
            {
                var date = GetDocumentDateFromXml(true)?.ToString(FormatDateToString) ?? string.Empty;
                // The expected head is prefix_receiver_sender_yyyyMMdd_. Receiver comes before
                // sender, which is the order Iuedo relies on when it parses ИдФайл.
                var id = GetFileIdPrefixByKnd() + "_" + receiverEdiCode + "_" + senderEdiCode + "_" +
                                   date + "_";

                var idFileInFile = GetValueFromXml(@"//Файл", "ИдФайл");

                // An ИдФайл that already contains the expected head is kept. Otherwise it is
                // replaced by the head plus a new upper-case GUID, so each rewrite gives a
                // different name.
                if (!idFileInFile.Contains(id))
                    CorrectNode(@"//Файл", "ИдФайл", id + Guid.NewGuid().ToString().ToUpper());
            }
            else
            {
                throw new XmlException("Ошибка корректировки Id файла.");
            }
        }

        /// <summary>
        /// Функция корректировки тега и атрибута XML документа
        /// </summary>
        /// <param name="node">Тег XML документа (XPath выражение)</param>
        /// <param name="attribute">Аттрибут тега</param>
        /// <param name="needValue">Необходимое значение</param>
        private void CorrectNode(string node, string attribute, string needValue)
        {
            // Reads the current value, writes the new one only when the attribute exists, and logs
            // every differing value. A missing attribute reads as null, so the log line is written
            // and then the XmlException below is raised.
            var currentValue = GetValueFromXml(node, attribute);
            if (currentValue != needValue)
            {
                var xmlNode = Xdoc.SelectSingleNode(node);
                if (xmlNode?.Attributes?[attribute] != null)
                {
                    xmlNode.Attributes[attribute].Value = needValue;
                }

                Logger.Write($"Для документа исправлено значение [{node}@{attribute}] на [{needValue}].");
            }

            if (currentValue == null)
            {
                throw new XmlException($"В структуре передаваемого документа отсутствует обязательный атрибут [{attribute}].");
            }
        }

        /// <summary>
        /// "1115131" in format "5.02" and "1110332" are left unchanged, and "1175014" uses the
        /// СвОЭДОтпрСФ variant.
        /// </summary>
        private void CorrectOperatorEdoIfApplicable()
        {
            switch (Knd)
            {
                case "1115131":
                    if (Format != "5.02")
                        CorrectXmlOperatorEdo();
                    break;
                case "1115125":
                case "1115127":
                case "1115133":
                    CorrectXmlOperatorEdo();
                    break;
                case "1175014":
                    CorrectXmlOperatorEdoSF();
                    break;
                case "1110332":
                    break;
                default:
                    throw new XmlException($"OperatorEdoInfo. " +
                                           $"Недоступный для отправки тип документа (КНД = {Knd}).");
            }
        }

        private void CorrectSenderReceiverIfApplicable()
        {
            // Sender and receiver codes are fixed for every supported КНД except "1110332" and
            // "1115131" in format "5.02".
            bool needCorrection;
            switch (Knd)
            {
                case "1115131":
                    needCorrection = Format != "5.02";
                    break;
                case "1115125":
                case "1115127":
                case "1115133":
                case "1175014":
                    needCorrection = true;
                    break;
                case "1110332":
                    needCorrection = false;
                    break;
                default:
                    throw new XmlException($"SenderAndReceiverEdiCodes. " +
                                           $"Недоступный для отправки тип документа (КНД = {Knd}).");
            }

            if (needCorrection)
            {
                // The sender code comes from the account's INN and КПП and the receiver code from
                // the XML. Both are looked up with an empty OGRN, and each lookup may clear
                // _correctCard.
                var senderEdiCode = GetEdiCode(inn: _accountInn,
                    ogrn: string.Empty,
                    kpp: _accountKpp);
                var receiverEdiCode = GetEdiCode(inn: GetReceiverInnFromXml(),
                    ogrn: string.Empty,
                    kpp: GetReceiverKppFromXml());
                CorrectXmlSenderReceiver(senderEdiCode, receiverEdiCode);
            }
        }

        private void CorrectFileIdIfApplicable()
        {
            // Only "1115131" in format "5.02" keeps its ИдФайл. There is no default case here
            // because CreateCard has already rejected unlisted КНД.
            if (Knd != "1115131"
                || Format != "5.02")
            {
                var senderEdiCode = GetEdiCode(inn: _accountInn,
                    ogrn: string.Empty,
                    kpp: _accountKpp);
                var receiverEdiCode = GetEdiCode(inn: GetReceiverInnFromXml(),
                    ogrn: string.Empty,
                    kpp: GetReceiverKppFromXml());
                CorrectXmlFileId(senderEdiCode, receiverEdiCode);
            }
        }

        private void CorrectTotalSumsIfApplicable()
        {
            // Totals are corrected only for "1115125" and for "1115131" outside format "5.02". The
            // three steps fix the total with tax, then the total without tax, then the tax total.
            if (Knd == "1115125" ||
                Knd == "1115131" && Format != "5.02")
            {
                CorrectSum();
                CorrectSumBezNds();
                CorrectSumNds();
            }
        }

        private void CorrectCustomsDeclarationNumberIfApplicable()
        {
            // Applies to the same КНД and format set as the total-sum correction.
            if (Knd == "1115125" ||
                Knd == "1115131" && Format != "5.02")
            {
                CorrectXmlCustomsDeclarationNumber();
            }
        }

        private string GetEdiCode(string inn, string ogrn, string kpp)
        {
            (bool hasError, string message, Company company) = _clientWrapper.GetCompany(inn: inn, ogrn: ogrn, kpp: kpp);

            // When the lookup with КПП finds no code, it is repeated without КПП, and the second
            // result replaces the first one, including its error state.
            if (company?.Code == null)
            {
                (hasError, message, company) = _clientWrapper.GetCompany(inn: inn, ogrn: ogrn, kpp: null);
            }

            // An error whose message contains "ER-" aborts at once. Any other error only clears
            // _correctCard, and CreateCard checks that flag before saving the file.
            if (hasError)
            {
                if (message.Contains("ER-"))
                {
                    throw new Exception(message);
                }
                _correctCard = false;
            }

            return company?.Code;
        }

        /// <summary>
        /// Returns null when the node or its attribute collection is missing. A node that exists
        /// without the attribute throws inside the try, which becomes an XmlException, or null when
        /// ignoreException is set.
        /// </summary>
        private string GetValueFromXml(string path, string attribute, bool ignoreException = false)
        {
            try
            {
                var node = Xdoc.SelectSingleNode(path);
                if (node?.Attributes != null)
                {
                    return node.Attributes[attribute].Value;
                }
            }
            catch (Exception)
            {
                if (!ignoreException)
                {
                    throw new XmlException($"Ошибка получения значение xml атрибута {attribute} элемента {path}.");
                }
            }

            return null;
        }
    }
}
