/*
 * Settings for uploading tickets: an enabled flag and a folder path. The setter stores the path
 * and tries to create the folder.
 */
using System.IO;

namespace Connector.Common.Settings
{
    /// <summary>
    /// Загрузка протоколов.
    /// </summary>
    public class UploadTicket
    {
        private string _path;

        /// <summary>
        /// Доступна ли загрузка.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Маска пути для сохранения\чтения файлов.
        /// </summary>
        public string TicketPath
        {
            get
            {
                return _path;
            }
            set
            {
                // The value is stored before it is checked, so the getter returns exactly what was
                // assigned, even null or a path with invalid characters.
                _path = value;
                // A null path or one with invalid characters skips directory creation entirely.
                if (_path == null || _path.IndexOfAny(Path.GetInvalidPathChars()) != -1)
                {
                    return;
                }

                if (!Directory.Exists(_path))
                {
                    try
                    {
                        // Any failure is swallowed, including an empty string, which
                        // CreateDirectory rejects. As a result, assigning this property never
                        // throws from folder creation.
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
