/*
 * Runs one polling pass per Process call. Each pass reloads the per-login settings and, when they
 * are enabled, reads every .xml status file in the configured folder, validates it, fetches the
 * referenced document and accepts or rejects it on the server. A file is deleted once its action
 * succeeds or the document's flow is already complete. It is moved to ProcessingError when it is
 * unreadable, invalid, of an unsupported type or failing with an unexpected error, and otherwise
 * left in place for the next pass. AcceptDocument builds the buyer title through CreateAcceptInfo
 * and, for UPD_SF_DOP, rewrites it with Extensions.UpdateTitle before sending. The settings
 * control reads the same settings file, and EventProcessed writes its values back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Connector.Common;
using Connector.Modules.Ixnetor.UI;
using FluentValidation.Results;
using Syletro.Eds.Api;
using Syletro.Eds.Core;
using User = Syletro.Eds.Api.User;

namespace Connector.Modules.Ixnetor.Core
{
    /// <summary>
    /// Matched against Aperak.Result by name, case-sensitively in Validate and ignoring case in
    /// ProcessAperaks.
    /// </summary>
    public enum AperakType
    {
        Accept,
        Reject
    }

    /// <summary>
    /// XmlEnum makes each value serialize as its digit. CreateAcceptInfo passes GoodsBuyer or
    /// GoodsDealer as an int into SignerAuthority.Condition.
    /// </summary>
    public enum SignerStatus
    {
        [System.Xml.Serialization.XmlEnum("1")]
        GoodsDealer = 1, //Индивидуальный предприниматель - исполнитель услуг (продавец товаров)

        [System.Xml.Serialization.XmlEnum("2")]
        SellerInformation = 2, //информации продавца

        [System.Xml.Serialization.XmlEnum("3")]
        AuthorizedEntity = 3, //Лицо, уполномоченное составлять передаточный документ от имени юридического лица

        [System.Xml.Serialization.XmlEnum("4")]
        AuthorizedIndividual = 4, //Лицо, уполномоченное составлять передаточный документ от имени индивидуального предпринимателя

        [System.Xml.Serialization.XmlEnum("5")]
        GoodsBuyer = 5, //Индивидуальный предприниматель - получатель товаров

        [System.Xml.Serialization.XmlEnum("6")]
        BuyerInformationFile = 6 //информации об организации Покупателя

    }

    public sealed class IxnetorProcess : IIxnetorModule, IAdditionalModule, IUserModule, IDisposable
    {
        /// <summary>
        /// Static; replaced at the start of every Process call and read by ProcessAperaks during
        /// that pass.
        /// </summary>
        private static IxnetorSettings _setting;
        /// <summary>
        /// Set as a side effect of LoadSettings; EventProcessed saves to it.
        /// </summary>
        private string _settingPath;
        /// <summary>
        /// A static flag set and cleared around a pass, so a Process call made while a pass is
        /// running on any instance returns at once.
        /// </summary>
        private static bool _isProcessing;
        private readonly string _searchPatternXml = FileExtensions.GetSearchPatternByFileExtension(".xml");
        /// <summary>
        /// Document type codes this module acts on; files referring to any other type are moved to
        /// ProcessingError.
        /// </summary>
        private readonly string[] _supportedDocumentTypes = {"UPD_SF_DOP", "UCD_CSF_DIC"};
        private IClientWrapper _clientWrapper;
        private SettingControl _settingControl;

        public List<DocumentEventType> EventTypes { get; } = new List<DocumentEventType>();
        public bool HasOwnSettings => true;
        public string Name => "Настройки модуля для компании Мираторг";
        /// <summary>
        /// Each read returns the same lazily created control.
        /// </summary>
        public System.Windows.Forms.UserControl UserControl => CreateUserControl();
        public bool UseSubscription => false;

        public string ProjectHashCode => ProjectHashCodes.Ixnetor;

        public void Dispose()
        {
            _settingControl?.Dispose();
        }

        /// <summary>
        /// Arguments are evaluated left to right, so reading UserControl first creates the control,
        /// which runs LoadSettings and sets _settingPath before that field is read.
        /// </summary>
        public void EventProcessed()
        {
            Extensions.SaveSettings(((SettingControl) UserControl).GetSettings(), _settingPath);
        }

        /// <summary>
        /// Must run before Process or UserControl, because LoadSettings reads the login from
        /// _clientWrapper.
        /// </summary>
        public void Init(IClientWrapper clientWrapper)
        {
            _clientWrapper = clientWrapper;
        }

        public void Process(CancellationToken cancellationToken)
        {
            if (_isProcessing)
            {
                return;
            }

            _isProcessing = true;

            try
            {
                cancellationToken.ThrowIfCancellationRequested();

                // Reloaded on every pass, so edits to the settings file take effect without
                // restarting.
                _setting = LoadSettings();

                if (_setting.EnableProcess)
                {
                    ProcessAperaks(cancellationToken);
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation is checked before loading and between files, so a file already
                // being processed finishes its step first.
                Logger.Write("Завершение работы модуля по причине отмены выполнения.");
            }
            catch (Exception e)
            {
                Logger.Write("Ошибка в модуле.", e);
            }
            finally
            {
                // Cleared even after an exception, otherwise every later Process call would return
                // immediately.
                _isProcessing = false;
            }
        }

        /// <summary>
        /// Returns true when the server accepts the title. It also returns true when the exception
        /// text contains an ExpectedException code but not the connection-error text, so the caller
        /// deletes the file. It returns false when building the title fails, when the server
        /// returns no title, or on any other error, and the file then stays for the next pass. The
        /// user lookups run outside both try blocks, so their exceptions reach the catch in
        /// ProcessAperaks.
        /// </summary>
        private bool AcceptDocument(Aperak aperak, Document document)
        {
            UniversalDocumentAcceptInfo documentInfo;
            var userId = _clientWrapper.ComClient.UserIdByLogin(_clientWrapper.AccountConfigurations.Login,
                UserDirectory.MainServerDirectory);
            var userInfo = _clientWrapper.ComClient.UserInfo(userId);

            try
            {
                Logger.Write($"Формирование титула покупателя для документа с id [{document.Id}].");
                documentInfo = CreateAcceptInfo(aperak, document.DocumentTypeCode, userInfo);
            }
            catch (Exception e)
            {
                Logger.Write($"Ошибка создания титула.", e);
                return false;
            }

            try
            {
                var acceptDocument = _clientWrapper.CreateDocumentAcceptTitleForUpdAndUcd(document.Id, documentInfo);
                if (acceptDocument == null)
                {
                    return false;
                }

                // Only UPD titles get the extra acceptance-person block; UCD titles are sent as
                // the server created them.
                if (document.DocumentTypeCode == "UPD_SF_DOP")
                {
                    Logger.Write($"Редактирование титула покупателя.");
                    acceptDocument.Content = Extensions.UpdateTitle(acceptDocument, userInfo);
                }

                var result = _clientWrapper.AcceptDocumentWithTicket(acceptDocument, document.Id);

                return result;
            }
            catch (Exception e)
            {
                Logger.Write($"Ошибка принятия документа с id [{document.Id}].", e);

                // The connection-error text is itself in ExpectedException, so it is excluded
                // explicitly; a connection error returns false and the file is retried.
                if (!e.Message.Contains("Ошибка соединения:") && ExpectedException.Any(x => e.Message.Contains(x)))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds the buyer title data. The signer is the logged-in user acting for the own
        /// company, with its INN, name and registration requisites. The comment becomes
        /// DealSummary. The status is GoodsBuyer (5) for UPD_SF_DOP and GoodsDealer (1) for any
        /// other type.
        /// </summary>
        private UniversalDocumentAcceptInfo CreateAcceptInfo(Aperak aperak, string documentTypeCode, User userInfo)
        {
            var status = documentTypeCode == "UPD_SF_DOP"
                ? SignerStatus.GoodsBuyer
                : SignerStatus.GoodsDealer;

            var company = _clientWrapper.GetMyCompany();

            var person = new Person(userInfo.Person.LastName,
                userInfo.Person.FirstName,
                userInfo.Person.MiddleName);

            // The result is not checked here; Validate has already rejected files whose AcceptDate
            // does not match FormatDate.
            DateTime.TryParseExact(aperak.AcceptDate, IxnetorSettings.FormatDate, CultureInfo.InvariantCulture,
                DateTimeStyles.None, out var acceptDate);

            var documentInfo = new UniversalDocumentAcceptInfo
            {
                DealSummary = aperak.TextComment,
                Date = acceptDate,
                DocumentSigner = new[]
                {
                    new DocumentSignerInfo
                    {
                        // Authority and AuthorityScope are fixed constants from IxnetorSettings,
                        // not values from the status file.
                        SignerAuthority = new SignerAuthority
                        {
                            Condition = (int) status,
                            Authority = IxnetorSettings.Authority,
                            AuthorityScope = IxnetorSettings.AuthorityScope
                        },

                        Signer = new InfoSigner
                        {
                            Title = userInfo.Title,
                            Person = person,
                            Inn = company.Inn,
                            Name = company.Name,
                            SignerType = SignerType.Organization,
                            RegistrationRequisites = company.RegistrationRequisites
                        }
                    }
                }
            };

            return documentInfo;
        }

        /// <summary>
        /// Created once and initialized from the settings file; Dispose releases it.
        /// </summary>
        private System.Windows.Forms.UserControl CreateUserControl()
        {
            if (_settingControl == null)
            {
                _settingControl = new SettingControl();
                _settingControl.Init(LoadSettings());
            }

            return _settingControl;
        }

        /// <summary>
        /// The path combines the directory of the executing assembly, a Courier folder and the
        /// connector login, so each account keeps its own IxnetorSettings.xml. A default file is
        /// written when none exists, and a null deserialization result falls back to defaults.
        /// </summary>
        private IxnetorSettings LoadSettings()
        {
            // The path depends on the connector login, so each account keeps its own settings
            // file, e.g. <dll dir>\Courier\<login>\IxnetorSettings.xml.
            _settingPath = Path.Combine(Path.Combine(
                Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location),
                    "Courier"), _clientWrapper.AccountConfigurations.ConnectorLogin), "IxnetorSettings.xml");

            if (!File.Exists(_settingPath))
            {
                var setting = new IxnetorSettings();
                Extensions.SaveSettings(setting, _settingPath);
            }

            Logger.Write($"Настройки модуля файл [{_settingPath}].");

            return Utils.DeserializeFromFile<IxnetorSettings>(_settingPath) ?? new IxnetorSettings();
        }

        private void ProcessAperaks(CancellationToken cancellationToken)
        {
            // A missing or unset folder ends the pass quietly; nothing is moved.
            if (string.IsNullOrEmpty(_setting.AperakFolder) || !Directory.Exists(_setting.AperakFolder))
            {
                Logger.Write("Не задан путь для папки с апераками.");
                return;
            }

            // TopDirectoryOnly keeps files already moved into the ProcessingError subfolder out of
            // later passes.
            var files = Directory.GetFiles(_setting.AperakFolder, _searchPatternXml, SearchOption.TopDirectoryOnly);

            Logger.Write($"Найдено {files.Length} апераков.");

            foreach (var file in files)
            {
                cancellationToken.ThrowIfCancellationRequested();

                Logger.Write($"Обработка файла [{file}].");
                Aperak aperak = null;
                try
                {
                    aperak = Utils.DeserializeFromFile<Aperak>(file);
                }
                catch (Exception e)
                {
                    Logger.Write($"Ошибка чтения файла [{file}].", e);
                }

                // Both a thrown read error and a null result end here, and the file is moved
                // aside.
                if (aperak == null)
                {
                    Extensions.MoveFileUnderProcessingError(file, "Не удалось прочитать xml файл");
                    continue;
                }

                var validationResult = aperak.Validate();
                if (!validationResult.IsValid)
                {
                    Extensions.MoveFileUnderProcessingError(file, validationResult);
                    continue;
                }

                try
                {
                    Logger.Write($"Получение документа с id [{aperak.DocumentParentId}].");

                    // Item2 of the returned pair is the document. When it is null, isProcessed
                    // stays false and the file remains for the next pass.
                    var document =
                        _clientWrapper.GetDocumentCard(aperak.DocumentParentId)
                            .Item2;
                    var isProcessed = false;

                    if (document != null)
                    {
                        if (!_supportedDocumentTypes.Contains(document.DocumentTypeCode))
                        {
                            Extensions.MoveFileUnderProcessingError(file,
                                $"Тип документа [{document.DocumentTypeCode}] не поддерживается");
                            continue;
                        }

                        // Once the document's flow is complete there is nothing left to send, so
                        // the file is deleted rather than moved.
                        if (document.IsDocflowCompleted)
                        {
                            Logger.Write(
                                $"Документооборот по документу с id [{aperak.DocumentParentId}] завершен. Файл [{file}] будет удален.");
                            File.Delete(file);
                            continue;
                        }

                        Logger.Write($"Доступные действия для документа: {document.Actions}.");

                        // Parsing ignores case; only results that passed Validate get here. A
                        // numeric Result outside the defined values, such as "7", reaches the
                        // default branch.
                        switch ((AperakType) Enum.Parse(typeof(AperakType), aperak.Result, true))
                        {
                            case AperakType.Accept:
                                // When the action is not currently offered, only a log entry is
                                // written and the file is retried on a later pass.
                                if (document.Actions.HasFlag(Actions.Accept))
                                {
                                    isProcessed = AcceptDocument(aperak, document);
                                }
                                else
                                {
                                    Logger.Write(
                                        $"Документ с id [{document.Id}] не имеет доступное действие - \"Принятие с квитанцией\". Принятие невозможно.");
                                }

                                break;

                            case AperakType.Reject:
                                if (document.Actions.HasFlag(Actions.Reject))
                                {
                                    isProcessed = _clientWrapper.RejectWithRequestClarification(document.Id,
                                        aperak.TextComment);
                                }
                                else
                                {
                                    Logger.Write(
                                        $"Документ с id [{document.Id}] не имеет доступное действие - \"Отклонение с квитанцией\". Отклонение невозможно.");
                                }

                                break;

                            default:
                                Logger.Write(
                                    $"Документ с id [{document.Id}]. Case с AperakType.{aperak.Result} не найден.");
                                break;
                        }
                    }

                    // Delete only after a confirmed action; every other outcome keeps the file in
                    // the folder.
                    if (isProcessed)
                    {
                        Logger.Write(
                            $"Обработка документа с id [{aperak.DocumentParentId}] завершена. Файл [{file}] будет удален.");
                        File.Delete(file);
                    }
                }
                catch (Exception e)
                {
                    // Messages containing an ExpectedException entry leave the file in place to be
                    // retried; any other error moves it to ProcessingError.
                    Logger.Write($"Ошибка при обработке аперака [{file}].", e);

                    if (!ExpectedException.Any(x => e.Message.Contains(x)))
                    {
                        Extensions.MoveFileUnderProcessingError(file, $"Ошибка при обработке аперака [{file}]");
                    }
                }
            }
        }

        /// <summary>
        /// Matched as substrings of the exception message. A hit means the file is not moved aside
        /// in ProcessAperaks, and in AcceptDocument a server error code counts as success.
        /// </summary>
        private static readonly HashSet<string> ExpectedException = new HashSet<string>
        {
            "ER-10330",
            "ER-10325",
            "ER-15000",
            "ER-15001",
            "ER-15002",
            "ER-20000",
            "ER-20005",
            "ER-20006",
            "ER-20010",
            "ER-20121",
            "Ошибка соединения:",
        };
    }
}
