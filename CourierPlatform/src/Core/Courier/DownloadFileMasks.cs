/*
 * Holds a set of file-name masks for the download kinds, plus static checks that a mask contains
 * the placeholder tokens it needs. Each check logs a message and returns it through an out
 * parameter when it fails; the download modules stop processing when a check returns false.
 */
namespace CourierPlatform.Core.Courier
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class DownloadFileMasks
    {
        /// <summary>
        /// Text that names each mask kind in error messages. Callers in this code pass equal string
        /// literals instead of these constants.
        /// </summary>
        public const string DocumentFileMaskText = "маска документа";
        public const string PdfFileMaskText = "маска печатной формы";
        public const string ProtocolFileMaskText = "маска протокола";
        public const string TicketFileMaskText = "маска квитанции";
        public const string TransportTicketMaskText = "маска транспортной квитанции";
        public const string TechnologicalTicketMaskText = "маска технологической квитанции";

        /// <summary>
        /// Builds a new list on every access, so a caller that changes it affects nothing else.
        /// </summary>
        public static List<string> RequiredMaskElements => new List<string>()
        {
            "{id}",
            "{OriginalName}"
        };

        public string DocumentMask { get; set; }
        public string PdfMask { get; set; }
        public string ProtocolMask { get; set; }
        public string TicketMask { get; set; }
        public string TransportTicketMask { get; set; }
        public string TechnologicalTicketMask { get; set; }

        /// <summary>
        /// Passes when the mask contains at least one required token. string.Contains compares
        /// ordinally and is case-sensitive, so "{Number}_{id}.xml" passes, while
        /// "{Number}_{ID}.xml" and "{Number}.xml" fail.
        /// </summary>
        public static bool CheckRequiredMaskElements(string mask, string descriptionMask, out string errorMessage)
        {
            errorMessage = null;
            if (RequiredMaskElements.Any(mask.Contains))
            {
                return true;
            }

            // The error text lists the tokens separated by commas, for example
            // "{id},{OriginalName}".
            errorMessage = $"Неверно задана {descriptionMask}. Маска должна содержать хотя бы один элемент: {string.Join(",", RequiredMaskElements)}.";
            Logger.Write(errorMessage);
            return false;
        }

        public static bool CheckRequiredTransportTicketMaskElement(string mask, string descriptionMask, out string errorMessage)
        {
            errorMessage = null;
            // The check is an exact, case-sensitive match for this single token.
            if (mask.Contains("{TransportPackageIdInternal}"))
            {
                return true;
            }

            // The doubled braces in the interpolated string produce the literal text
            // {TransportPackageIdInternal}.
            errorMessage = $"Неверно задана {descriptionMask}. Маска должна содержать элемент: {{TransportPackageIdInternal}}.";
            Logger.Write(errorMessage);
            return false;
        }

        public static bool CheckRequiredTechnologicalTicketMaskElement(string mask, string descriptionMask, out string errorMessage)
        {
            errorMessage = null;
            if (mask.Contains("{TechnologicalTicketId}"))
            {
                return true;
            }

            errorMessage = $"Неверно задана {descriptionMask}. Маска должна содержать элемент: {{TechnologicalTicketId}}.";
            Logger.Write(errorMessage);
            return false;
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy. Every property here is an immutable string, so the
        /// copy does not share any state that can change.
        /// </summary>
        public DownloadFileMasks DeepClone()
        {
            return (DownloadFileMasks)MemberwiseClone();
        }
    }
}
