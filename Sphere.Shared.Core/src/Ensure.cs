/*
 * Guard that throws ArgumentNullException, naming the parameter, when a value is null.
 */
using System;

namespace Sphere.Shared.Core
{
	public static class Ensure
	{
		public static void NotNull(object value, string paramName)
		{
			if (value == null)
			{
				throw new ArgumentNullException(paramName);
			}
		}
	}
}
