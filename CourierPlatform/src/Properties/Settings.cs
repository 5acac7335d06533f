/*
 * Application-scoped settings read through ApplicationSettingsBase: each property looks its value
 * up by its own name, and the DefaultSettingValue applies when the program's configuration has no
 * value. Default is one shared instance wrapped by Synchronized so access from several threads is
 * serialized.
 */
using System.Configuration;

namespace CourierPlatform.Properties
{
    /// <summary>
    /// Реквизиты оператора ЭДО (OedoBase); значения по умолчанию заменяются в .config программы.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [ApplicationScopedSetting, DefaultSettingValue("2BK")]
        public string OedoCode => (string)this[nameof(OedoCode)];

        [ApplicationScopedSetting, DefaultSettingValue("7700000000")]
        public string OedoInn => (string)this[nameof(OedoInn)];

        [ApplicationScopedSetting, DefaultSettingValue("770001001")]
        public string OedoKpp => (string)this[nameof(OedoKpp)];

        [ApplicationScopedSetting, DefaultSettingValue("ООО Оператор ЭДО")]
        public string OedoOrgName => (string)this[nameof(OedoOrgName)];
    }
}
