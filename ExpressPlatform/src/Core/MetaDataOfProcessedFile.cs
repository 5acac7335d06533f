/*
 * Pairs a processed file's full path with its document tracking id.
 */
namespace ExpressPlatform.Core
{
    public class MetaDataOfProcessedFile
    {
        public string TrackingId { get; set; }
        public string FullFileName { get; set; }// имя файла
    }
}
