/*
 * Base settings shared by the document and ticket filters: an enabled flag, a name mask and a
 * document form. The static CheckPath helper checks a folder path and creates the folder when it
 * is missing. Failures are written to the log and reported as false rather than thrown.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Connector.Common.Core;
using Syletro.ELROTORConnector.Settings;

namespace Connector.Common.Settings
{
    /// <summary>
    /// Базовый класс фильтров.
    /// </summary>
    public class BaseSettings
    {
        private const string FolderName = "IN";

        /// <summary>
        /// Доступен ли фильтр.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Маска
        /// </summary>
        public string Mask { get; set; } = string.Empty;

        /// <summary>
        ///   Форма документа
        /// </summary>
        public DocumentForm Form { get; set; }

        /// <summary>
        ///   Проверка пути
        /// </summary>
        public static bool CheckPath(string path)
        {
            // A null or empty path, or one containing a character from Path.GetInvalidPathChars,
            // is rejected before any disk access.
            if (string.IsNullOrEmpty(path) || path.IndexOfAny(Path.GetInvalidPathChars()) != -1)
            {
                return false;
            }

            // An existing folder is accepted as it is, and nothing is created or changed.
            if (Directory.Exists(path))
            {
                return true;
            }

            try
            {
                // CreateDirectory also creates any missing parent folders. It can still throw for
                // characters that GetInvalidPathChars does not list, or for access problems, and
                // the catch below handles those cases.
                Directory.CreateDirectory(path);
            }
            catch (Exception ex)
            {
                Logger.Write($"Не удалось создать папку, путь {path}", ex);
                // The error has already been logged, so callers only see false and must decide
                // what to do without a usable folder.
                return false;
            }

            return true;
        }
    }
}
