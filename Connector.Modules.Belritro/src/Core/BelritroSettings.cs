/*
 * Pairs the path of the module's settings file with the settings read from it. Helper.LoadSettings
 * builds it, and Helper.SaveSettings writes only BelritroFileSettings back to FilePath.
 */
namespace Connector.Modules.Belritro.Core
{
    using System.Diagnostics.CodeAnalysis;
    using Connector.Modules.Belritro.Settings;

    /// <inheritdoc />
    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented",
        Justification = "Обработка курьером.")]
    public class BelritroSettings : IBelritroSettings
    {
        public string FilePath { get; set; }
        public BelritroFileSettings BelritroFileSettings { get; set; }
    }
}
