/*
 * Builds an upload document from a local file whose name carries the card fields. The name without
 * its extension and the folder's mask are split on the same delimiter, and each mask token, such
 * as {Number} or {Date}, says which card field the name part in the same position fills.
 * CheckAndPrepare must run first: it builds the card, checks the required fields, loads the file
 * bytes and, if configured, a ".sgn" signature. Until then DocumentCard and Iuedo return null.
 * Failures put a message in CheckAndPrepareError, log it and return false.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Connector.Common;
using Connector.Common.Settings.UploadSettings;
using Syletro.Eds.Api;
using Syletro.Eds.Core;

namespace CourierPlatform.Core.Courier.Upload
{
    public class NotStructLocalDocumentByName : LocalDocumentBase
    {
        private readonly IClientWrapper _clientWrapper;

        /// <summary>
        /// Filled only by CheckAndPrepare through CreateCard. It stays null when the name cannot be
        /// parsed.
        /// </summary>
        private DocumentCard _documentCard;

        private string _innKpp;

        /// <summary>
        /// Set by a ReceiverId part or looked up from an InnKpp part. If the mask has both, the
        /// later position wins.
        /// </summary>
        private string _receiverId;

        private readonly string _mask;

        /// <summary>
        /// Exact format for Date parts under the invariant culture. ContractDate parts try it
        /// first.
        /// </summary>
        private readonly string _formatDate;

        private readonly string _directory;

        private readonly CourierUpload _uploadConfig;

        public NotStructLocalDocumentByName(
            string                    fullFileName,
            NotStructByNameFolder     folder,
            IClientWrapper            clientWrapper,
            CourierUpload             uploadConfig)
            : base(clientWrapper, fullFileName)
        {
            _clientWrapper = clientWrapper;
            _mask          = folder.Mask;
            _formatDate    = folder.FormatDate;
            _directory     = folder.Path;
            _uploadConfig  = uploadConfig;
        }

        /// <summary>
        /// The setter discards assignments, so the card can only come from the file name.
        /// </summary>
        public override DocumentCard DocumentCard
        {
            get => _documentCard;
            set{}
        }

        public override string Iuedo => _receiverId;

        /// <summary>
        /// Returns false on failure. needSkipDocument is set for a future-dated document while the
        /// result stays true and content is still loaded, so the caller decides what to do with it.
        /// </summary>
        public bool CheckAndPrepare(out bool needSkipDocument)
        {
            needSkipDocument = false;

            _documentCard = CreateCard(_mask, _formatDate);

            if(!VerifyCard())
            {
                // When the card is null, VerifyCard sets no message, so the one logged here is the
                // message CreateCard left.
                Logger.Error(CheckAndPrepareError);
                return false;
            }

            // Runs after VerifyCard, which guarantees Date was filled from the name.
            if(!_uploadConfig.UploadFutureDoc && _documentCard.Date > DateTime.Now)
            {
                Logger.Write($"Дата документа [{FullFileName}] находится в будущем. Документ будет отправлен позже.");
                needSkipDocument = true;
            }

            // A MimeType part may already have created Content, and its type is kept. Otherwise
            // OctetStream is used. Filename and bytes are set in both cases.
            _documentCard.Content    ??= new FileContent {MimeType = "OctetStream"};
            _documentCard.Content.Filename = Path.GetFileName(FullFileName);
            _documentCard.Content.Content  = File.ReadAllBytes(FullFileName);
            

            if(_uploadConfig.DocumentsNotStructByName.WithSignature)
            {
                // The signature is looked for in the configured folder path, not necessarily the
                // file's own directory, under the same base name, so "doc.pdf" needs "doc.sgn".
                SignatureFullFileName = Path.Combine(_directory, Path.GetFileNameWithoutExtension(FullFileName) + ".sgn");
                if(!File.Exists(SignatureFullFileName))
                {
                    CheckAndPrepareError = $"Для документа [{FullFileName}] не найдена подпись (файл [{SignatureFullFileName}]).";
                    Logger.Error(CheckAndPrepareError);
                    return false;
                }

                // A null result from ReadSignature counts as a failed signature.
                _documentCard.Signature = ReadSignature();
                if(_documentCard.Signature == null)
                {
                    CheckAndPrepareError = $"Не удалось добавить подпись [{SignatureFullFileName}] для документа [{FullFileName}].";
                    Logger.Error(CheckAndPrepareError);
                    return false;
                }
            }
               

            return true;
        }

        /// <summary>
        /// Pairs mask tokens and name parts by index, so a three-token mask needs a name with
        /// exactly three parts. Returns null on the first problem, with CheckAndPrepareError set.
        /// </summary>
        private DocumentCard CreateCard(string mask, string formatDate)
        {
            var result = new DocumentCard();
            try
            {
                string[] maskParts = mask.Split(new[] {UploadNotStructByName.Delimiter}, StringSplitOptions.None);
                var fileNameParts = Path.GetFileNameWithoutExtension(FullFileName)?.Split(new[]{UploadNotStructByName.Delimiter}, StringSplitOptions.None);
                // The null-conditional split yields null only if the file name itself is null.
                if(fileNameParts == null)
                {
                    CheckAndPrepareError = $"Не удалось разбить файл [{FullFileName}] на параметры маски.";
                    return null;
                }

                // A value that itself contains the delimiter adds a part and fails this count
                // check.
                if(maskParts.Length != fileNameParts.Length)
                {
                    CheckAndPrepareError = $"Маска файла [{mask}] не соответствует файлу [{FullFileName}].";
                    return null;
                }
                for(var i = 0;  i < fileNameParts.Length; i++)
                {
                    var fileNamePart = fileNameParts[i];
                    // A token must be braces around letters with optional trailing digits. The
                    // digits only tell tokens apart, so {Attribute1} and {Attribute2} both read as
                    // Attribute. A non-matching token leaves group 1 empty.
                    var regex        = new Regex(@"^\{(\p{Lu}+)(\d{0,})\}$", RegexOptions.IgnoreCase);
                    var match        = regex.Match(maskParts[i]);
                    if(match.Groups[1].Value == string.Empty)
                    {
                        CheckAndPrepareError = $"Не удалось прочитать маску [{maskParts[i]}] для файла [{FullFileName}].";
                        return null;
                    }
                    // The parse result is not checked. An unknown name leaves maskAttribute at the
                    // enum's default value, and the switch acts on that value.
                    Enum.TryParse(match.Groups[1].Value, out NotStructByNameMask maskAttribute);
                    try
                    {
                        // Each field is written every time its token appears, so a repeated token
                        // keeps the last part.
                        switch(maskAttribute)
                        {
                            case NotStructByNameMask.ReceiverId:
                                _receiverId          = fileNamePart;
                                break;
                            case NotStructByNameMask.InnKpp:
                                _innKpp              = fileNamePart;
                                // The lookup calls the client during parsing. Its exceptions land
                                // in the inner catch below.
                                _receiverId          = GetReceiveIdByInnKpp(_innKpp);
                                break;
                            case NotStructByNameMask.Number:
                                result.Number        = fileNamePart;
                                break;
                            case NotStructByNameMask.Date:
                                // Throws when the part does not match the format exactly. The
                                // inner catch reports it.
                                result.Date          = DateTime.ParseExact(fileNamePart, formatDate, CultureInfo.InvariantCulture);
                                break;
                            case NotStructByNameMask.TypeCode:
                                result.TypeCode      = fileNamePart;
                                break;
                            case NotStructByNameMask.Comment:
                                result.Comment       = fileNamePart;
                                break;
                            case NotStructByNameMask.RequestSign:
                                // bool.Parse accepts only "true" or "false", in any letter case.
                                // Anything else throws.
                                result.RequestSign   = bool.Parse(fileNamePart);
                                break;
                            case NotStructByNameMask.NetSum:
                                // Converted with ToDecimalForce from the connector library.
                                result.NetSum        = fileNamePart.ToDecimalForce();
                                break;
                            case NotStructByNameMask.TotalSum:
                                result.TotalSum      = fileNamePart.ToDecimalForce();
                                break;
                            case NotStructByNameMask.VatSum:
                                result.VatSum        = fileNamePart.ToDecimalForce();
                                break;
                            case NotStructByNameMask.ParentDocumentId:
                                result.ParentDocumentId = long.Parse(fileNamePart);
                                break;
                            case NotStructByNameMask.BarValue:
                                result.Barcode.Value = fileNamePart;
                                break;
                            case NotStructByNameMask.BarType:
                                // Enum.TryParse is case-sensitive here and also accepts numeric
                                // strings.
                                if(Enum.TryParse(fileNamePart, out BarcodeType barcodeType))
                                {
                                    result.Barcode.Type = barcodeType;
                                    break;
                                }
                                CheckAndPrepareError = $"Строка [{fileNamePart}] не распознана как BarcodeType для файла [{FullFileName}].";
                                return null;
                            case NotStructByNameMask.ContractNum:
                                // Contract is created on first use, so ContractNum and
                                // ContractDate fill the same reference in either order.
                                if(result.Contract == null) result.Contract = new DocumentRef();
                                result.Contract.Number = fileNamePart;
                                break;
                            case NotStructByNameMask.ContractDate:
                                if(result.Contract == null) result.Contract = new DocumentRef();
                                // The contract date is read with the folder's date format, or
                                // else with the current culture.
                                result.Contract.Date = DateTime.TryParseExact(fileNamePart, formatDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out var contractDate)
                                    ? contractDate
                                    : DateTime.Parse(fileNamePart);
                                break;
                            case NotStructByNameMask.Relation:
                                if(Enum.TryParse(fileNamePart, out RelationType relationType))
                                {
                                    result.Relation = relationType;
                                    break;
                                }
                                CheckAndPrepareError = $"Строка [{fileNamePart}] не распознана как Relation для файла [{FullFileName}].";
                                return null;
                            case NotStructByNameMask.Attribute:
                                // The capturing group makes Regex.Split keep the separator, which
                                // runs from the first capital letter to the end, so "12AB" gives
                                // "12", "AB" and "" and the key becomes 12 with value "AB". A
                                // missing number or letter throws and is reported by the inner
                                // catch.
                                var tStrings = Regex.Split(fileNamePart, "([A-Z].*)");
                                result.Attributes.Add(new KeyValueObject(){Key = int.Parse(tStrings[0]), Value = tStrings[1]});
                                break;
                            case NotStructByNameMask.MimeType:
                                // Replaces any earlier Content. CheckAndPrepare later adds the
                                // filename and bytes to it.
                                result.Content = new FileContent {MimeType = fileNamePart};
                                break;
                            // Lets a name hold parts that go into no field.
                            case NotStructByNameMask.Ignore:
                                break;
                            default:
                                CheckAndPrepareError = $"Неизвестный элемент маски [{maskAttribute}] для файла [{FullFileName}].";
                                return null;
                        }
                    }
                    catch(Exception exception)
                    {
                        // Reports which token and raw value failed and stops at that first bad
                        // part.
                        CheckAndPrepareError = $"При чтении атрибута [{maskAttribute}] для файла [{FullFileName}] возникла ошибка. Значение из имени файла [{fileNamePart}].";
                        Logger.Error(CheckAndPrepareError, exception);
                        return null;
                    }
                }
            }
            catch(Exception ex)
            {
                // Catches failures outside the per-part handling, such as splitting a null mask.
                CheckAndPrepareError = $"Ошибка при создании карточки документа для файла [{FullFileName}].";
                Logger.Error(CheckAndPrepareError, ex);
                return null;
            }
            return result;
        }

        /// <summary>
        /// Accepts three forms. "INN-KPP" is split at the hyphen, using only the first two pieces.
        /// A string longer than 12 characters is split into its first 10 characters as INN and the
        /// rest as KPP, so 19 characters give 10 and 9. Anything else is passed whole. The receiver
        /// id is Item3.Code of the returned company.
        /// </summary>
        private string GetReceiveIdByInnKpp(string innKpp)
        {
            string result;
            if(innKpp.Contains("-"))
            {
                var innKpparray = innKpp.Split('-');
                result = _clientWrapper.GetCompany(innKpparray[0], null, innKpparray[1]).Item3.Code;
            }
            else if(innKpp.Length > 12)
            {
                var inn = innKpp.Substring(0, 10);
                var kpp = innKpp.Substring(10);
                result = _clientWrapper.GetCompany(inn, null, kpp).Item3.Code;
            }
            else result = _clientWrapper.GetCompany(innKpp).Item3.Code;
            return result;
        }

        /// <summary>
        /// Only Number, Date and TypeCode are required. Every other field is optional.
        /// </summary>
        private bool VerifyCard()
        {
            // A null card keeps the message CreateCard already set.
            if(_documentCard == null) return false;
            if(string.IsNullOrEmpty(_documentCard.Number))
            {
                CheckAndPrepareError = $"В карточке документа, созданной на основе файла [{FullFileName}], элемент Number не обнаружен или пустой.";
                return false;
            }

            // default(DateTime) means no Date token filled the field.
            if(_documentCard.Date == default(DateTime))
            {
                CheckAndPrepareError = $"В карточке документа, созданной на основе файла [{FullFileName}], элемент Date не обнаружен, пустой или заполнен неверно.";
                return false;
            }

            if(string.IsNullOrEmpty(_documentCard.TypeCode))
            {
                CheckAndPrepareError = $"В карточке документа, созданной на основе файла [{FullFileName}], элемент TypeCode не обнаружен или пустой.";
                return false;
            }

            return true;
        }
    }
}
