/*
 * Writes module messages through NLog: info messages get a prefix, and errors go to a separate
 * error logger and to the main logger, followed by a trace of the exception.
 */
using NLog;
using System;

namespace Connector.Modules.Calmelor.Core
{
	public static class Logger
	{
		private static readonly NLog.Logger NLogger = LogManager.GetLogger("CourierLogger");
		private static readonly NLog.Logger NLoggerError = LogManager.GetLogger("CourierLoggerError");

		public static void Write(string str)
		{
			NLogger.Info("Pelbevel : " + str);
		}

		public static void Write(string str, Exception e)
		{
			string message = String.IsNullOrEmpty(str) ? String.Empty : str + " Message: ";
			NLoggerError.Error(String.IsNullOrEmpty(str) ? e.Message : str + " " + e.Message);
			NLogger.Error("Pelbevel : " + message + " " + e.Message);
			NLogger.Trace(e);
		}
	}
}
