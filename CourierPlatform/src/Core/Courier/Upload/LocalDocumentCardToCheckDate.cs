/*
 * Reads only the Date element of a DocumentCard XML, so the date can be checked before the full
 * card is deserialized. Any date that is missing, empty or rejected by XmlConvert ends up as
 * default(DateTime), which callers treat as "no valid date".
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace CourierPlatform.Core.Courier.Upload
{
    [Serializable]
    [XmlRoot(Namespace = "", ElementName = "DocumentCard", DataType = "string", IsNullable = true)]
    public class LocalDocumentCardToCheckDate
    {
        /// <summary>
        /// Filled only through DateString. When the Date element is absent, the setter never runs
        /// and this stays default(DateTime).
        /// </summary>
        [XmlIgnore]
        public DateTime Date { get; set; }

        #region Параметры, сериализуемые в XML.
        [XmlElement("Date")]
        public string DateString
        {
            // Only the setter carries data. Reading this property always gives an empty string.
            get => string.Empty;
            set
            {
                try
                {
                    // Unspecified mode keeps the parsed value as written, with no time-zone
                    // conversion.
                    Date = !string.IsNullOrEmpty(value) ? XmlConvert.ToDateTime(value, XmlDateTimeSerializationMode.Unspecified) : new DateTime();
                }
                catch (Exception e)
                {
                    Logger.Error("Не удалось десериализовать дату. Неверный формат даты [" + value + "] для документа.", e, true);
                    // After a format error the date is reset rather than rethrown, so parsing of
                    // the rest of the card continues.
                    Date = new DateTime();
                }
            }
        }
        #endregion Параметры, сериализуемые в XML.
    }
}
