/*
 * Enumerates the EDI message types the module exchanges. Each member carries two attributes:
 * EnumMember gives the upper-case wire code that data-contract serialization writes and reads, and
 * Description gives a Russian label for display.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace RalleRex.Core
{
    /// <summary>
    /// Member order sets the underlying integers, starting at 0 for Pricat. Inserting a member in
    /// the middle shifts every value after it.
    /// </summary>
    public enum DalnerixDocumentType
    {
        /// <summary>
        /// The serialized form comes from Value, not from the member name. Renaming a member keeps
        /// the wire code unchanged, but editing Value changes it.
        /// </summary>
        [EnumMember(Value = "PRICAT"), Description("Каталог товаров")]
        Pricat,

        [EnumMember(Value = "PARTIN"), Description("Информация об участнике")]
        Partin,

        [EnumMember(Value = "PRODAT"), Description("Данные о продуктах")]
        Prodat,

        [EnumMember(Value = "ORDERS"), Description("Заказ на поставку")]
        Orders,

        [EnumMember(Value = "ORDRSP"), Description("Ответ на заказ/Подтверждение заказа")]
        Ordrsp,

        [EnumMember(Value = "DESADV"), Description("Подтверждение об отгрузке")]
        Desadv,

        [EnumMember(Value = "RECADV"), Description("Уведомление о приемке")]
        Recadv,

        [EnumMember(Value = "DELNOT"), Description("Электронная накладная")]
        Delnot,

        [EnumMember(Value = "RETANN"), Description("Акт на возврат/Уведомление о возврате")]
        Retann,

        [EnumMember(Value = "RETINS"), Description("Документ-инструкция/Инструкция по возврату")]
        Retins,

        [EnumMember(Value = "INVOIC"), Description("Накладная")]
        Invoic,

        [EnumMember(Value = "IFTMIN"), Description("Инструкция перевозчику")]
        Iftmin,

        [EnumMember(Value = "IFTMAN"), Description("Уведомление о прибытии")]
        Iftman,

        [EnumMember(Value = "INSDES"), Description("Инструкция по упаковке")]
        Insdes,

        [EnumMember(Value = "IFTSTA"), Description("Состояние транспортной перевозки")]
        Iftsta,

        [EnumMember(Value = "INVRPT"), Description("Отчет об инвентаризации/о запасах")]
        Invrpt,

        [EnumMember(Value = "SLSRPT"), Description("Отчет о продажах")]
        Slsrpt
    }
}
