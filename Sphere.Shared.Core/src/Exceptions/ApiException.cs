/*
 * Extends EdsException with an HTTP status code, stored as an int. The constructor overloads
 * accept an int or an HttpStatusCode, an existing EdsException, or a format string with arguments.
 * All of them lead to the first constructor, which passes the inner exception, error number and
 * message to the base and stores the status.
 */
using System;
using System.Globalization;
using System.Net;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Sphere.Shared.Core.Exceptions
{
	[Serializable]
	[PublicAPI]
	public class ApiException : EdsException
	{
		#region Construction

		public ApiException(Exception innerException, int httpStatusCode, string errorNumber, string message) : base(innerException, errorNumber, message)
			=> this.HttpStatusCode = httpStatusCode;

		public ApiException(Exception innerException, HttpStatusCode httpStatusCode, string errorNumber, string message) : this(innerException, (int)httpStatusCode, errorNumber, message)
		{
		}

		/// <summary>
		/// The wrapped exception becomes the inner exception and supplies its ErrorNumber and
		/// ErrorText; a null exception gives null for both.
		/// </summary>
		public ApiException(EdsException exception, int httpStatusCode) : this(exception, httpStatusCode, exception?.ErrorNumber, exception?.ErrorText)
		{
		}

		public ApiException(EdsException exception, HttpStatusCode httpStatusCode) : this(exception, httpStatusCode, exception?.ErrorNumber, exception?.ErrorText)
		{
		}

		/// <summary>
		/// Format strings are filled with the invariant culture, so numbers and dates in messages
		/// do not depend on the current thread culture.
		/// </summary>
		[StringFormatMethod("format")]
		public ApiException(Exception innerException, int httpStatusCode, string errorNumber, string format, params object[] args)
			: this(innerException, httpStatusCode, errorNumber, string.Format(CultureInfo.InvariantCulture, format, args))
		{
		}

		[StringFormatMethod("format")]
		public ApiException(Exception innerException, HttpStatusCode httpStatusCode, string errorNumber, string format, params object[] args)
			: this(innerException, (int)httpStatusCode, errorNumber, string.Format(CultureInfo.InvariantCulture, format, args))
		{
		}

		[StringFormatMethod("format")]
		public ApiException(int httpStatusCode, string errorNumber, string format, params object[] args)
			: this(null, httpStatusCode, errorNumber, string.Format(CultureInfo.InvariantCulture, format, args))
		{
		}

		[StringFormatMethod("format")]
		public ApiException(HttpStatusCode httpStatusCode, string errorNumber, string format, params object[] args)
			: this((int)httpStatusCode, errorNumber, string.Format(CultureInfo.InvariantCulture, format, args))
		{
		}


		public ApiException(int httpStatusCode, string errorNumber, string message) : this(null, httpStatusCode, errorNumber, message)
		{
		}

		public ApiException(HttpStatusCode httpStatusCode, string errorNumber, string message) : this((int)httpStatusCode, errorNumber, message)
		{
		}

		/// <summary>
		/// Without a status code, the exception defaults to 400 Bad Request.
		/// </summary>
		public ApiException(string errorNumber, string message) : this(System.Net.HttpStatusCode.BadRequest, errorNumber, message)
		{
		}

		protected ApiException([NotNull] SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			Ensure.NotNull(info, "info");
			// The status is read back from the "HttpStatusCode" entry written by GetObjectData.
			// The property's backing field is NonSerialized, so this pair is the only way the
			// status survives serialization.
			this.HttpStatusCode = info.GetInt32("HttpStatusCode");
		}

		#endregion Construction

		/// <summary>
		/// Gets the <see cref="int"/> value that defines HTTP status code for this exception.
		/// </summary>
		[field: NonSerialized]
		public int HttpStatusCode { get; }

		#region ISerializable

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			// Must use the same entry name that the serialization constructor reads.
			info.AddValue("HttpStatusCode", this.HttpStatusCode);
		}

		#endregion
	}
}
