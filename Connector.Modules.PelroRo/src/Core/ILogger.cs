/*
 * Logging contract taking a message and an optional exception.
 */
using System;

namespace Connector.Modules.PelroRo.Core
{
	public interface ILogger
	{
		void Write(string message, Exception exception = null);
	}
}
