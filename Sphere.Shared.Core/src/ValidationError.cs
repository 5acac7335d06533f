namespace Sphere.Shared.Core
{
    /// <summary>
    /// Pairs a message with an optional property name and code. ErrorCode is only ever set through
    /// its setter, and ToString returns just the message.
    /// </summary>
    public class ValidationError : IValidationError
    {
        public ValidationError()
        {
        }

        public ValidationError(string propertyName, string error)
        {
            PropertyName = propertyName;
            ErrorMessage = error;
        }

        public string PropertyName { get; set; }
        public string ErrorMessage { get; set; }
        public string ErrorCode { get; set; }

        public override string ToString() => ErrorMessage;
    }
}
