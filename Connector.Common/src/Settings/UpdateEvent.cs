/*
 * Declares a parameterless, void delegate type for update notifications.
 */
namespace Connector.Common.Settings
{
	public delegate void				UpdateEvent();
}
