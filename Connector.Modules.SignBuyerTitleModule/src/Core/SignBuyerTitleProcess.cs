/*
 * Runs one processing pass per Process call. It loads per-login settings from an XML file next to
 * the assembly and, if processing is enabled, scans the card folder. Each card is paired by file
 * name with a title file, and the title is signed with the client certificate, with
 * machine-readable power-of-attorney data attached when enabled. The acceptance is then sent, and
 * both files move to Processing or ProcessingError subfolders. Init must run before Process,
 * UserControl or EventProcessed, because all of them read the client wrapper it stores.
 */
namespace Connector.Modules.SignBuyerTitleModule.Core
{
    #region using

    using Connector.Common;
    using Connector.Common.Settings;
    using Connector.Modules.SignBuyerTitleModule.UI;
    using Syletro.Eds.Api;
    using Syletro.Eds.Core;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml.Serialization;
    using Utils = Connector.Common.Utils;

    #endregion

    public sealed class SignBuyerTitleProcess : ISignBuyerTitleModule
    {
        #region fields

        /// <summary>
        /// Read from the account configuration in Init; when Enabled is set, signing fails unless
        /// this data is attached to the signature.
        /// </summary>
        private MchdSettings _mchdSettings;

        private IClientWrapper _clientWrapper;

        private SignBuyerTitleSettings _setting;

        private SettingControl _settingControl;

        /// <summary>
        /// Set by LoadSettings and used by SaveSettings, so a save works only after a load has
        /// computed the path.
        /// </summary>
        private string _settingPath;

        /// <summary>
        /// True while a pass is running, so an overlapping Process call returns at once; it is
        /// cleared in the finally block.
        /// </summary>
        private bool _taskResult;

        #endregion

        #region private methods

        /// <summary>
        /// The control is created and filled with freshly loaded settings only on first access;
        /// later calls return the same control, so unsaved edits stay in it until EventProcessed
        /// writes them out.
        /// </summary>
        private UserControl CreateUserControl()
        {
            if (_settingControl == null)
            {
                _settingControl = new SettingControl();
                _settingControl.Init(LoadSettings());
            }

            return _settingControl;
        }

        /// <summary>
        /// Matches on file name only, ignoring case under the current culture, and the first match
        /// wins.
        /// </summary>
        private string FindTitleFile(BuyerTitleCard card)
        {
            // Only the top level of the folder is listed. A null, empty or missing TitlePath
            // throws here, and from ProcessCard that exception reaches Process's catch and ends
            // the whole pass.
            string[] files = Directory.GetFiles(_setting.TitlePath);
            string cardFileName = card.FileName.ToUpper(CultureInfo.CurrentCulture);
            return files.FirstOrDefault(x => Path.GetFileName(x).ToUpper(CultureInfo.CurrentCulture) == cardFileName);
        }

        private SignBuyerTitleSettings LoadSettings()
        {
            string assFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            string dataFolder = Path.Combine(assFolder ?? throw new InvalidOperationException(), @"Courier", _clientWrapper.AccountConfigurations.ConnectorLogin);

            _settingPath = Path.Combine(dataFolder, "SignBuyerTitleSettings.xml");

            // A first run writes defaults with a one-day limit and processing left off, so nothing
            // is processed until the setting is enabled and saved.
            if (!File.Exists(_settingPath))
            {
                SaveSettings(new SignBuyerTitleSettings { MaxDayAllow = 1 });
            }

            Logger.Write($"Настройки модуля файл {_settingPath}.");

            SignBuyerTitleSettings setting = Utils.DeserializeFromFile<SignBuyerTitleSettings>(_settingPath);
            // A null result is replaced by the same defaults, so callers always get a settings
            // object.
            if(setting == null)
            {
                setting = new SignBuyerTitleSettings
                {
                    MaxDayAllow = 1
                };
            }

            return setting;
        }

        /// <summary>
        /// Moves the file into a subfolder of its own folder, so C:\Cards\a.xml with Processing
        /// goes to C:\Cards\Processing\a.xml. The reason is logged even when the move fails, and
        /// Helper logs that failure itself.
        /// </summary>
        private void MoveFile(string fullFileName, string folder, string reason)
        {
            var directory = Path.GetDirectoryName(fullFileName);
            var fileName = Path.GetFileName(fullFileName);
            if (directory != null)
            {
                string newPath = Path.Combine(directory, folder, fileName);
                Helper.MoveFile(fullFileName, newPath, true);
            }
            Logger.Write(reason ?? "");
        }

        private void ProcessCard(CancellationToken cancellationToken)
        {
            // Only top-level files are listed, so cards already moved into Processing or
            // ProcessingError are not picked up again.
            string[] files = Directory.GetFiles(_setting.CardPath);

            foreach (var file in files)
            {
                // Cancellation is checked between files only, not while a file is being signed or
                // sent.
                cancellationToken.ThrowIfCancellationRequested();

                Logger.Write($"Обработка файла [{file}].");

                var fileInfo = new FileInfo(file);

                // Age is measured from creation time. With MaxDayAllow 1, a card created yesterday
                // at 10:00 gives 10:00 today, so by 10:01 today it is moved to ProcessingError
                // without being read.
                if (fileInfo.CreationTime.AddDays(_setting.MaxDayAllow) < DateTime.Now)
                {
                    MoveFile(file, @"ProcessingError",
                        $@"Файл старше {_setting.MaxDayAllow} дней и не будет обработан.");
                    continue;
                }

                BuyerTitleCard card;
                // Any deserialization exception is treated like an unreadable card.
                try { card = Utils.DeserializeFromFile<BuyerTitleCard>(file); }
                catch (Exception) { card = null; }

                // An unreadable card, or one without FileName, stays in place and is retried each
                // pass until the age limit moves it to ProcessingError.
                if (card?.FileName == null)
                {
                    continue;
                }

                string titleFile = FindTitleFile(card);

                // When no title matches yet, the card stays for the next pass, still subject to
                // the age limit.
                if (string.IsNullOrEmpty(titleFile))
                {
                    continue;
                }

                // The title is moved before its card, and each goes to the subfolder of its own
                // folder.
                if (SignAndAccept(titleFile, card.DocumentId))
                {
                    MoveFile(titleFile, @"Processing", @" Файл успешно обработан");
                    MoveFile(file, @"Processing", @" Файл успешно обработан");
                }
                else
                {
                    MoveFile(titleFile, @"ProcessingError", @"Ошибка обработки документа");
                    MoveFile(file, @"ProcessingError", @"Ошибка обработки документа");
                }
            }
        }

        /// <summary>
        /// Failures are logged and not thrown. StreamWriter replaces any existing file content.
        /// </summary>
        private void SaveSettings(SignBuyerTitleSettings settings)
        {
            try
            {
                string directory = Path.GetDirectoryName(_settingPath);
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                using (var writer = new StreamWriter(_settingPath))
                {
                    var serializer = new XmlSerializer(typeof(SignBuyerTitleSettings));

                    serializer.Serialize(writer, settings);

                    Logger.Write("Настройки модуля сохранены успешно.");
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Ошибка сохранения настроек в xml.", ex);
            }
        }

        /// <summary>
        /// Returns true only after the acceptance call succeeds. An invalid certificate, a failure
        /// to attach the power-of-attorney data, or any exception returns false, and the caller
        /// then moves both files to ProcessingError.
        /// </summary>
        private bool SignAndAccept(string titlePath, long docId)
        {
            try
            {
                Logger.Write("Создание титула покупателя в Сфера Курьер.");

                var content = new SignedContent
                {
                    Content = File.ReadAllBytes(titlePath),
                    MimeType = "application/xml",
                    Filename = Path.GetFileName(titlePath)
                };

                if (!_clientWrapper.CertificateInfo.IsValid())
                {
                    Logger.Error($@"Формирование и подписание титула. Не найден валидный сертификат." +
                                 $"Отпечаток активного сертификата пользователя {_clientWrapper.CertificateInfo.Thumbprint}. " +
                                 @"События будут помечены как обработанные. " +
                                 @"Проверьте наличие установленного сертификата у пользователя, под которым работает служба.");

                    return false;
                }

                // The signature is computed over the same bytes that are sent as the content.
                content.Signature = _clientWrapper.GetSignature(content.Content);

                Logger.Write($"Получение подписи для документа с id [{docId}] и отпечатком [{_clientWrapper.CertificateInfo.Thumbprint}] прошло успешно.");

                if (_mchdSettings.Enabled)
                {
                    if (content.TrySetMchd(_mchdSettings, docId, _clientWrapper))
                    {
                        Logger.Write($"Применены настройки модуля МЧД к подписи для документа с id [{docId}].");
                    }
                    else
                    {
                        // Throwing here sends control to the catch below, so the document is not
                        // sent without the required data.
                        throw new Exception($"Данные о машиночитаемой доверенности не были добавлены к подписи документа с id [{docId}].");
                    }
                }

                _clientWrapper.ComClient.DocumentAcceptWithTicket(docId, content);

                Logger.Write($"Подписание документа с id [{docId}] завершено успешно.");

                return true;
            }
            catch (Exception ex)
            {
                Logger.Error("Ошибка подписания и отправки титула покупателя.", ex);
                return false;
            }
        }

        #endregion

        #region Implementation of IUserModule

        /// <summary>
        /// Признак наличия собственных настроек
        /// </summary>
        public bool HasOwnSettings => true;

        /// <summary>
        /// Имя модуля
        /// </summary>
        public string Name => @"Подписание титула";

        /// <summary>
        /// Контрол управления настройками модуля
        /// </summary>
        public UserControl UserControl => CreateUserControl();


        /// <summary>
        /// No event types are listed here.
        /// </summary>
        public List<DocumentEventType> EventTypes { get; } = new List<DocumentEventType>();

        /// <summary>
        /// признак обработки по событиям
        /// </summary>
        public bool UseSubscription => false;

        /// <summary>
        /// Модуль не привязан к проекту клиента.
        /// </summary>
        string IAdditionalModule.ProjectHashCode => null;

        /// <summary>
        /// Освобождение ресурсов
        /// </summary>
        public void Dispose()
        {
            _settingControl?.Dispose();
        }

        /// <summary>
        /// Уведомление о необходимости проведения дополнительных работ после обработки события.
        /// </summary>
        public void EventProcessed()
        {
            // Reading UserControl creates and loads the control if it does not exist yet, so this
            // always saves what the control currently holds.
            SaveSettings(((SettingControl)UserControl).GetSettings());
        }

        /// <summary>
        /// Инициализация
        /// </summary>
        /// <param name="clientWrapper">Пользователь</param>
        public void Init(IClientWrapper clientWrapper)
        {
            _clientWrapper = clientWrapper;
            _mchdSettings = _clientWrapper.AccountConfigurations.Mchd;
        }

        /// <summary>
        /// Запуск задачи обработки
        /// </summary>
        /// <param name="cancellationToken">Маркер отмены</param>
        public void Process(CancellationToken cancellationToken)
        {
            if (_taskResult)
            {
                return;
            }

            _taskResult = true;

            try
            {
                // Set on every pass so that log entries carry the current login.
                Logger.LoginName = _clientWrapper.AccountConfigurations.ConnectorLogin;

                // The client name is looked up only for the Company type; otherwise it keeps any
                // earlier value.
                if (_clientWrapper.CompanyType == CompanyType.Company)
                {
                    Company company = _clientWrapper.GetMyCompany();
                    if (company != null)
                    {
                        Logger.ClientName = company.Name;
                    }
                }

                cancellationToken.ThrowIfCancellationRequested();
                // Settings are read from the file on every pass, so saved changes take effect on
                // the next call.
                _setting = LoadSettings();


                // While processing is off, the pass ends here after loading settings.
                if (_setting.EnableProcess)
                {
                    ProcessCard(cancellationToken);
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation raised between files ends the pass with an info entry rather than
                // an error.
                Logger.Write("Завершение работы модуля по причине отмены выполнения.");
            }
            catch (Exception ex)
            {
                Logger.Error(@"Ошибка в модуле Подписание титула.", ex);
            }
            finally
            {
                // Cleared on every exit path so the next call can run.
                _taskResult = false;
            }
        }

        #endregion
    }
}
