using System.Collections.Generic;
using JetBrains.Annotations;

namespace Sphere.Shared.Core
{
    /// <summary>
    /// Adds a carried Value to Result. The base constructor copies the warning and error sequences,
    /// treating null as empty.
    /// </summary>
    public class Result<TValue> : Result, IResult<TValue>
    {
        public Result(
            TValue value, 
            [CanBeNull] IEnumerable<IValidationError> warnings, 
            [CanBeNull] IEnumerable<IValidationError> errors) : 
            base(warnings, errors)
        {
            Value = value;
        }

        /// <summary>
        /// Read-only. Error factories set it to default(TValue), so read it only when IsValid
        /// holds.
        /// </summary>
        public TValue Value { get; }
    }
}
