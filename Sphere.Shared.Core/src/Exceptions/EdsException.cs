/*
 * Base exception that carries an error number alongside its message. Message puts the number in
 * front, while ErrorText returns the bare message: number "E12" with text "Not found" gives
 * Message "E12: Not found".
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Sphere.Shared.Core.Exceptions
{
	[Serializable]
	public class EdsException : Exception
	{
		#region Construction

		public EdsException(Exception innerException, string errorNumber, string message) : base(message, innerException)
			=> this.ErrorNumber = errorNumber;

		/// <summary>
		/// The cast to Exception selects the three-argument primary constructor instead of the
		/// format overload that takes a string and a params array.
		/// </summary>
		public EdsException() : this((Exception)null, string.Empty, null)
		{
		}

		public EdsException(string errorNumber) : this((Exception)null, errorNumber, null)
		{
		}

		public EdsException(string errorNumber, string message) : this(null, errorNumber, message)
		{
		}

		[StringFormatMethod("format")]
		public EdsException(Exception innerException, string errorNumber, string format, params object[] args)
			: this(innerException, errorNumber, string.Format(CultureInfo.InvariantCulture, format, args))
		{
		}

		[StringFormatMethod("format")]
		public EdsException(string errorNumber, string format, params object[] args)
			: this(errorNumber, string.Format(CultureInfo.InvariantCulture, format, args))
		{
		}

		protected EdsException([NotNull] SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			Ensure.NotNull(info, "info");
			// Restores the error number from the "ErrorNumber" entry added in GetObjectData, since
			// its backing field is NonSerialized.
			this.ErrorNumber = info.GetString("ErrorNumber");
		}

		#endregion

		[field: NonSerialized]
		public string ErrorNumber { get; }

		/// <summary>
		/// Reads base.Message so the error number prefix is left out.
		/// </summary>
		public string ErrorText => base.Message;

		#region ISerializable

		public override string Message => this.ErrorNumber + ": " + base.Message;

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("ErrorNumber", this.ErrorNumber);
		}

		#endregion
	}
}
