/*
 * Builds a document card from metadata encoded in the file's own name. The name without its
 * extension and a mask are split on the same delimiter and matched part by part. Each mask part,
 * such as {Number}, names the card field that the matching name part fills, and an Inn part also
 * resolves the receiver code through the client wrapper. The constructor then checks the required
 * fields and loads the file bytes and the optional signature. Any failure leaves DocumentCard null
 * and moves the file to an ErrorSent subfolder, with an XML error report beside it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Connector.Common;
using Connector.Common.Settings;
using Syletro.Eds.Api;
using Syletro.Eds.Core;
using FileContent = Syletro.Eds.Api.FileContent;

namespace CourierPlatform.Core.Courier
{
    public class NotStructLocalDocumentByName : LocalDocumentBase
    {
        #region Поля

        private readonly IClientWrapper _clientWrapper;
        private readonly DocumentCard _documentCard;
        private string _innKpp;
        /// <summary>
        /// Receiver code returned by Iuedo. It is set directly by a ReceiverId part or looked up
        /// from an Inn part; if both appear, the later part in the mask wins.
        /// </summary>
        private string _receiverId;

        #endregion

        /// <summary>
        /// локальный документ с неструктурированной структурой
        /// </summary>
        /// <param name="fullFileName">полное имя файла</param>
        /// <param name="mask">маска документа</param>
        /// <param name="clientWrapper"></param>
        /// <param name="formatDate"></param>
        /// <param name="fullSignatureFileName">полное имя файла подписи</param>
        public NotStructLocalDocumentByName(string fullFileName, string mask, IClientWrapper clientWrapper, string formatDate, string fullSignatureFileName = null) : base(fullFileName)
        {
            try
            {
                
                // Replaces the empty string that the base constructor stored, so this may be null;
                // the base methods accept either.
                FullSignatureFileName = fullSignatureFileName;
                _clientWrapper = clientWrapper;
                // The order matters. VerificationCard checks fields that CreateCard has set and
                // loads the content bytes, and only a card that passed gets its signature
                // attached.
                _documentCard = CreateCard(mask, formatDate);
                VerificationCard();
                _documentCard.Signature = GetSignature();
            }
            catch (Exception exception)
            {
                // Failures from parsing, validation, company lookup or reading the file end up
                // here. They leave DocumentCard null instead of propagating the original
                // exception.
                _documentCard = null;
                //перемещение файла
                var errorFullFileName = Path.Combine(Path.GetDirectoryName(FullFileName) ?? throw new InvalidOperationException(), "ErrorSent", Path.GetFileName(FullFileName));
                errorFullFileName = Helper.ExternMove(FullFileName, errorFullFileName);
                // The report is named after the path that ExternMove returned: a moved a.pdf gets
                // a_XmlError.xml in the same ErrorSent folder.
                var errorFileName = Path.Combine(Path.GetDirectoryName(errorFullFileName) ?? throw new InvalidOperationException(), Path.GetFileNameWithoutExtension(errorFullFileName) + FileNameXmlError);
                SaveExсeption(exception, errorFileName);
                Logger.Write($"Ошибка чтения документа. Файл перенесён по адресу [{errorFullFileName}]. Описание ошибки [{errorFileName}]", exception );
            }
        }
        #region Свойства
        /// <summary>
        /// Структурированная карта документа. 
        /// Устанавливать нельзя почему то, тогда выдает какую то ошибку 
        /// </summary>
        public override DocumentCard DocumentCard
        {
            get => _documentCard;
            // Assignments are ignored; only the constructor produces the card.
            set { }
        }

        public override string Iuedo => _receiverId;
        #endregion

        #region Методы
        private DocumentCard CreateCard(string mask, string formatDate)
        {
            var filename = Path.GetFileNameWithoutExtension(FullFileName);
            var date = new DocumentCard();
            // Both splits use StringSplitOptions.None, so empty parts are kept and the part counts
            // must match exactly; a name with one extra delimiter is rejected.
            var masks = mask.Split(new[] { NotStructByNameCfg.Delimiter }, StringSplitOptions.None);
            var fmasks = Path.GetFileNameWithoutExtension(FullFileName)
                            ?.Split(new[] { NotStructByNameCfg.Delimiter }, StringSplitOptions.None);

            if (masks.Length != fmasks?.Length)
            {
                throw new Exception($"Маска файла {mask} не соответствует файлу {filename}");
            }


            for (var i = 0; i < fmasks.Length; i++)
            {
                var value =fmasks[i];
                // Each mask part must be a single whole token: letters in braces with optional
                // trailing digits, such as {Comment} or {Attribute2}. Group 1 holds the letters
                // and the digits are ignored, so several parts can feed the same field.
                var regex = new Regex(@"^\{(\p{Lu}+)(\d{0,})\}$", RegexOptions.IgnoreCase);
                var match = regex.Match(masks[i]);
                if (match.Groups[1].Value == string.Empty)
                {
                    throw new Exception($"Не удалось прочитать маску: {masks[i]}");
                }

                // This Enum.TryParse overload is case-sensitive, so the letters must match a
                // NotStructMask name exactly.
                Enum.TryParse(match.Groups[1].Value, out NotStructMask maskKey);

                try
                {
                    switch (maskKey)
                    {
                        case NotStructMask.ReceiverId:
                            _receiverId = value;
                            break;
                        case NotStructMask.Inn:
                            _innKpp = value;
                            // The receiver is resolved with a client wrapper call while the name
                            // is still being parsed, so a failed lookup rejects the whole file.
                            _receiverId = GetReceiveIdByInnKpp(_innKpp);
                            break;
                        case NotStructMask.Number:
                            date.Number = value;
                            break;
                        case NotStructMask.Date:
                            // The document date must match formatDate exactly under the invariant
                            // culture; any other text throws and the file is rejected.
                            date.Date = DateTime.ParseExact(value, formatDate, CultureInfo.InvariantCulture);
                            break;
                        case NotStructMask.TypeCode:
                            date.TypeCode = value;
                            break;
                        case NotStructMask.Comment:
                            date.Comment = value;
                            break;
                        case NotStructMask.RequestSign:
                            date.RequestSign = bool.Parse(value);
                            break;
                        case NotStructMask.NetSum:
                            date.NetSum = value.ToDecimalForce();
                            break;
                        case NotStructMask.VatSum:
                            date.VatSum = value.ToDecimalForce();
                            break;
                        case NotStructMask.TotalSum:
                            date.TotalSum = value.ToDecimalForce();
                            break;
                        case NotStructMask.ParentDocumentId:
                            date.ParentDocumentId = long.Parse(value);
                            break;
                        case NotStructMask.BarcodeValue:
                            date.Barcode.Value = value;
                            break;
                        case NotStructMask.ContentMimeType:
                            date.Content = new FileContent { MimeType = value };
                            break;
                        case NotStructMask.BarcodeType:
                            // Barcode type and relation text must parse as enum members. A failed
                            // parse throws, and the wrapper below reports the offending value.
                            if (Enum.TryParse(value, out BarcodeType barcodeType))
                            {
                                date.Barcode.Type = barcodeType;
                            }
                            else
                            {
                                throw new Exception($"Строка {value} не распознана как BarcodeType");
                            }

                            break;
                        case NotStructMask.ContractNumber:
                            // Contract number and date may come in either order: whichever comes
                            // first creates the DocumentRef, and the other reuses it.
                            date.Contract = date.Contract ?? new DocumentRef();
                            date.Contract.Number = value;
                            break;
                        case NotStructMask.ContractDate:
                            date.Contract = date.Contract ?? new DocumentRef();
                            // The contract date tries formatDate first and then falls back to
                            // DateTime.Parse under the current culture, so it is more lenient than
                            // the document date.
                            date.Contract.Date = DateTime.TryParseExact(value, formatDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out var contractDate)
                                ? contractDate
                                : DateTime.Parse(value);
                            break;
                        case NotStructMask.Relation:
                            if (Enum.TryParse(value, out RelationType rType))
                            {
                                date.Relation = rType;
                            }
                            else
                            {
                                throw new Exception($"Строка {value} не распознана как Relation");
                            }
                            break;
                        case NotStructMask.Attribute:
                            // The captured separator runs from the first capital letter to the
                            // end: "12AB" gives key 12 with value "AB".
                            var attrib = Regex.Split(value, "([A-Z].*)");
                            // The text before the first capital letter must be an integer. "AB"
                            // splits into an empty key, so int.Parse throws; a value with no
                            // capital letter yields a single element, so attrib[1] throws.
                            date.Attributes.Add(new KeyValueObject { Key = int.Parse(attrib[0]), Value = attrib[1] });
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
                catch (Exception exception)
                {
                    // Every field error is wrapped with the mask key and the raw name part, and
                    // the original exception is kept as the inner exception.
                    throw new Exception($"При чтении атрибута {{{maskKey}}} возникла ошибка. Значение из имени файла {value}",exception);
                }
            }
            return date;
        }

        private string GetReceiveIdByInnKpp(string innKpp)
        {
            string receiverId;
            if (innKpp.Contains("-"))
            {
                var innKppArray = innKpp.Split('-');
                // With a hyphen, the text is taken as inn-kpp: "1234567890-123456789" gives inn
                // "1234567890" and kpp "123456789", and any further pieces are ignored.
                receiverId = _clientWrapper.GetCompany(innKppArray[0], null, innKppArray[1]).Code;
            }
            else
            {
                const int inn10 = 10;

                // Without a hyphen, text longer than 12 characters is read as a 10-character inn
                // followed by the kpp, so a 19-character value splits 10 + 9; 12 characters or
                // fewer are passed whole as the inn.
                if (innKpp.Length > 12)
                {
                    var inn = innKpp.Substring(0, inn10);
                    var kppstr = innKpp.Substring(inn10);
                    receiverId = _clientWrapper.GetCompany(inn, null, kppstr).Code;
                }
                else
                {
                    receiverId = _clientWrapper.GetCompany(innKpp, null, null).Code;
                }
            }

            return receiverId;
        }

        private void VerificationCard()
        {
            if (string.IsNullOrEmpty(_documentCard.Number))
            {
                throw new Exception("Элемент Number не обнаружен или пустой");
            }

            // A card with no Date part keeps default(DateTime) and is rejected here.
            if (_documentCard.Date == default(DateTime))
            {
                throw new Exception("Элемент Date не обнаружен или пустой или заполнен неверно");
            }

            if (string.IsNullOrEmpty(_documentCard.TypeCode))
            {
                throw new Exception("Элемент TypeCode не обнаружен или пустой");
            }

            if (_documentCard.Content == null)
            {
                // Without a ContentMimeType part, the content is created here as OctetStream.
                // Otherwise the existing FileContent keeps its type, and in both cases the file
                // name and bytes come from the real file.
                _documentCard.Content = new FileContent { MimeType = "OctetStream" };
            }

            _documentCard.Content.Filename = Path.GetFileName(FullFileName);
            _documentCard.Content.Content = File.ReadAllBytes(FullFileName ?? throw new InvalidOperationException());
        }

        #endregion
    }
}
