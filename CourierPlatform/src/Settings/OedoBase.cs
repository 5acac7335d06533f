/*
 * Returns the organisation data (Code, Inn, Kpp, OrgName) for an API address. GetOedo accepts only
 * the six known stand URLs and fills all four values from the application settings. Any other
 * address throws.
 */
using System;

namespace CourierPlatform.Settings
{
  public class OedoBase
  {
    public string Code { get; protected set; }
    public string Inn { get; protected set; }
    /// <summary>
    /// Readable and writable only inside this class and its subclasses.
    /// </summary>
    protected string Kpp { set; get; }
    public string OrgName { get; protected set; }

    public static OedoBase GetOedo(string apiUrl)
    {
      switch (apiUrl)
      {
        case "https://courier-api.provider.example/":
        case "https://courier-api-vc.provider.example/":
        case "https://courier-demo.provider.example/api/":
        case "https://courier-demo-api.provider.example/":
        case "https://courier-test-api.provider.example/":
        case "https://courier-api-ntest.provider.example/":
          return new OedoBase()
          {
            Code = global::CourierPlatform.Properties.Settings.Default["OedoCode"].ToString(),
            Inn = global::CourierPlatform.Properties.Settings.Default["OedoInn"].ToString(),
            Kpp = global::CourierPlatform.Properties.Settings.Default["OedoKpp"].ToString(),
            OrgName = global::CourierPlatform.Properties.Settings.Default["OedoOrgName"].ToString()
          };
        default:
          // A null apiUrl also lands here, and the message then shows an empty address.
          throw new Exception("ОЭДО для ULR = " + apiUrl + " не найден");
      }
    }
  }
}
