using System.Collections.Generic;
using System.Xml.Serialization;

namespace Connector.Common.Settings
{
    /// <summary>
    /// Фильтр типа сертификатов.
    /// </summary>
    public class TypeCfg
    {
        /// <summary>
        /// Включение
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Известить об отправленных документах типа УПД.
        /// </summary>
        public bool UpdInvoice { get; set; }

        /// <summary>
        /// Известить об отправленных документах типа Информации об УПД.
        /// </summary>
        public bool UpdInfo { get; set; }

        /// <summary>
        /// Известить об отправленных документах типа УПД и информации об УПД.
        /// </summary>
        public bool UpdInvoiceInfo { get; set; }

        /// <summary>
        /// Известить об отправленных документах типа УКД.
        /// </summary>
        public bool UcdInvoice { get; set; }

        /// <summary>
        /// Известить об отправленных документах типа Информации об Дополнениии.
        /// </summary>
        public bool UcdDic { get; set; }

        /// <summary>
        /// Известить об отправленных документах типа УКД и информации об Дополнении.
        /// </summary>
        public bool UcdInvoiceDic { get; set; }

        /// <summary>
        /// Вернуть по типу.
        /// </summary>
        [XmlArrayItem("DocumentTypeCode")]
        public List<string> DocumentType { get; set; } = new List<string>();
    }
}
