namespace CourierPlatform.Settings
{
    /// <summary>
    /// Common base for settings that carry a scheme version.
    /// </summary>
    public interface IBaseCourierSettings
    {
        /// <summary>
        /// Версия схемы настроек
        /// </summary>
        int SchemeVersion { get; set; }
    }
}
