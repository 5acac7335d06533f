using System.IO;

namespace Connector.Common.Settings
{
    /// <summary>
    /// Настройки загрузки неструктурированного
    /// </summary>
    public class DocExchangeCfg
    {
        private string _path;

        /// <summary>
        /// Доступен ли фильтр.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Маска пути для сохранения\чтения файлов.
        /// </summary>
        public string Path
        {
            get
            {
                return _path;
            }
            set
            {
                // The value is stored even if the folder cannot be created, because creation
                // errors are swallowed.
                _path = value;
                if (!Directory.Exists(_path))
                {
                    try
                    {
                        Directory.CreateDirectory(_path);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Считывать/не считывать присоединенную подпись.
        /// </summary>
        public bool WithSignature { get; set; }
    }
}
