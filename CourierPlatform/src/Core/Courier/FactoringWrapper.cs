/*
 * Records downloaded documents for factoring when the account's Factoring settings enable it. Init
 * must run first: it reads those settings, ensures their folder exists and opens the Courier
 * database connection for the account's connector login. InsertData then appends each document to
 * a daily text file when text format is on, and stores it in that database.
 */
using Connector.Common;
using Connector.Common.Core;
using Connector.Common.Settings;
using CourierPlatform.Core;
using Syletro.Eds.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using TableType = Connector.Common.TableType;

namespace CourierPlatform.Core.Courier
{
  public class FactoringWrapper : IFactoringWrapper, IUserModule, IDisposable
  {
    private Account _account;
    private IConnection _dataBase;

    private CourierFactoring Factoring { get; set; }

    public List<DocumentEventType> EventTypes { get; } = new List<DocumentEventType>();

    public FactoringWrapper(ISqLiteDataBase sqLiteDataBase)
    {
      Connection = sqLiteDataBase;
    }

    public ISqLiteDataBase Connection { get; set; }

    public bool HasOwnSettings
    {
      get
      {
        return false;
      }
    }

    [Obsolete]
    public string LoginName { get; set; }

    public string Name
    {
      get
      {
        return "Стандартный модуль скачивания документов с СФЕРА Курьер.";
      }
    }

    public UserControl UserControl
    {
      get
      {
        return null;
      }
    }

    public bool UseSubscription
    {
      get
      {
        return true;
      }
    }

    public IConnection DataBaseConnection()
    {
      return _dataBase;
    }

    public void Dispose()
    {
      _account = null;
    }

    public void EventProcessed()
    {
    }

    public void Init(IClientWrapper clientWrapper)
    {
      // Factoring and _dataBase stay null when the account has no Factoring settings; InsertData
      // checks Factoring first, so it never reaches the null connection.
      _account = clientWrapper.AccountConfigurations;
      Factoring = _account.Factoring;
      if (Factoring != null)
      {
        if (Factoring.Enabled && Factoring.EnableUseTextFormat && !Directory.Exists(Factoring.Folder))
        {
          Directory.CreateDirectory(Factoring.Folder);
        }
        try
        {
          // This runs whenever Factoring settings exist, and a failure is only logged, so the
          // connection below is still opened.
          Directory.CreateDirectory(Factoring.Folder);
        }
        catch (Exception ex)
        {
          Logger.Error("Factoring.Init() " + ex.StackTrace, ex, true);
        }
        _dataBase = Connection.GetConnection(ExchangePlatform.Courier, _account.ConnectorLogin);
      }
    }

    public void InsertData(long documentId, string fileName)
    {
      if (Factoring == null || !Factoring.Enabled)
        return;
      if (Factoring.EnableUseTextFormat)
      {
        // One file per day, named from the current culture's short date, so calls on the same day
        // share one file.
        string path = Path.Combine(Factoring.Folder, DateTime.Now.ToShortDateString() + ".txt");
        if (!File.Exists(path))
          File.Create(path).Close();
        // Each call adds one line, documentId;fileName, for example 42;doc.xml.
        using (StreamWriter streamWriter = File.AppendText(path))
          streamWriter.WriteLine(string.Format("{0};{1}", documentId, fileName));
      }
      // The database insert happens whether or not text format is enabled.
      _dataBase.InsertDocument(documentId, fileName, TableType.sender, DocumentForm.electronic);
    }

    public void Process(CancellationToken cancellationToken)
    {
    }
  }
}
