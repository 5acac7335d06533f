/*
 * Exception for internal program failures. Every constructor leads to the one that takes an inner
 * exception and a message, and the format overloads fill the message using the invariant culture.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace Sphere.Shared.Core.Exceptions
{
	/// <summary>
	/// Presents runtime exception that is thrown because of inner program issue.
	/// </summary>
	[Serializable]
	public class InternalException : Exception
	{
		#region Construction

		public InternalException(Exception innerException, string message) : base(message, innerException)
		{
		}

		/// <summary>
		/// Casting null to Exception selects the two-argument constructor rather than the format
		/// overload with a string and a params array.
		/// </summary>
		public InternalException() : this((Exception)null, null)
		{
		}

		public InternalException(string message) : this(null, message)
		{
		}

		[StringFormatMethod("format")]
		public InternalException(Exception innerException, string format, params object[] args)
			: this(innerException, string.Format(CultureInfo.InvariantCulture, format, args))
		{
		}

		[StringFormatMethod("format")]
		public InternalException(string format, params object[] args) : this(string.Format(CultureInfo.InvariantCulture, format, args))
		{
		}

		protected InternalException([NotNull] SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		#endregion
	}
}
