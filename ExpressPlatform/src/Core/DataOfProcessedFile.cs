/*
 * Holds a tracking identifier together with a file's full name, both as settable properties with
 * no validation.
 */
namespace ExpressPlatform.Core
{
    public class DataOfProcessedFile
    {
        public string TrackingId { get; set; }
        public string FileFullName { get; set; }
    }
}
