using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;

namespace Sphere.Shared.Core
{
	/// <summary>
	/// Stores warnings and errors in its own new lists. Result is computed again on each read, so
	/// items added to the public lists later change the status.
	/// </summary>
	public class ValidationResult : IValidationResult
	{
		public ValidationResult() : this(new List<IValidationError>(), new List<IValidationError>())
		{
		}

		public ValidationResult([CanBeNull] IEnumerable<IValidationError> errors) : this(null, errors)
		{
		}

		public ValidationResult([CanBeNull] IEnumerable<IValidationError> warnings, [CanBeNull] IEnumerable<IValidationError> errors)
		{
			// Copies the inputs so that later changes to the caller's sequences have no effect. A
			// null input becomes an empty list.
			Warnings = new List<IValidationError>(warnings ?? Enumerable.Empty<IValidationError>());
			Errors = new List<IValidationError>(errors ?? Enumerable.Empty<IValidationError>());
		}

		/// <summary>
		/// True for both None and Warning.
		/// </summary>
		public bool IsValid => Result != ValidationStatus.Error;

		public ValidationStatus Result
		{
			get
			{
				// Errors take precedence. For example, 1 error with 2 warnings gives Error, and 0
				// errors with 0 warnings gives None.
				if (Errors.Any())
				{
					return ValidationStatus.Error;
				}

				if (!Warnings.Any())
				{
					return ValidationStatus.None;
				}

				return ValidationStatus.Warning;
			}
		}

		/// <summary>
		/// The interface exposes only read-only sequences, while the class exposes the mutable
		/// lists.
		/// </summary>
		IEnumerable<IValidationError> IValidationResult.Warnings => Warnings;

		IEnumerable<IValidationError> IValidationResult.Errors => Errors;

		public List<IValidationError> Warnings { get; }

		public List<IValidationError> Errors { get; }
	}
}
