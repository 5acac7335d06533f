/*
 * Fixed values for the module: three Russian status phrases, one format code and read-only lookup
 * sets. The sets hold error codes, document folders and document type codes.
 */
using Syletro.Eds.Core;
using System.Collections.Generic;

namespace Connector.Modules.Belritro.Core
{
    /// <summary>
    /// Every member is internal and either const or static readonly, so the values are set once and
    /// shared by the whole assembly.
    /// </summary>
    internal static class BelritroConstants
    {
        internal const string FormatCodeUcd736 = "1115133";
        internal const string AcceptedDisaccordText = "принят с расхождениями";
        internal const string AcceptedNoDisaccordText = "принят без претензий";
        internal const string NotAcceptedText = "не принят";

        /// <summary>
        /// HashSet gives quick membership checks, and string lookups use ordinal, case-sensitive
        /// comparison by default.
        /// </summary>
        internal static readonly HashSet<string> ModuleExpectedExceptions = new HashSet<string> { "ERC-00001", "ERC-00002" };

        internal static readonly HashSet<DocumentFolder> SupportedDocumentFolder = new HashSet<DocumentFolder>
        {
            DocumentFolder.Archive,
            DocumentFolder.ErrorDataArchive,
            DocumentFolder.ErrorFormatArchive
        };

        internal static readonly HashSet<string> SupportedDocumentTypes = new HashSet<string>
        {
            "UPD_SF_DOP",
            "UPD_DOP",
            "UCD_CSF_DIC",
            "UCD_DIC"
        };
    }
}
