namespace RalleRex.Properties
{
    /// <summary>
    /// Application settings of the module. The host program's .config may set the web service address in the
    /// applicationSettings section RalleRex.Properties.Settings; otherwise the default below is used.
    /// </summary>
    internal sealed class Settings : System.Configuration.ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [System.Configuration.ApplicationScopedSetting]
        [System.Configuration.SpecialSetting(System.Configuration.SpecialSetting.WebServiceUrl)]
        [System.Configuration.DefaultSettingValue("http://127.0.0.1:8096/EDIWebService.asmx")]
        public string RalleRex_DalnerixEDI_EDIWebService => (string)this["RalleRex_DalnerixEDI_EDIWebService"];
    }
}
