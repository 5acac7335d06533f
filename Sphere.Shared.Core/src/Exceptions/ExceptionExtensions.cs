using System;
using System.Collections.Generic;

namespace Sphere.Shared.Core.Exceptions
{
	/// <summary>
	/// Contains extensions for <see cref="Exception"/>.
	/// </summary>
	public static class ExceptionExtensions
	{
		/// <summary>
		/// Adds key and value to exception's <see cref="Exception.Data"/>.
		/// </summary>
		/// <param name="exception">The <see cref="Exception"/> that extends.</param>
		/// <param name="key">The key of the element to add.</param>
		/// <param name="value">The value of the element to add.</param>
		/// <returns>The <see cref="Exception"/> for chaining.</returns>
		[NotNull]
		public static Exception Add([NotNull] this Exception exception, [NotNull] object key, object value)
		{
			Ensure.NotNull(exception, "exception");
			Ensure.NotNull(key, "key");

			// Data.Add throws on a duplicate key instead of overwriting it.
			exception.Data.Add(key, value);
			return exception;
		}

		/// <summary>
		/// Adds pairs of key and value to exception's <see cref="Exception.Data"/>.
		/// </summary>
		/// <typeparam name="TK">The type of exception key.</typeparam>
		/// <typeparam name="TV">The type of exception value.</typeparam>
		/// <param name="exception">The <see cref="Exception"/> that extends.</param>
		/// <param name="values">The sequence of pairs.</param>
		/// <returns>The <see cref="Exception"/> for chaining.</returns>
		public static Exception Add<TK, TV>(this Exception exception, [NotNull] IEnumerable<KeyValuePair<TK, TV>> values)
		{
			Ensure.NotNull(exception, "exception");
			Ensure.NotNull(values, "values");

			// A duplicate key throws partway through, leaving the earlier pairs already added.
			foreach (var pair in values)
			{
				exception.Data.Add(pair.Key, pair.Value);
			}

			return exception;
		}
	}
}
