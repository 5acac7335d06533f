/*
 * Writes module messages through two named NLog loggers, prefixing each with a fixed label.
 */
using NLog;
using System;

namespace Connector.Modules.PelroRo.Core
{
	public class Logger : ILogger
	{
		private static readonly NLog.Logger NLogger = LogManager.GetLogger("CourierLogger");
		private static readonly NLog.Logger NLoggerError = LogManager.GetLogger("CourierLoggerError");

		public void Write(string message, Exception exception = null)
		{
			// A null message becomes empty so that the prefix is still written.
			if (message == null)
			{
				message = string.Empty;
			}
			if (exception == null)
			{
				message = $"{"Леруа Мерлен : "}{message}";
				NLogger.Info(message);
				return;
			}
			// With an exception, the message goes to both loggers at error level and the exception
			// itself to the main logger at trace level.
			message = $"{"Леруа Мерлен : "}{message}{" Message: "}{exception.Message}";
			NLoggerError.Error(message);
			NLogger.Error(message);
			NLogger.Trace(exception);
		}
	}
}
