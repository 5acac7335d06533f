/*
 * Moves a file to a new path without overwriting an existing one, logs the outcome through the
 * module Logger, and returns the path actually used, or an empty string when the source is missing
 * or the move throws.
 */
namespace Connector.Modules.SignBuyerTitleModule.Core
{
    using Connector.Common;
    using System;
    using System.IO;

    public static class Helper
    {
        #region move file

        /// <summary>
        /// Errors are logged whatever writeMoveLog says; the flag only adds an info entry after a
        /// successful move.
        /// </summary>
        public static string MoveFile(string fullFileName, string newFullFileName, bool writeMoveLog = false)
        {
            try
            {
                if (!File.Exists(fullFileName))
                {
                    Logger.Error($"Ошибка перемещения файла [{fullFileName}]. Файл не существует.");
                    return string.Empty;
                }

                // From here on, the path returned by this call is the one moved to and handed
                // back, so callers should use the return value rather than the path they passed
                // in.
                newFullFileName = CommonHelper.GetFreeFileName(newFullFileName);

                // GetFreeFileName has created the target folder if it was missing. A failure
                // ends in the catch below.
                File.Move(fullFileName, newFullFileName);

                if (writeMoveLog)
                {
                    Logger.Write($"Файл [{fullFileName}] перемещен. Новое расположение [{newFullFileName}].");
                }
            }
            catch (Exception ex)
            {
                Logger.Error($"Ошибка перемещения файла [{fullFileName}]. Файл не перемещен по новому пути [{newFullFileName}].", ex);
                return string.Empty;
            }

            return newFullFileName;
        }

        #endregion
    }
}
