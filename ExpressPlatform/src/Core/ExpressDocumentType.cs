/*
 * Lists the EDI document types the platform knows. Each member carries two labels: EnumMember
 * gives the upper-case code used when the enum goes through data-contract style serializers, and
 * Description gives a Russian display name. Member names are CamelCase forms of those codes, so
 * the code, not the C# name, is what travels on the wire.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace ExpressPlatform.Core
{
    /// <summary>
    /// No member has an explicit value, so each takes its position: Document is 0, Orders 1, Ordrsp
    /// 2 and so on. Inserting or reordering members shifts every later value that may already be
    /// stored as a number.
    /// </summary>
    public enum ExpressDocumentType
    {
        /// <summary>
        /// The generic type, labelled simply as a document rather than as a specific message kind.
        /// </summary>
        [EnumMember(Value = "DOCUMENT")] 
        [Description("Документ")]
        Document,
        [EnumMember(Value = "ORDERS")] 
        [Description("Заказ")]
        Orders,
        [EnumMember(Value = "ORDRSP")] 
        [Description("Ответ на заказ")]
        Ordrsp,
        [EnumMember(Value = "PRICAT")] 
        [Description("Каталог товаров")]
        Pricat,
        [EnumMember(Value = "SLSRPT")] 
        [Description("Отчет о продажах")]
        Slsrpt,
        [EnumMember(Value = "INVRPT")] 
        [Description("Отчет об остатках")]
        Invrpt,
        /// <summary>
        /// Codes with an underscore, such as ORDER_ACC, map to names without one, so parsing by
        /// member name and parsing by code give different results.
        /// </summary>
        [EnumMember(Value = "ORDER_ACC")] 
        [Description("Подтверждение заказа")]
        OrderAcc,
        /// <summary>
        /// Invoic and InvoicBill share the display name meaning financial documents, so looking up
        /// a member by its Description is ambiguous.
        /// </summary>
        [EnumMember(Value = "INVOIC")] 
        [Description("Финансовые документы")]
        Invoic,
        [EnumMember(Value = "RECADV")] 
        [Description("Уведомление о приемке")]
        Recadv,
        /// <summary>
        /// Aktsv and Coacsu both carry the label for a reconciliation act; only the code tells them
        /// apart.
        /// </summary>
        [EnumMember(Value = "AKTSV")] 
        [Description("Акт сверки")]
        Aktsv,
        [EnumMember(Value = "ECONRP")] 
        [Description("Выписка")]
        Econrp,
        [EnumMember(Value = "DESADV")] 
        [Description("Уведомление об отгрузке")]
        Desadv,
        [EnumMember(Value = "INVOIC_BILL")] 
        [Description("Финансовые документы")]
        InvoicBill,
        /// <summary>
        /// Labelled invoice/UPD, distinct from Sf (invoice) and InvoicCsf (corrective invoice).
        /// </summary>
        [EnumMember(Value = "INVOIC_SF")] 
        [Description("Счет-фактура/УПД")]
        InvoicSf,
        [EnumMember(Value = "ORDER_PRP")] 
        [Description("Заказ-предложение")]
        OrderPrp,
        [EnumMember(Value = "ORDER_PLN")] 
        [Description("Плановый заказ")]
        OrderPln,
        [EnumMember(Value = "ORDRSP_VMI")] 
        [Description("VMI заказ")]
        OrdrspVmi,
        [EnumMember(Value = "APERAK")] 
        [Description("Статусное сообщение")]
        Aperak,
        [EnumMember(Value = "PRODAT")] 
        [Description("Товарная матрица")]
        Prodat,
        [EnumMember(Value = "WAYBILL")] 
        [Description("Товарная накладная")]
        Waybill,
        [EnumMember(Value = "SF")] 
        [Description("Счет-фактура")]
        Sf,
        [EnumMember(Value = "BILL")] 
        [Description("Счет")]
        Bill,
        [EnumMember(Value = "ACTFNS")] 
        [Description("Акт о выполнении работ")]
        Actfns,
        [EnumMember(Value = "RETANN")] 
        [Description("Уведомление о возврате")]
        Retann,
        [EnumMember(Value = "ALCDES")] 
        [Description("Уведомление (алкоголь)")]
        Alcdes,
        [EnumMember(Value = "PARTIN")] 
        [Description("Места доставки")]
        Partin,
        [EnumMember(Value = "DISCAT")] 
        [Description("Каталог скидок")]
        Discat,
        [EnumMember(Value = "SLPLAN")] 
        [Description("План продаж")]
        Slplan,
        [EnumMember(Value = "PROINQ")] 
        [Description("Заявка на продукцию")]
        Proinq,
        /// <summary>
        /// Retrec and Retdes are labelled as the return-flow counterparts of Recadv and Desadv.
        /// </summary>
        [EnumMember(Value = "RETREC")] 
        [Description("Уведомление о приемке(обр)")]
        Retrec,
        [EnumMember(Value = "RETDES")] 
        [Description("Уведомление об отгрузке (о)")]
        Retdes,
        [EnumMember(Value = "ASSORT")] 
        [Description("Ассортимент")]
        Assort,
        [EnumMember(Value = "DELFOR")] 
        [Description("График поставок")]
        Delfor,
        [EnumMember(Value = "DELPRP")] 
        [Description("Предложение по графикам")]
        Delprp,
        [EnumMember(Value = "DELRSP")] 
        [Description("Подтверждение по графикам")]
        Delrsp,
        [EnumMember(Value = "IFCSUM")] 
        [Description("Обновление номеров транспортных средств")]
        Ifcsum,
        [EnumMember(Value = "INVOIC_CSF")] 
        [Description("Корректировочная СФ")]
        InvoicCsf,
        [EnumMember(Value = "INSDES")] 
        [Description("Инструкция по упаковке")]
        Insdes,
        [EnumMember(Value = "COACSU")] 
        [Description("Акт сверки")]
        Coacsu,
        [EnumMember(Value = "SLSFCT")] 
        [Description("Прогноз продаж")]
        Slsfct,
        [EnumMember(Value = "LOGSET")] 
        [Description("Условия поставки")]
        Logset,
        /// <summary>
        /// Labelled as a delivery schedule to a distribution centre, a variant of Delfor with its
        /// own code.
        /// </summary>
        [EnumMember(Value = "DELFOR_RC")] 
        [Description("График поставок на РЦ")]
        DelforRc,
        [EnumMember(Value = "DESADV_ASN")] 
        [Description("Уведомление о приходе на склад")]
        DesadvAsn,
        [EnumMember(Value = "HANMOV")] 
        [Description("Инструкция об обработке товара")]
        Hanmov,
        [EnumMember(Value = "INSDES_PACKAGE")] 
        [Description("Пакет инструкций по упаковке")]
        InsdesPackage,
        [EnumMember(Value = "IFTMAN")] 
        [Description("Уведомление о прибытии")]
        Iftman,
        [EnumMember(Value = "ORDCHG")] 
        [Description("Запрос на изменение заказа")]
        Ordchg,
        /// <summary>
        /// This is the last member, so it has the highest value; new types appended after it leave
        /// existing numbers unchanged.
        /// </summary>
        [EnumMember(Value = "RETINS")] 
        [Description("Инструкция по возврату")]
        Retins
    }
}
