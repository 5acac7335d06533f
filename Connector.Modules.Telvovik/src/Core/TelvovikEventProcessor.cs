using System;
using System.ComponentModel;
using NLog;

namespace Connector.Modules.Telvovik.Core
{
    /// <summary>
    /// Класс для ведения журнала событий.
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// Регистратор событий.
        /// </summary>
        private static readonly NLog.Logger NLogger = LogManager.GetLogger("CourierLogger");

        /// <summary>
        /// Регистратор событий.
        /// </summary>
        private static readonly NLog.Logger NLoggerError = LogManager.GetLogger("CourierLoggerError");

        /// <summary>
        /// Запись в журнал.
        /// </summary>
        /// <param name="str">Текст.</param>
        public static void Write(string str)
        {
            var text = "Evvivo : " + str;
            NLogger.Info(text);
        }

        /// <summary>
        /// Запись ошибки в журнал.
        /// </summary>
        /// <param name="str">Комментарий.</param>
        /// <param name="e">Информация об ошибке.</param>
        public static void Write(string str, Exception e)
        {
            // When str is empty, only the exception message follows the prefix.
            var comment = string.IsNullOrEmpty(str) ? string.Empty : str + " Message: ";
            var error = "Evvivo : " + comment + " " + e.Message;
            // The error is written both to the separate error logger and to the main logger, so
            // the main log holds every message; the full exception, with its stack, goes only to
            // the main logger at Trace level.
            NLoggerError.Error(error);
            NLogger.Error(error);
            NLogger.Trace(e);
        }
    }

    /// <summary>
    /// Подписанты УКД (приказ 736).
    /// </summary>
    public enum Ucd736SignerStatus
    {
        /// <summary>
        /// Работник иной уполномоченной организации.
        /// </summary>
        [Description("Работник иной уполномоченной организации")]
        AuthorizedEntity = 3,

        /// <summary>
        /// Уполномоченное физическое лицо (в том числе индивидуальный предприниматель).
        /// </summary>
        [Description("Уполномоченное физическое лицо (в том числе индивидуальный предприниматель)")]
        AuthorizedIndividual = 4,

        /// <summary>
        /// Работник организации - покупателя.
        /// </summary>
        [Description("Работник организации - покупателя")]
        GoodsBuyer = 5,

        /// <summary>
        /// Работник организации – составителя информации покупателя.
        /// </summary>
        [Description("Работник организации – составителя информации покупателя")]
        BuyerInformationFile = 6,
    }
}
