namespace Connector.Modules.SignBuyerTitleModule.Core
{
    #region import

    using System.Xml.Serialization;

    #endregion

    /// <summary>
    /// Карта настроек для формирования исходящего титула
    /// </summary>
    [XmlRoot(ElementName = "BuyerTitleCard")]
    public class BuyerTitleCard
    {
        /// <summary>
        /// Id документа в КУРЬЕРе
        /// </summary>
        [XmlElement(ElementName = "DocumentId")]
        public long DocumentId { get; set; }

        /// <summary>
        /// Имя файла титула
        /// </summary>
        [XmlElement("FileName")]
        public string FileName { get; set; }
    }
}
