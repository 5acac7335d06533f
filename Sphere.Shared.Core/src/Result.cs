/*
 * Builds validation results through static factories. Success passes no warnings or errors, so
 * Result is None. Error builds a single message with a null property name, or with the given one.
 * Warning keeps the value while adding warnings, so IsValid stays true. ErrorCode is a separate
 * settable tag, which ResultExtensions.WithErrorCode sets fluently.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

namespace Sphere.Shared.Core
{
    public class Result : ValidationResult, IResult
    {
        public Result([CanBeNull] IEnumerable<IValidationError> errors) :
            this(null, errors)
        {
        }

        public Result([CanBeNull] IEnumerable<IValidationError> warnings, [CanBeNull] IEnumerable<IValidationError> errors) :
            base(warnings, errors)
        {
        }

        /// <summary>
        /// Not set by any constructor or factory here; it stays null unless assigned or set through
        /// WithErrorCode.
        /// </summary>
        public string ErrorCode { get; set; }

        public static Result Success() => new Result((IEnumerable<IValidationError>)null, null);

        public static Result<TValue> Success<TValue>(TValue value) => new Result<TValue>(value, null, null);

        public static Result Error(string error) => new Result(new[]{new ValidationError(null, error)});

        public static Result<TValue> Error<TValue>(string error)
        {
            return Error<TValue>(new[]{new ValidationError(null, error)});
        }

        public static Result<TValue> Error<TValue>(string propertyName, string error)
        {
            return Error<TValue>(new[] { new ValidationError(propertyName, error) });
        }

        /// <summary>
        /// The value is default, for example null for reference types or 0 for int, because an
        /// error result carries no meaningful value.
        /// </summary>
        public static Result<TValue> Error<TValue>(IEnumerable<IValidationError> errors) => new Result<TValue>(default, null, errors);

        public static Result<TValue> Warning<TValue>(TValue value, string warning) => 
            Warning(value, new[]{new ValidationError(null, warning)});

        public static Result<TValue> Warning<TValue>(TValue value, string propertyName, string warning) =>
            Warning(value, new[]{new ValidationError(propertyName, warning)});

        /// <summary>
        /// With an empty warnings sequence this behaves like Success(value): Result is None.
        /// </summary>
        public static Result<TValue> Warning<TValue>(TValue value, IEnumerable<IValidationError> warnings) => 
            new Result<TValue>(value, warnings, null);
    }

    public static class ResultExtensions
    {
        /// <summary>
        /// Sets ErrorCode on the given instance and returns it, so it chains after a factory call,
        /// e.g. Result.Error&lt;int&gt;("x").WithErrorCode("E1").
        /// </summary>
        public static T WithErrorCode<T>(this T result, string errorCode) where T : IResult
        {
            result.ErrorCode = errorCode;

            return result;
        }
    }
}
