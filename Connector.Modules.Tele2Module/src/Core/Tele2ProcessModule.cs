/*
 * Scans a configured folder for card files whose names start with card_. For each card it reads
 * the attachment file named in the card, signs that file's bytes through the client wrapper, and
 * accepts the document by its Id. Card and ticket files then move into a Processed or a
 * ProcessingError subfolder. Init must run before Process, UserControl or EventProcessed, because
 * it stores the client wrapper and loads the settings. LoadSettings also sets the settings file
 * path that the two writers use. EventProcessed writes the settings panel's current values back to
 * that file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using Connector;
using Connector.Common;
using Connector.Common.Settings;
using Connector.Modules.Tele2Module.UI;
using Syletro.Eds.Api;
using Syletro.Eds.Core;
using Ninject;
using NLog;

namespace Connector.Modules.Tele2Module.Core
{
  public class Tele2ProcessModule : ITele2Module, IAdditionalModule, IUserModule, IDisposable
  {
    /// <summary>
    /// Starts empty, and nothing in this class adds to it.
    /// </summary>
    public List<DocumentEventType> EventTypes { get; } = new List<DocumentEventType>();

    private IClientWrapper _clientWrapper;
    /// <summary>
    /// Set by LoadSettings. CreateSettingFile and SaveSettings write to this path, so a load must
    /// happen before either of them.
    /// </summary>
    private string _settingpath;
    private Tele2Settings _setting;
    private SettingControl _settingControl;

    #region IAdditionalModule

    public string Name => "Настройки модуля для компании Zenbevik";

    public bool UseSubscription => true;

    public UserControl UserControl => CreateUserControl();

    public bool HasOwnSettings => true;

    public string ProjectHashCode => ProjectHashCodes.Zenbevik;

    public Logger Logger => Tele2Logger.Logger;

    public void Dispose()
    {
      _settingControl?.Dispose();
    }

    #endregion

    #region IUserModule

    /// <summary>
    /// Акцептует документы по файлам-карточкам из каталога <see cref="Tele2Settings.TicketPath"/>
    /// </summary>
    public void Process(CancellationToken cancellationToken)
    {
      // Checked before the try block, so a cancellation requested before the run throws to the
      // caller instead of being logged here.
      cancellationToken.ThrowIfCancellationRequested();
      try
      {
        // When disabled, nothing is scanned and every card file stays where it is.
        if (_setting.EnableProcess)
        {
          // obtaining all successfully processed card files
          string[] sourceFiles = Directory.GetFiles(_setting.TicketPath)
            .Where(x => Path.GetFileName(x).ToLower().StartsWith("card_"))
            .ToArray();

          // GetFiles is not recursive, so files already moved into the Processed or
          // ProcessingError subfolders are not read again. ToLower makes the prefix test
          // case-insensitive, so CARD_7.xml also matches.
          foreach (var sourceFile in sourceFiles)
          {
            // A cancellation raised here is caught below and stops the remaining cards. Cards
            // handled earlier in the loop stay moved.
            cancellationToken.ThrowIfCancellationRequested();
            if (ProcessCardFile(sourceFile, out string ticketFullFileName))
            {
              Logger.Info($"Файл [{sourceFile}] успешно обработан.");
              MoveFileUnderProcessing(sourceFile);
              MoveFileUnderProcessing(ticketFullFileName);
            }
            else
            {
              Logger.Error($"Обработка файла [{sourceFile}] завершена с ошибкой.");
              // On failure the ticket name may be empty, for example when the card did not
              // deserialize or pointed outside its folder. MoveFileUnderProcessing skips that
              // case.
              MoveFileUnderProcessing(sourceFile, false);
              MoveFileUnderProcessing(ticketFullFileName, false);
            }
          }
        }
      }
      catch (OperationCanceledException)
      {
        Logger.Error($"Завершение работы модуля Zenbevik по причине отмены выполнения.");
      }
      catch (Exception e)
      {
        // Reached when, for example, TicketPath does not exist and GetFiles throws, or when a file
        // move fails. The whole run ends here.
        Logger.Error($"Ошибка в модуле Zenbevik.");
        Logger.Error(e.ToDetailedString(false));
      }
    }

    /// <summary>
    /// Подписывает файл-квитанцию и акцептует документ
    /// </summary>
    /// <param name="fullFileName">Путь к файлу-карточке обработанного файла</param>
    private bool ProcessCardFile(string fullFileName, out string ticketFullFileName)
    {
      // The result is true only when the accept call itself returns true. Every other path returns
      // false.
      var res = false;
      Logger.Info($"Начало обработки файла [{fullFileName}].");

      // Assigned before the try block so the out value is defined even if deserialization throws.
      ticketFullFileName = string.Empty;
      try
      {
        // получаем документ
        var card = Utils.DeserializeFromFile<DocumentCard>(fullFileName);

        // A null card leaves the result false, so the card goes to ProcessingError.
        if (card != null)
        {
          // по карточке обработанного файла определим
          // - файл квитанции об акцепте
          // - ID документа
          var fileName = card.DocAttachments[0];
          var cardDirectory = Path.GetDirectoryName(fullFileName);
          var ticketCandidate = Path.Combine(cardDirectory, fileName);
          // Rejects names such as ..\other\t.xml that resolve outside the card's folder. The
          // ticket name stays empty, so that outside file is never moved.
          if (!IsPathInsideDirectory(cardDirectory, ticketCandidate))
          {
            Logger.Error($"Файл квитанции [{fileName}] из карточки [{fullFileName}] находится вне каталога карточки.");
          }
          else
          {
            ticketFullFileName = ticketCandidate;
            // A missing ticket leaves the result false. The later move then skips the ticket
            // because it does not exist.
            if (File.Exists(ticketFullFileName))
            {
              // получаем подпись файла-квитанции к карточке
              var fileContent = File.ReadAllBytes(ticketFullFileName);
              // The signature is computed over exactly the bytes sent as content.
              var content = new SignedContent
              {
                Content = fileContent,
                Signature = _clientWrapper.GetSignature(fileContent)
              };

              // теперь акцептируем документ
              res = _clientWrapper.AcceptDocumentWithTicket(content, card.DocumentId);
            }
          }
        }
      }
      catch (Exception e)
      {
        // Any failure in reading, signing or accepting ends here as false, so one bad card does
        // not stop the loop.
        Logger.Error($"Ошибка обработки файла [{fullFileName}].");
        Logger.Error(e.ToDetailedString(false));
      }

      Logger.Info($"Завершение обработки файла [{fullFileName}].");

      return res;
    }

    public void EventProcessed()
    {
      SaveSettings();
    }

    /// <summary>
    /// Tele2Module.Kernel must already be set, which OnLoad does. The decorator's settings are
    /// initialised before this module's own file is read.
    /// </summary>
    public void Init(IClientWrapper clientWrapper)
    {
      _clientWrapper = clientWrapper;
      var decorator = Tele2Module.Kernel.Get<ISettingsDecorator>();
      decorator.InitSettings();

      _setting = LoadSettings();
    }


    private Tele2Settings LoadSettings()
    {
      // Example: <assembly folder>\Courier\<ConnectorLogin>\Tele2Settings.xml.
      _settingpath = Path.Combine(Path.Combine(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Courier"), _clientWrapper.AccountConfigurations.ConnectorLogin), "Tele2Settings.xml");
      // A missing file is first written with default values so the deserialization below has
      // something to read. CreateSettingFile also replaces _setting with defaults.
      if (!File.Exists(_settingpath))
      {
        CreateSettingFile();
      }
      Logger.Info("Настройки модуля файл " + _settingpath, default(ExchangePlatform));
      var settings = Utils.DeserializeFromFile<Tele2Settings>(_settingpath);
      // A file that cannot be deserialized falls back to defaults instead of null.
      if (settings == null)
      {
        settings = new Tele2Settings();
      }
      return settings;
    }

    /// <summary>
    /// Created once and then reused. It is filled from a fresh read of the file, not from _setting.
    /// </summary>
    private UserControl CreateUserControl()
    {
      if (_settingControl == null)
      {
        _settingControl = new SettingControl(_clientWrapper);
        _settingControl.Init(LoadSettings());
      }

      return _settingControl;
    }

    #endregion

    #region Работа с настройками

    private void CreateSettingFile()
    {
      _setting = new Tele2Settings();

      // Write errors are logged, not thrown. LoadSettings then reads whatever is on disk and falls
      // back to defaults.
      try
      {
        using (var writer = new StreamWriter(_settingpath))
        {
          var serializer = new XmlSerializer(_setting.GetType());
          var nameSpace = new XmlSerializerNamespaces();
          serializer.Serialize(writer, _setting, nameSpace);
          Logger.Info("Настройки модуля для компании Zenbevik сохранены успешно.", default(ExchangePlatform));
        }
      }
      catch (Exception e)
      {
        Logger.Error("Ошибка сохранения настроек в xml. Message " + e.Message + " StackTrace " + e.StackTrace, default(ExchangePlatform));
      }
    }

    private void SaveSettings()
    {
      // If the control has not been created yet, this creates it. The values saved are then the
      // ones just loaded from the file.
      _setting = ((SettingControl)UserControl).GetSettings();
      try
      {
        using (var writer = new StreamWriter(_settingpath))
        {
          var serializer = new XmlSerializer(_setting.GetType());
          var nameSpace = new XmlSerializerNamespaces();
          serializer.Serialize(writer, _setting, nameSpace);
          Logger.Info("Настройки модуля для компании Zenbevik сохранены успешно.", default(ExchangePlatform));
        }
      }
      catch (Exception e)
      {
        Logger.Error("Ошибка сохранения настроек в xml. Message " + e.Message + " StackTrace " + e.StackTrace, default(ExchangePlatform));
      }
    }
    #endregion


    #region Вспомогательные методы

    /// <summary>
    /// Both paths are made absolute first, so .. segments are resolved before the comparison.
    /// </summary>
    private static bool IsPathInsideDirectory(string baseDirectory, string path)
    {
      var basePath = Path.GetFullPath(baseDirectory);
      // The trailing separator stops C:\cards from matching C:\cards2\t.xml as a prefix. The
      // comparison ignores case.
      if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
      {
        basePath += Path.DirectorySeparatorChar;
      }

      var fullPath = Path.GetFullPath(path);
      return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
    }

    private void MoveFileUnderProcessing(string fullFileName, bool success = true)
    {
      // Empty names come from cards that failed before a ticket path was set.
      if (string.IsNullOrEmpty(fullFileName))
      {
        return;
      }

      var directoryName = Path.GetDirectoryName(fullFileName);
      var fileName = Path.GetFileName(fullFileName);
      if (directoryName != null && File.Exists(fullFileName))
      {
        // GetFreeFileName creates this subfolder when it is missing.
        var dest = Path.Combine(directoryName, success ? "Processed" : "ProcessingError", fileName);
        dest = CommonHelper.GetFreeFileName(dest);
        // Exceptions from this move are not caught here. They reach the outer catch in Process and
        // end the run.
        File.Move(fullFileName, dest);
        Logger.Info($"Файл [{fullFileName}] перемещён. Новое расположение файла [{dest}].", default(ExchangePlatform));
      }
    }
    #endregion
  }
}
