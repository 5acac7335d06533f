/*
 * Pairs a document type code with the file-name mask for received documents of that type; the
 * parameterless constructor lets XmlSerializer create it.
 */
namespace RalleRex.Settings
{
    public class DocumentTypeMaskFileName
    {
        public string DocumentTypeCode { get; set; }
        public string Mask { get; set; }

        public DocumentTypeMaskFileName(string documentTypeCode, string mask)
        {
            DocumentTypeCode = documentTypeCode;
            Mask = mask;
        }

        public DocumentTypeMaskFileName()
        {
        }
    }
}
