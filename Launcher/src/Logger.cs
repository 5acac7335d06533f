using NLog;

namespace Launcher
{
    /// <summary>
    /// Writes all launcher messages through the NLog logger named "LauncherLogger".
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// Метод записи в лог.
        /// </summary>
        /// <param name="str">Сообщение.</param>
        public static void Write(string str)
        {
            NLogger.Info(str);
        }

        /// <summary>
        /// Метод записи Exception в лог.
        /// </summary>
        /// <param name="str">Сообщение.</param>
        /// <param name="e">Exception.</param>
        public static void Write(string str, System.Exception e)
        {
            // The caller's text is joined directly to the exception message with no separator, so
            // callers end their text with a space or punctuation.
            if (string.IsNullOrEmpty(str))
            {
                NLogger.Error(e.Message);
            }
            else
            {
                NLogger.Error(str + e.Message);
            }

            // The full exception, including its stack trace, goes only to the Trace level.
            NLogger.Trace(e);
        }
        
        private static readonly NLog.Logger NLogger = LogManager.GetLogger("LauncherLogger");
    }
}
