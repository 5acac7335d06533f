using Syletro.Eds.Core;
using System.Xml.Serialization;

namespace Connector.Modules.Valrolia.ExternalSetting
{
    /// <summary>
    /// Внешние параметры для формирования подписывающих файлов .sig
    /// </summary>
    [XmlType(AnonymousType = true)]
    public class WarrantUpd
    {
        /// <summary>
        /// Название файла .upd
        /// Должны задаваться теми модулями, которые упаковывают исходный xml в другие форматы (например PDF),
        /// в ином случае берется OriginalFileName xml документа
        /// </summary>
        public string NameUPD { get; set; }
        /// <summary>
        /// Имя файла то которого формируется машиночитаемая доверенность
        /// </summary>
        public string NameUCD { get; set; }
        /// <summary>
        /// Подписывающий, обладающий полномочиями на подписание Бухгалтерских документов, обязательно заполнение не менее одного из трех полей
        /// </summary>
        public Signer Signer { get; set; }
        /// <summary>
        /// Список доверенных лиц
        /// </summary>
        public WarrantList WarrantList { get; set; }
    }

    /// <summary>
    /// With no serialization attributes, each property becomes a child element named exactly after
    /// the property. Renaming a property therefore changes the XML. The Signer element name comes
    /// from the WarrantUpd property that holds it.
    /// </summary>
    public class Signer
    {
        /// <summary>
        /// Тип подписывающего
        /// </summary>
        public SignerType SignerType { get; set; }
        /// <summary>
        /// Область полномочий по подписанию
        /// </summary>
        public string SignerAreaOfAuthority { get; set; }
        /// <summary>
        /// Статус подписывающего лица
        /// </summary>
        public string SignerStatus { get; set; }
    }
}
