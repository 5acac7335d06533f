/*
 * Declares the shared contracts: validation results holding warnings, errors and a
 * ValidationStatus; results that add an error code and a typed value; byte and string
 * serialization; an operation context; and logging scopes.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Sphere.Shared.Core
{
	public interface IValidationError
	{
		string PropertyName { get; set; }
		string ErrorMessage { get; set; }
		string ErrorCode { get; set; }
	}

	public interface IValidationResult
	{
		IEnumerable<IValidationError> Warnings { get; }
		IEnumerable<IValidationError> Errors { get; }
		bool IsValid { get; }
		ValidationStatus Result { get; }
	}

	public interface IResult : IValidationResult
	{
		string ErrorCode { get; set; }
	}

	/// <summary>
	/// The out modifier makes the interface covariant, so an IResult&lt;string&gt; can be used
	/// where an IResult&lt;object&gt; is expected.
	/// </summary>
	public interface IResult<out TValue> : IResult
	{
		TValue Value { get; }
	}

	public enum ValidationStatus
	{
		None,
		Warning,
		Error
	}

	public interface ISerializableObject
	{
		byte[] Serialize(Encoding encoding = null);
		string SerializeToString();
	}

	public interface IOperationContext
	{
		string OperationId { get; set; }
		string TransactionId { get; set; }
		string ParentTransactionId { get; set; }
		void SetContext(string transactionId, string parentTransactionId);
	}

	public interface ILogger
	{
		IDisposable Scoped((string name, object value)[] items);
	}
}

namespace Sphere.Shared.Core.Configuration
{
	public interface IConfigurationProperties
	{
	}
}
