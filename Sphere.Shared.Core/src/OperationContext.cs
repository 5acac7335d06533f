using System;
using System.Globalization;
using JetBrains.Annotations;

namespace Sphere.Shared.Core
{
	/// <summary>
	/// Holds the identifiers for one operation. OperationId and TransactionId each start as a fresh
	/// GUID in "N" format (32 hex digits, no hyphens); ParentTransactionId starts as null.
	/// </summary>
	public class OperationContext : IOperationContext
	{
		public string ParentTransactionId { get; set; }

		/// <summary>
		/// Replaces only the transaction pair. OperationId keeps its generated value.
		/// </summary>
		public void SetContext(string transactionId, string parentTransactionId)
		{
			TransactionId = transactionId;
			ParentTransactionId = parentTransactionId;
		}

		public string OperationId { get; set; } =
			Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture);

		public string TransactionId { get; set; } =
			Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture);
	}
}
