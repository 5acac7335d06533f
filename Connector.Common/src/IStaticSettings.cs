namespace Connector.Common
{
    /// <summary>
    /// Интерфейс настроек, прокидываемый через пакеты LoadData
    /// </summary>
    public interface IStaticSettings
    {
        /// <summary>
        /// Version string passed along with the settings in LoadData packages.
        /// </summary>
        string Version { get; }

        /// <summary>
        /// Путь к корневой директории shell
        /// </summary>
        string GetPathsRoot();

        /// <summary>
        /// Получить путь к папке лицензий
        /// </summary>
        string GetLicenseFolder();

        /// <summary>
        /// Returns the folder path used by the courier component.
        /// </summary>
        string GetPathCourier();
    }
}
