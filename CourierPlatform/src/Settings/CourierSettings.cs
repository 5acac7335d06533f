/*
 * Keeps the courier exchange settings (accounts, exchange period, API URL, scheme version) in
 * CourierSettings.xml beside the executing assembly. Load and Save share one static lock, so a
 * read and a write in the same process never interleave. Load copies values from the file, or sets
 * defaults when the file is absent. DeepClone and CloneFrom copy the scalar settings and build a
 * new account list through DeepClone instead of reusing the source list reference.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using Connector.Common;
using Connector.Common.Settings;
using CourierPlatform.Core;
using CourierPlatform.Settings.Migration;

namespace CourierPlatform.Settings
{
  [Serializable]
  [XmlRoot]
  public class CourierSettings : ICourierSettings, IBaseCourierSettings, IDeepCloneable<ICourierSettings>
  {
    public const string FileName = "CourierSettings.xml";
    public const string PromApiStandName = "Промышленный стенд";
    public const string PromApiStandUrl = "https://courier-api.provider.example/";
    public const string PromVcApiStandName = "Промышленный стенд(vc)";
    public const string PromVcApiStandUrl = "https://courier-api-vc.provider.example/";
    public const string TestApiStandName = "Тестовый стенд";
    public const string TestApiStandUrl = "https://courier-test-api.provider.example/";
    public const string NTestApiStandName = "Нагрузочное тестирование";
    public const string NTestApiStandUrl = "https://courier-api-ntest.provider.example/";
    public const string Demo1ApiStandName = "Демонстрационный стенд";
    public const string Demo1ApiStandUrl = "https://courier-demo.provider.example/api/";
    public const string Demo2ApiStandName = "Демонстрационный стенд *";
    public const string Demo2ApiStandUrl = "https://courier-demo-api.provider.example/";
    /// <summary>
    /// Static, so it is shared by every instance: Load and Save on different objects still wait for
    /// each other.
    /// </summary>
    private static readonly object _obj = new object();
    public List<Account> Accounts { get; set; }
    public int ExchangePeriod { get; set; }
    public string ApiUrl { get; set; }
    public int SchemeVersion { get; set; }

    public void Load()
    {
      lock (_obj)
      {
        // GetDirectoryName returns null for a root path, and that case becomes an
        // InvalidOperationException rather than a bad combined path.
        string str = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? throw new InvalidOperationException(), "CourierSettings.xml");
        if (File.Exists(str))
        {
          using (FileStream fileStream = new FileStream(str, FileMode.Open, FileAccess.Read))
          {
            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
            namespaces.Add(string.Empty, string.Empty);
            // A file that deserializes to something other than CourierSettings ends in a bare
            // Exception; malformed XML throws from the serializer itself.
            if (!(new XmlSerializer(typeof (CourierSettings)).Deserialize((Stream) fileStream) is CourierSettings courierSettings))
              throw new Exception();
            // Values are copied onto this instance rather than replacing it, so existing holders
            // of this object see the loaded settings.
            this.ApiUrl = courierSettings.ApiUrl;
            this.Accounts = courierSettings.Accounts;
            this.ExchangePeriod = courierSettings.ExchangePeriod;
            this.SchemeVersion = courierSettings.SchemeVersion;
          }
        }
        else
        {
          // Defaults for a missing file: the production stand URL (equal to PromApiStandUrl), no
          // accounts, period 10 and the current migration scheme version.
          this.ApiUrl = "https://courier-api.provider.example/";
          this.Accounts = new List<Account>();
          this.ExchangePeriod = 10;
          this.SchemeVersion = (int) MigrationWorker.ActualSchemeVersion;
        }
      }
    }

    public void Save()
    {
      lock (_obj)
        Helper.Serialize(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? throw new InvalidOperationException(), "CourierSettings.xml"), this);
    }

    public ICourierSettings DeepClone()
    {
      // MemberwiseClone shares the Accounts list reference, so the next line swaps in a cloned
      // list.
      ICourierSettings courierSettings = (ICourierSettings) this.MemberwiseClone();
      courierSettings.Accounts = this.Accounts.DeepClone<Account>();
      return courierSettings;
    }

    public void CloneFrom(ICourierSettings settings)
    {
      this.Accounts = settings.Accounts.DeepClone<Account>();
      this.ApiUrl = settings.ApiUrl;
      this.ExchangePeriod = settings.ExchangePeriod;
      // SchemeVersion is read through IBaseCourierSettings, so a settings object lacking that
      // interface throws InvalidCastException here.
      this.SchemeVersion = ((IBaseCourierSettings) settings).SchemeVersion;
    }
  }
}
