/*
 * Uploads PDF files from the divergence act directory as unstructured documents. Each file name is
 * split on double underscores and matched position by position against the configured mask, whose
 * parts name the field each segment fills. The resulting card is validated, the counterparty is
 * found by INN and KPP, and the document is added. On success the file is deleted; on any failure
 * it is moved to ERROR. Process sets the client wrapper field that the private methods use.
 */
namespace Connector.Modules.Belritro.Core.Upload
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading;
    using Connector.Common;
    using ILogger = Connector.Modules.Belritro.Core.ILogger;
    using Connector.Modules.Belritro.Settings;
    using Syletro.Eds.Api;

    /// <inheritdoc />
    public class UploadDocument : IUploadDocument
    {
        private readonly ILogger _logger;
        private IClientWrapper _clientWrapper;

        /// <inheritdoc />
        public UploadDocument(ILogger logger) { _logger = logger; }

        /// <inheritdoc />
        public void Process(IClientWrapper clientWrapper, IBelritroSettings settings,
            CancellationToken cancellationToken)
        {
            _clientWrapper = clientWrapper;
            var directory = settings.BelritroFileSettings.DivergenceAct.Directory;
            if (!Helper.CheckDirectory(directory))
            {
                return;
            }

            var files = Helper.SearchFiles(directory, "pdf");
            if (!files.Any())
            {
                return;
            }

            _logger.Write("Обработка файлов:");
            foreach (var path in files)
            {
                // Cancellation is checked before each file and is not caught in this class, so it
                // propagates to the caller.
                cancellationToken.ThrowIfCancellationRequested();
                var document = DocumentAdd(path, settings.BelritroFileSettings.DivergenceAct.Mask);
                // A null result means DocumentAdd has already logged the error and moved the file.
                if (document != null)
                {
                    _logger.Write($"В Курьер добавлен документ с идентификатором [{document.Id}]. Файл удален [{path}].");
                    File.Delete(path);
                }
            }

            _logger.Write("Обработка файлов завершена");
        }

        private Syletro.Eds.Api.Document DocumentAdd(string path, string mask)
        {
            try
            {
                var fileName = Path.GetFileNameWithoutExtension(path);
                // Example: the mask {INN}__{KPP}__{NUMBER}__{TRASH} against the file
                // 1234567890__123456789__15__x gives four matching pairs. A file name with three
                // segments fails the count check and is moved to ERROR.
                var maskElements = mask.Split(new[] {"__"}, StringSplitOptions.None);
                var maskElementsValue = Path.GetFileNameWithoutExtension(path)?.Split(new[] {"__"}, StringSplitOptions.None);

                if (maskElements.Length != maskElementsValue?.Length)
                {
                    throw new Exception("Маска файла " + mask + " не соответствует файлу " + fileName);
                }

                // Mask errors and unparseable dates throw from Create, so they land in the same
                // catch as any other failure.
                var documentCard = Create(path, maskElements, maskElementsValue, out var inn, out var kpp);
                Helper.VerificationCard(documentCard);
                // The counterparty is looked up with the INN and KPP taken from the file name, and
                // its Code addresses the upload.
                var company = _clientWrapper.ComClient.FindCompany(inn, null, kpp);
                return _clientWrapper.ComClient.DocumentAdd(company.Code, documentCard);
            }
            catch (Exception ex)
            {
                Helper.MoveFileUnderProcessingError(path, "Не удалось прочитать XML файл.");
                _logger.Write("Не удалось добавить документ в Курьер", ex);
                return null;
            }
        }

        private DocumentCard Create(string path, string[] maskElements, string[] maskElementsValue, out string inn,
            out string kpp)
        {
            kpp = string.Empty;
            inn = string.Empty;
            var updNumber = string.Empty;
            DateTime updDate = default;
            var documentCard = new DocumentCard
            {
                Content = new FileContent
                {
                    Filename = Path.GetFileName(path),
                    Content = File.ReadAllBytes(path),
                    MimeType = "OctetStream"
                }
            };

            for (var i = 0; i < maskElementsValue.Length; i++)
            {
                var maskItemValue = maskElementsValue.ElementAtOrDefault(i);
                var maskItem = maskElements.ElementAtOrDefault(i);


                // Each mask part must be a whole brace-wrapped token: letters (either case,
                // because of IgnoreCase) followed by optional digits, such as {INN} or {TRASH2}.
                // The digits are discarded, so {TRASH1} and {TRASH2} both skip their segment.
                var regexMaskElement = new Regex("^\\{(\\p{Lu}+)(\\d{0,})\\}$", RegexOptions.IgnoreCase);
                var regMaskItem = regexMaskElement.Match(maskItem ?? throw new InvalidOperationException());

                if (!regMaskItem.Success || string.IsNullOrEmpty(regMaskItem.Groups[1].Value))
                {
                    throw new Exception("Не удалось прочитать маску: " + maskItem);
                }

                // An unknown name is only logged. element then keeps the enum's default value, and
                // the switch below acts on that value.
                if (!Enum.TryParse(regMaskItem.Groups[1].Value, true, out NotStructMask element))
                {
                    _logger.Write("Не удалось получить маску файла [" + path + "], элемент маски [" +
                                  regMaskItem.Groups[1].Value + "]");
                }

                try
                {
                    switch (element)
                    {
                        case NotStructMask.Inn:
                            inn = maskItemValue;
                            break;
                        case NotStructMask.Kpp:
                            kpp = maskItemValue;
                            break;
                        case NotStructMask.TypeCode:
                            documentCard.TypeCode = maskItemValue;
                            break;
                        case NotStructMask.UpdNumber:
                            updNumber = maskItemValue;
                            break;
                        case NotStructMask.UpdDate:
                            // UpdDate and Date segments must be exactly ddMMyyyy, eight digits
                            // with day first. ParseExact throws otherwise.
                            updDate = DateTime.ParseExact(maskItemValue, "ddMMyyyy",
                                System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case NotStructMask.Number:
                            documentCard.Number = maskItemValue;
                            break;
                        case NotStructMask.Date:
                            documentCard.Date = DateTime.ParseExact(maskItemValue, "ddMMyyyy",
                                System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case NotStructMask.Trash:
                            break;
                        default:
                            throw new ArgumentOutOfRangeException(regMaskItem.Groups[1].Value,
                                "Маска файла для неструктурированных документов не соответствует допустимому диапазону значений.");
                    }
                }
                catch (Exception e)
                {
                    // Rethrows with the mask element and the file-name segment, keeping the
                    // original exception as inner.
                    throw new Exception(
                        $@"При чтении атрибута {{{element}}} возникла ошибка. Значение из имени файла {
                            maskItemValue}",
                        e);
                }
            }

            // The UPD number and date appear only in this comment. Without an UpdDate segment, the
            // date prints as default(DateTime) formatted in the current culture.
            documentCard.Comment =
                $"Номер УПД - {updNumber}, дата УПД - {updDate.ToString("dd.MM.yyyy", System.Globalization.CultureInfo.CurrentCulture)}";

            return documentCard;
        }
    }
}
