/*
 * Folder settings for unstructured upload by file name. The class adds a file-name mask and a date
 * format to the path and signature flag inherited from DocExchangeCfg.
 */
using System;
using System.Xml.Serialization;

namespace Connector.Common.Settings
{
    /// <summary>
    /// Данные о папках.
    /// </summary>
    public class Folder : DocExchangeCfg
    {
        public static readonly string PathView = "Обзор...";

        /// <summary>
        /// Маска пути для сохранения\чтения файлов.
        /// </summary>
        public string Mask { get; set; } = DefaultMask;

        /// <summary>
        /// Формат даты
        /// </summary>
        public string FormatDate { get; set; } = "ddMMyyyy";

        /// <summary>
        /// Builds the default mask "{ReceiverId}__{Number}__{Date}__{TypeCode}" from enum names and
        /// the "__" delimiter. Static fields are initialized before any instance, so the Mask
        /// initializer above can use this field even though it is declared later.
        /// </summary>
        public static readonly string DefaultMask = $"{{{NotStructMask.ReceiverId}}}{NotStructByNameCfg.Delimiter}" +
                                                    $"{{{NotStructMask.Number}}}{NotStructByNameCfg.Delimiter}" +
                                                    $"{{{NotStructMask.Date}}}{NotStructByNameCfg.Delimiter}" +
                                                    $"{{{NotStructMask.TypeCode}}}";
    }
}
