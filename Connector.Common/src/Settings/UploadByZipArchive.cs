using System.IO;

namespace Connector.Common.Settings
{
    /// <summary>
    /// Загрузка из ZIP архива.
    /// </summary>
    public class UploadByZipArchive
    {
        private string _path;

        /// <summary>
        /// Доступна ли загрузка.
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
                // The value is stored even if the directory cannot be created.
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
    }
}
