/*
 * Holds the document format codes as string constants, with alias names that point at the same
 * values, and offers code sets and plain string-equality checks over them.
 */
using System.Collections.Generic;

namespace Connector.Common.Core
{
    public static class KndFormatCode
    {
        public const string Ucd = "1115127";
        public const string Ucd736 = "1115133";
        public const string Upd = "1115125";
        public const string Upd820 = "1115131";
        public const string PriRasx = "1175014";
        // Names of the upload code: Upd/Ukd carry СвСчФакт, UpdCorrect/UkdCorrect carry СвКСчФ.
        public const string Ukd = Upd820;
        public const string UpdCorrect = Ucd;
        public const string UkdCorrect = Ucd736;

        /// <summary>
        /// Returns a new set on each call, so callers such as GetAllKndToUploadStruct can add to it
        /// without changing what other callers get.
        /// </summary>
        public static HashSet<string> GetAllFormatCode()
        {
            return new HashSet<string>() { Ucd, Ucd736, Upd, Upd820, PriRasx };
        }

        /// <summary>
        /// Codes accepted for structured upload: the format codes above and 1110332.
        /// </summary>
        public static HashSet<string> GetAllKndToUploadStruct()
        {
            var result = GetAllFormatCode();
            result.Add("1110332");
            return result;
        }

        /// <summary>
        /// Null or unknown codes give false; e.g. IsUpdOrUcd(Ucd736) fails IsUpd, then passes
        /// IsUcd.
        /// </summary>
        public static bool IsUcd(string knd) => knd == Ucd || knd == Ucd736;
        public static bool IsUpd(string knd) => knd == Upd || knd == Upd820;
        public static bool IsUpdOrUcd(string knd) => IsUpd(knd) || IsUcd(knd);
    }
}
