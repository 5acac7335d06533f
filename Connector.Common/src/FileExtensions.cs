/*
 * Shared file extension constants, each with its leading dot, plus a helper that turns an
 * extension into a directory search pattern.
 */
namespace Connector.Common
{
    public static class FileExtensions
    {
        public const string Xml = ".xml";

        public const string Dll = ".dll";

        public const string Zip = ".zip";

        public const string Json = ".json";

        public const string Txt = ".txt";

        public const string Sgn = ".sgn";

        public const string P7s = ".p7s";

        public const string Config = ".config";

        public const string Msi = ".msi";

        public const string Xls = ".xls";

        public const string Xlsx = ".xlsx";

        public const string Htm = ".htm";

        public const string Pdf = ".pdf";

        public static string GetSearchPatternByFileExtension(string fileExtension)
        {
            // Null or empty input matches every file.
            if (string.IsNullOrEmpty(fileExtension))
                return "*";

            // Asterisks and dots are stripped before "*." is added, so ".xml", "*.xml" and "xml"
            // all yield "*.xml".
            return "*." + fileExtension.Replace("*", string.Empty).Replace(".", string.Empty);
        }
    }
}
