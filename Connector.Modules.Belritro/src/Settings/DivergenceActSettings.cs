/*
 * Divergence-act settings. Adds fixed values for the name delimiter, extension, date format, MIME
 * type and tooltip time, plus an editable file-name mask.
 */
using Connector.Modules.Belritro.Core.Upload;
using System;

namespace Connector.Modules.Belritro.Settings
{
    public class DivergenceActSettings : BaseSettings
    {
        public const string Delimiter = "__";
        public const string Extension = "pdf";
        public const string FormatDate = "ddMMyyyy";
        public const string MimeType = @"OctetStream";
        public const int VisibleTime = 5000;

        /// <summary>
        /// Each {{{X}}} emits X's value in single braces, so a placeholder value P becomes {P}. The
        /// seven placeholders are joined by six "__" delimiters.
        /// </summary>
        private static readonly string DefaultMask = $"{{{NotStructMask.Inn}}}{Delimiter}" +
                                                     $"{{{NotStructMask.Kpp}}}{Delimiter}" +
                                                     $"{{{NotStructMask.TypeCode}}}{Delimiter}" +
                                                     $"{{{NotStructMask.UpdNumber}}}{Delimiter}" +
                                                     $"{{{NotStructMask.UpdDate}}}{Delimiter}" +
                                                     $"{{{NotStructMask.Number}}}{Delimiter}" +
                                                     $"{{{NotStructMask.Date}}}";

        /// <summary>
        /// New instances start with the default. SettingControl replaces it with the text box
        /// contents unchecked, so an empty mask is possible.
        /// </summary>
        public string Mask { get; set; } = DefaultMask;
    }
}
