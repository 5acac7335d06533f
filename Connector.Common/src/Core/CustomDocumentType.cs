/*
 * Defines the fixed set of document kinds the connector handles. Each member pairs an int value, a
 * Russian title in System.ComponentModel's DescriptionAttribute and, except All, an exchange code
 * in EnumMemberAttribute. The attributes are metadata only and take effect when something reads
 * them by reflection, such as a serializer that honours EnumMember or a helper that fetches the
 * Description. A member has three separate identities: its name, its number and its code. A lookup
 * must use the one the value was written with: Enum.Parse matches names, a cast matches numbers,
 * and only an EnumMember-aware reader matches codes.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Connector.Common.Core
{
    /// <summary>
    /// Every member carries a Description attribute with the Russian title shown to users, and all
    /// but All carry an EnumMember value that DataContract serialization writes instead of the
    /// member name. The numeric values run from 0 to 189 without gaps, in the order they are
    /// declared here. A persisted or exchanged number and a serialized code must both keep meaning
    /// the same kind, so an existing member should not be renumbered, reordered into new values or
    /// given a different EnumMember code. New kinds go at the end with the next free number.
    /// </summary>
    public enum CustomDocumentType
    {
        /// <summary>
        /// Being 0, All is what default(CustomDocumentType) and any unassigned field of this type
        /// hold, so a value that was never set reads as All rather than as a real kind. Its title
        /// means every kind, and it is the only member without an exchange code of its own.
        /// </summary>
        [Description("Все")]
        All = 0,
        /// <summary>
        /// The EnumMember codes are matched exactly, case included, when a serialized value is read
        /// back. Most are upper case, but a few such as PRICAT_validation, sogl_volga,
        /// Delivery_price_specification, Price_specification and the nordavo codes are mixed or
        /// lower case and must be kept as written.
        /// </summary>
        [Description("Акт выполненных работ (неструктурированный)"), EnumMember(Value = "ACT")]
        Act = 1,
        /// <summary>
        /// Codes are compared as whole strings. ACT (1), ACT_PROD (2), ACTADD (10) and ACT_CONTRACT
        /// (160) all begin with ACT, so a prefix match on these codes would confuse four different
        /// kinds.
        /// </summary>
        [Description("Акт сдачи-приемки продукции"), EnumMember(Value = "ACT_PROD")]
        ActProd = 2,
        /// <summary>
        /// The member name and the code differ here. Enum.Parse accepts "AcceptanceCertificate" but
        /// throws on "ACTFNS", so text received in code form has to go through the EnumMember
        /// mapping, not through name parsing.
        /// </summary>
        [Description("Акт выполненных работ (ФНС)"), EnumMember(Value = "ACTFNS")]
        AcceptanceCertificate = 3,
        /// <summary>
        /// ReconciliationReport goes out as VERIFICATION, another case where the name gives no hint
        /// of the code. Searching the code text for the member name will not find where this kind
        /// is exchanged.
        /// </summary>
        [Description("Акт сверки"), EnumMember(Value = "VERIFICATION")]
        ReconciliationReport = 4,
        [Description("Договор"), EnumMember(Value = "AGREEMENT")]
        Agreement = 5,
        [Description("Документ"), EnumMember(Value = "DOCUMENT")]
        Document = 6,
        [Description("Корректировочный счёт-фактура"), EnumMember(Value = "CSF")]
        CorrectionInvoice = 7,
        /// <summary>
        /// PRICAT here, PRICAT_validation at 9 and PRICAT_XML at 174 are three distinct kinds.
        /// Reading PRICAT_XML yields PriceXml (174), not PriceList (8), and the numbers are far
        /// apart, so the numeric order does not group related kinds.
        /// </summary>
        [Description("Прайс-лист"), EnumMember(Value = "PRICAT")]
        PriceList = 8,
        [Description("Прайс-лист согласование"), EnumMember(Value = "PRICAT_validation")]
        PriceListReconciliation = 9,
        [Description("Приложение к акту о выполнении работ (оказании услуг)"), EnumMember(Value = "ACTADD")]
        ActAdd = 10,
        [Description("Счет"), EnumMember(Value = "BILL")]
        Bill = 11,
        [Description("Счет (неструктурированный)"), EnumMember(Value = "ACCOUNT")]
        PlainBill = 12,
        /// <summary>
        /// Invoice uses SF and InvoiceRA (176) uses SF_RA. Both are separate exact codes, so SF_RA
        /// is never read as SF.
        /// </summary>
        [Description("Счёт-фактура"), EnumMember(Value = "SF")]
        Invoice = 13,
        /// <summary>
        /// Torg12 is exchanged as WAYBILL, and the unstructured waybill is the separate kind TN at
        /// 68. Enum.Parse with ignoreCase set still throws on "WAYBILL", because no member is named
        /// that.
        /// </summary>
        [Description("Товарная накладная"), EnumMember(Value = "WAYBILL")]
        Torg12 = 14,
        /// <summary>
        /// LEVEL belongs to this kind only. LEVEL_BONUS (169) and LEVEL_FINE (170) are separate
        /// members added much later in the numbering.
        /// </summary>
        [Description("Уведомление о расчете скидки"), EnumMember(Value = "LEVEL")]
        NoticeDiscounts = 15,
        /// <summary>
        /// Infsoob and its code INFSOOB differ only in letter case. For this member, Enum.Parse
        /// with ignoreCase set to true happens to give the same result as the EnumMember mapping.
        /// </summary>
        [Description("Заявление об участнике ЭДО"), EnumMember(Value = "INFSOOB")]
        Infsoob = 16,
        [Description("Дополнительное соглашение"), EnumMember(Value = "ADD_AGREEMENT")]
        AddAgreement = 17,
        [Description("Договор автоматической оплаты счетов-фактур"), EnumMember(Value = "DIRECT_DEBIT_CONTRACT")]
        DirectDebitContract = 18,
        [Description("Поставка"), EnumMember(Value = "FACT_DELIVERY")]
        Delivery = 19,
        [Description("Реестр переданных денежных требований"), EnumMember(Value = "FACT_REGISTRYUDT")]
        RegistryUdt = 20,
        [Description("Реестр подтвержденных денежных требований"), EnumMember(Value = "FACT_REGISTRYPDT")]
        RegistryPdt = 21,
        /// <summary>
        /// ORDERS, RECADV and DESADV match their member names apart from case.
        /// Enum.Parse(typeof(CustomDocumentType), "ORDERS", true) therefore returns Orders (22).
        /// The same call with "ORDER_REQUEST" throws, even though 143 carries that code, because of
        /// the underscore.
        /// </summary>
        [Description("Заказ (EDI)"), EnumMember(Value = "ORDERS")]
        Orders = 22,
        [Description("Уведомление о приемке (EDI)"), EnumMember(Value = "RECADV")]
        Recadv = 23,
        [Description("Уведомление об отгрузке (EDI)"), EnumMember(Value = "DESADV")]
        Desadv = 24,
        /// <summary>
        /// The credit kinds are spread out: CREDIT_REQUEST_FORM and its siblings at 25 to 29,
        /// CREDIT_PAYMENT_ORDER at 76, CREDIT_MONITORING_REPORT at 98, CREDIT_REGISTER_INVESTMENT
        /// at 103 and CREDIT_MONITORING_DOC at 118. Only the code prefix groups them.
        /// </summary>
        [Description("Запрос на получение кредита/гарантии"), EnumMember(Value = "CREDIT_REQUEST_FORM")]
        CreditRequest = 25,
        [Description("Заявка/изменение на кредит, гарантию"), EnumMember(Value = "CREDIT_APPLICATION")]
        CreditApplication = 26,
        [Description("Ответ на требование"), EnumMember(Value = "CREDIT_REQUEST_REPLY")]
        CreditRequestReply = 27,
        [Description("Кредитно-обеспечительная документация"), EnumMember(Value = "CREDIT_DOCUMENTATION")]
        CreditDocumentation = 28,
        [Description("Кредитно-обеспечительная документация - подтверждение"), EnumMember(Value = "CREDIT_DOCUMENTATION_CONF")]
        CreditDocumentationConf = 29,
        [Description("Подтверждающий документ (ГОЗ)"), EnumMember(Value = "POD_DOC")]
        ConfirmationDocument = 30,
        [Description("Реестр платежей (инвест-проекты)"), EnumMember(Value = "FEES_REGISTER_INVESTMENT")]
        FeesRegisterInvestment = 31,
        /// <summary>
        /// UPD_SF (32) and UPD_DOP (33) combine into UPD_SF_DOP (34) for the document that is both.
        /// That is a third, separate member, not a flag combination, so code that handles the parts
        /// one by one must list 34 on its own.
        /// </summary>
        [Description("УПД. Счёт фактура"), EnumMember(Value = "UPD_SF")]
        UpdInvoice = 32,
        [Description("УПД. Документ об отгрузке товаров (выполнении работ), передаче имущественных прав (об оказании услуг)"), EnumMember(Value = "UPD_DOP")]
        UpdInfo = 33,
        [Description("УПД. Счет-фактура и документ об отгрузке товаров (выполнении работ), передаче имущественных прав (об оказании услуг)"), EnumMember(Value = "UPD_SF_DOP")]
        UpdInvoiceInfo = 34,
        /// <summary>
        /// The UCD kinds follow the same pattern as the UPD ones: UCD_CSF (35) and UCD_DIC (36)
        /// join as UCD_CSF_DIC (37). The values are sequential, not bits, so 35 | 36 does not
        /// produce 37.
        /// </summary>
        [Description("УКД. Корректирующий счет-фактура"), EnumMember(Value = "UCD_CSF")]
        UcdInvoice = 35,
        [Description("УКД. Документ об изменении стоимости отгруженных товаров (выполненных работ, оказанных услуг), переданных имущественных прав"), EnumMember(Value = "UCD_DIC")]
        UcdDic = 36,
        [Description("УКД. Корректировочный счет-фактура и документ об изменении стоимости отгруженных товаров (выполненных работ, оказанных услуг), переданных имущественных прав"), EnumMember(Value = "UCD_CSF_DIC")]
        UcdInvoiceDic = 37,
        /// <summary>
        /// The SERVICE_ codes from 38 to 50 are not contiguous in numbers. PROPOSAL_FINANC,
        /// PROPOSAL_FIN_CNCL, TOVTORG, REZRU and PAYMENT_ORDER sit among them at 39 to 42 and 47.
        /// </summary>
        [Description("Запрос на оценку"), EnumMember(Value = "SERVICE_APPLICATION")]
        ServiceRequest = 38,
        [Description("Заявка на дофинансирование"), EnumMember(Value = "PROPOSAL_FINANC")]
        AdditionalFinancingRequest = 39,
        [Description("Заявка на отмену финансирования"), EnumMember(Value = "PROPOSAL_FIN_CNCL")]
        CancelFinancingRequest = 40,
        /// <summary>
        /// TOVTORG and REZRU are short codes whose member names, GoodsDeliveryReport and
        /// WorksDeliveryReport, share no text with them. Mapping in either direction needs the
        /// attribute.
        /// </summary>
        [Description("Документ о передаче товаров"), EnumMember(Value = "TOVTORG")]
        GoodsDeliveryReport = 41,
        [Description("Документ о передаче результатов работ"), EnumMember(Value = "REZRU")]
        WorksDeliveryReport = 42,
        [Description("Коммерческое предложение"), EnumMember(Value = "SERVICE_KP")]
        ServiceKp = 43,
        [Description("Задание на проведение оценки в целях залога"), EnumMember(Value = "SERVICE_TASK")]
        ServiceTask = 44,
        [Description("Договор оценки в целях залога"), EnumMember(Value = "SERVICE_CONTRACT")]
        ServiceContract = 45,
        [Description("Запрос дополнительных документов"), EnumMember(Value = "SERVICE_DOC_REQUEST")]
        ServiceDocRequest = 46,
        /// <summary>
        /// PaymentOrder (47), CreditPaymentOrder (76) and PaymentRequest (173) have unrelated
        /// numbers. Each has its own code, so none of them stands in for another.
        /// </summary>
        [Description("Платежное поручение"), EnumMember(Value = "PAYMENT_ORDER")]
        PaymentOrder = 47,
        [Description("Дополнительный документ"), EnumMember(Value = "SERVICE_DOC_RESPONSE")]
        ServiceDocResponse = 48,
        [Description("Проект отчета об оценке"), EnumMember(Value = "SERVICE_PEPORT_PROJECT")]
        ServiceReportProject = 49,
        [Description("Отчет об оценке"), EnumMember(Value = "SERVICE_REPORT")]
        ServiceReport = 50,
        /// <summary>
        /// The grant codes build on AGREEMENT_FPG with suffixes: DS at 56, O at 57, FO at 58 and AO
        /// at 59. The whole code must match, so AGREEMENT_FPGO and AGREEMENT_FPGFO stay distinct.
        /// </summary>
        [Description("Договор гранта"), EnumMember(Value = "AGREEMENT_FPG")]
        AgreementFpg = 51,
        [Description("Отчет"), EnumMember(Value = "REPORT")]
        Report = 52,
        [Description("Спецификация"), EnumMember(Value = "SPEC_DELIVERY_AGREEMENT")]
        DeliveryAgreement = 53,
        [Description("Запрос на предоставление документов финмониторинга"), EnumMember(Value = "COMPLIANCE_REQUEST_FORM")]
        FinancialMonitoringRequest = 54,
        [Description("Документы по запросу финмониторинга"), EnumMember(Value = "COMPLIANCE_REQUEST_REPLY")]
        FinancialMonitoringRequestReply = 55,
        [Description("Дополнительное соглашение к договору гранта"), EnumMember(Value = "AGREEMENT_FPGDS")]
        AgreementFpgDop = 56,
        [Description("Отчет по договору гранта"), EnumMember(Value = "AGREEMENT_FPGO")]
        AgreementFpgReport = 57,
        [Description("Финансовый отчет по договору гранта"), EnumMember(Value = "AGREEMENT_FPGFO")]
        AgreementFpgFinReport = 58,
        [Description("Аналитический отчет по договору гранта"), EnumMember(Value = "AGREEMENT_FPGAO")]
        AgreementFpgAReport = 59,
        /// <summary>
        /// The four nordavo detail kinds below and NordavoBill use lower-case-led codes that
        /// match their member names apart from the first letter.
        /// </summary>
        [Description("Детализация внутризоновых соединений"), EnumMember(Value = "nordavoDetailmobf")]
        NordavoDetailmobf = 60,
        [Description("Детализация МГ/МН"), EnumMember(Value = "nordavoDetailmgmnf")]
        NordavoDetailmgmnf = 61,
        [Description("Детализация повременные соединения"), EnumMember(Value = "nordavoDecoding")]
        NordavoDecoding = 62,
        [Description("Детализация справочно-информационные"), EnumMember(Value = "nordavoDetail009f")]
        NordavoDetail009f = 63,
        /// <summary>
        /// SoglVolga sits between the lower-case-led nordavo codes, at 64, and its code is lower
        /// snake case. Sending SOGL_VOLGA would fail an exact match.
        /// </summary>
        [Description("Соглашение"), EnumMember(Value = "sogl_volga")]
        SoglVolga = 64,
        [Description("Счет на оплату"), EnumMember(Value = "nordavoBill")]
        NordavoBill = 65,
        /// <summary>
        /// MAIL and NOTIFICATION differ from Mail and Notification only in case, like the EDI codes
        /// at 22 to 24.
        /// </summary>
        [Description("Письмо"), EnumMember(Value = "MAIL")]
        Mail = 66,
        [Description("Уведомление"), EnumMember(Value = "NOTIFICATION")]
        Notification = 67,
        /// <summary>
        /// TN is one of two members whose name equals its code exactly, the other being
        /// NOT_CHECK_TO_CUSTOMS at 189. Case-sensitive Enum.Parse of the code text works here too.
        /// </summary>
        [Description("Товарная накладная (неструктурированная)"), EnumMember(Value = "TN")]
        TN = 68,
        [Description("Акт уничтожения документов"), EnumMember(Value = "DELETION_ACT")]
        DeletionAct = 69,
        /// <summary>
        /// The member name is JaltarioNote but its code is REFERENCE. JaltarioNoteAudit, at 175, uses
        /// REFERENCE_AUDIT.
        /// </summary>
        [Description("Справка"), EnumMember(Value = "REFERENCE")]
        JaltarioNote = 70,
        /// <summary>
        /// The words appear in opposite order in the name and the code: BillUvhd against UVHD_BILL.
        /// Guessing the code from the name would give the wrong string.
        /// </summary>
        [Description("\"Счет\" в формате УВХД"), EnumMember(Value = "UVHD_BILL")]
        BillUvhd = 71,
        /// <summary>
        /// The GM codes at 72 to 75 and GMMAIL at 167 form one family by prefix, but their numbers
        /// are not contiguous.
        /// </summary>
        [Description("Глобальные рынки - Заявления, уведомления, анкеты и правоустанавливающие документы"), EnumMember(Value = "GMANKT")]
        GlobalMarketAct = 72,
        [Description("Глобальные рынки - Подтверждения сделок и правоустанавливающие документы"), EnumMember(Value = "GMPODTV")]
        GlobalMarketAgreement = 73,
        [Description("Глобальные рынки - Соглашения и Доп. Соглашения"), EnumMember(Value = "GMSOGL")]
        GlobalMarketDop = 74,
        [Description("Глобальные рынки - Проект документа"), EnumMember(Value = "GMPROJECT")]
        GlobalMarketProject = 75,
        [Description("Распоряжение на перечисление кредита"), EnumMember(Value = "CREDIT_PAYMENT_ORDER")]
        CreditPaymentOrder = 76,
        [Description("Документ, подтверждающий целевое использование"), EnumMember(Value = "TARGET_USE_CONFIRMATION_DOCUMENT")]
        TargetUse = 77,
        [Description("Уведомления Банка"), EnumMember(Value = "BANK_NOTIFICATION")]
        BankNotification = 78,
        [Description("Требования Банка"), EnumMember(Value = "BANK_REQUIREMENTS")]
        BankRequirements = 79,
        [Description("Заявление на бизнес-карту"), EnumMember(Value = "APPLICATION_BUSINESS_CARD")]
        ApplicationBusinessCard = 80,
        [Description("Заявление на пакет услуг"), EnumMember(Value = "APPLICATION_PACKAGE_SERVICES")]
        ApplicationPackageServices = 81,
        /// <summary>
        /// The three GRANTEE_EXTRA_AGREEMENT codes at 82 to 84 share a prefix, and the bare code
        /// belongs to 82. Matching on the prefix alone would send the other two kinds to
        /// AgreementControlAccept.
        /// </summary>
        [Description("Грантополучатели: Доп.соглашение на контроль и акцепт"), EnumMember(Value = "GRANTEE_EXTRA_AGREEMENT")]
        AgreementControlAccept = 82,
        [Description("Грантополучатели: Доп.соглашение об индивидуальных тарифах"), EnumMember(Value = "GRANTEE_EXTRA_AGREEMENT_IND")]
        AgreementIndividTariffs = 83,
        [Description("Грантополучатели: Доп.соглашение об индивидуальном порядке обслуживания."), EnumMember(Value = "GRANTEE_EXTRA_AGREEMENT_INVOICING")]
        AgreementIndividService = 84,
        [Description("Cash Management. Заявление о присоединении/Уведомление"), EnumMember(Value = "CASH_MANAGEMENT_OFFER")]
        CashManagementOffer = 85,
        [Description("Cash Management. Договор/Дополнительное соглашение"), EnumMember(Value = "CASH_MANAGEMENT_CONTRACT")]
        CashManagementContract = 86,
        [Description("Документ по кассово-инкассаторским услугам"), EnumMember(Value = "COLLECTION_CONTRACT")]
        CollectionContract = 87,
        /// <summary>
        /// The space between Description and its opening parenthesis has no effect on how the
        /// attribute is applied.
        /// </summary>
        [Description ("Спец счет для 44-ФЗ, 223-ФЗ"), EnumMember(Value = "SPEC_ACCOUNT")]
        SpecAccount = 88,
        [Description("Поручение на получение гарантии"), EnumMember(Value = "ORDER_GUARANTEE")]
        OrderGuarantee = 89,
        /// <summary>
        /// IK_QUALIFYING_SELECTION, IK_MONITORING and IK_REPORTS at 90 to 92 are told apart only by
        /// what follows IK_.
        /// </summary>
        [Description("ИК. Квалификационный отбор"), EnumMember(Value = "IK_QUALIFYING_SELECTION")]
        IkQualifyingSelection = 90,
        [Description("Инжиниринговая компания. Мониторинг состояния деятельности"), EnumMember(Value = "IK_MONITORING")]
        IkMonitoring = 91,
        [Description("Инжиниринговая компания. Отчеты"), EnumMember(Value = "IK_REPORTS")]
        IkReports = 92,
        [Description("Банковское сопровождение. Инвест-проекты"), EnumMember(Value = "BANKING_ACCOMPANIMENT_INVESTPROJECT")]
        BankingAccompaniment = 93,
        /// <summary>
        /// DOCUMENTS_ROSREESTR (94), APPLICATION_ROSREESTR (155) and ELECTRONIC_REG_ROSREESTR (156)
        /// are three separate kinds. The member name at 94 uses Reestr where the code says
        /// ROSREESTR.
        /// </summary>
        [Description("Документы для россреестра"), EnumMember(Value = "DOCUMENTS_ROSREESTR")]
        DocumentsForReestr = 94,
        [Description("Типы документов по банковскому обслуживанию"), EnumMember(Value = "BANKINGSERVICES_DOCUMENTS")]
        BankingServicesDocuments = 95,
        /// <summary>
        /// The code ACT_PREM does not follow the member name. AvzZalverio, at 135, is sent as
        /// AVZ_ZALVERIO.
        /// </summary>
        [Description("Файл обмена - акт премии Тандер"), EnumMember(Value = "ACT_PREM")]
        ActAwardZalverio = 96,
        [Description("Согласование запросов Контрагента"), EnumMember(Value = "ACCEPT_REAL_ESTATE_FINANCING")]
        AcceptRealEstateFinansing = 97,
        [Description("Отчет по кредитному мониторингу"), EnumMember(Value = "CREDIT_MONITORING_REPORT")]
        CreditMonitoringReport = 98,
        /// <summary>
        /// BANK_GUARANTEE (99), NOTIFICATION_BANK_GUARANTEE (106) and OFFER_BANK_GUARANTEE (107)
        /// are each matched in full. Each one returns only its own member.
        /// </summary>
        [Description("Банковская гарантия"), EnumMember(Value = "BANK_GUARANTEE")]
        BankGuarantee = 99,
        [Description("Уточнение договора"), EnumMember(Value = "CLARIFICATION")]
        Clarification = 100,
        [Description("Документ на расторжение"), EnumMember(Value = "TERMINATION")]
        Termination = 101,
        [Description("Акт приема-передачи"), EnumMember(Value = "ACCEPTANCE_REPORT")]
        AcceptanceReport = 102,
        [Description("Реестр под кредит (инвест-проекты)"), EnumMember(Value = "CREDIT_REGISTER_INVESTMENT")]
        CreditRegisterInvestment = 103,
        [Description("Договор на самоинкассацию для бюджетополучателя"), EnumMember(Value = "SELFCOLLECTION_AGREEMENT")]
        SelfcollectionAgreement = 104,
        [Description("Заявка на самоинкассацию для бюджетополучателя"), EnumMember(Value = "SELFCOLLECTION_APPLICATION_BUDGET")]
        SelfcollectionApplicationBudget = 105,
        /// <summary>
        /// NOTIFICATION_BANK_GUARANTEE contains the whole of BANK_GUARANTEE from 99, so matching
        /// with Contains or EndsWith would return the wrong kind.
        /// </summary>
        [Description("Уведомление о банковской гарантии"), EnumMember(Value = "NOTIFICATION_BANK_GUARANTEE")]
        NotificationBankGuarantee = 106,
        [Description("Оферта по генеральному соглашению"), EnumMember(Value = "OFFER_BANK_GUARANTEE")]
        OfferBankGuarantee = 107,
        [Description("Договор страхования (рассмотрение)"), EnumMember(Value = "INSURANCE_CONTRACT_DRAFT")]
        InsuranceContractDraft = 108,
        [Description("Договор страхования (сопровождение)"), EnumMember(Value = "INSURANCE_CONTRACT_MAINTENANCE")]
        InsuranceContractMaintenance = 109,
        [Description("Экспортный контракт"), EnumMember(Value = "EXPORT_CONTRACT")]
        ExportContract = 110,
        [Description("Документы по обеспечению"), EnumMember(Value = "PROVISION_DOCS")]
        ProvisionDocs = 111,
        [Description("Учредительные документы"), EnumMember(Value = "CONSTITUENT_DOCUMENTS")]
        ConstituentDocuments = 112,
        [Description("Документы для оценки рисков"), EnumMember(Value = "DOCS_RISK_ASSESSMENT")]
        DocsRiskAssessment = 113,
        [Description("Договор об оказании услуг"), EnumMember(Value = "AGREEMENT_RETC")]
        AgreementRetc = 114,
        [Description("Документ о приемке материальных ценностей и (или) расхождениях, выявленных при их приемке"), EnumMember(Value = "PRIRASXPRIN")]
        Prirasxprin = 115,
        [Description("Акт расхождений (ТОРГ-2)"), EnumMember(Value = "DIVERGENCE_ACT")]
        DivergenceAct = 116,
        [Description("Файл обмена - дополнительные сведения к документу о приемке материальных ценностей и (или) расхождениях, выявленных при их приемке"), EnumMember(Value = "PRIRASXSVED")]
        Prirasxsved = 117,
        [Description("Документ по кредитному мониторингу"), EnumMember(Value = "CREDIT_MONITORING_DOC")]
        CreditMonitoringDoc = 118,
        [Description("Уведомление от банка"), EnumMember(Value = "TXB_NOTIFICATION")]
        TxbNotification = 119,
        [Description("Зарплатный договор"), EnumMember(Value = "COURIERZPD")]
        Courierzpd = 120,
        [Description("Подтверждение объемов лома и отходов черных и цветных металлов"), EnumMember(Value = "CONFIRMATION_METALS")]
        ConfirmationMetals = 121,
        [Description("Привлечение средств"), EnumMember(Value = "ATTRACTION_OF_MEANS")]
        AttractionOfMeans = 122,
        [Description("Кассовые документы по кассово-инкассаторским услугам"), EnumMember(Value = "CONVERSION_DOCUMENTS")]
        ConversionDocuments = 123,
        [Description("Уведомление о наличии просроченной дебиторской задолженности"), EnumMember(Value = "NOTICE_OVERDUE_DEBT")]
        NoticeOverdueDebt = 124,
        [Description("Требование о погашении просроченной дебиторской задолженности"), EnumMember(Value = "REQUIREMENT_OVERDUE_DEBT")]
        RequirementOverdueDebt = 125,
        [Description("Претензия о погашении просроченной дебиторской задолженности"), EnumMember(Value = "CLAIM_OVERDUE_DEBT")]
        ClaimOverdueDebt = 126,
        [Description("Отчет о начисленной и списанной комиссии"), EnumMember(Value = "COMISSION_REPORT")]
        ComissionReport = 127,
        [Description("Уведомление о приостановлении объектов"), EnumMember(Value = "FACILITY_NOTIFICATION")]
        FacilityNotification = 128,
        [Description("Соглашение ИТ"), EnumMember(Value = "INDIVIDUAL_TARIFFS_AGREEMENT")]
        IndividualTariffsAgreement = 129,
        [Description("Дополнительное соглашение к Единому соглашению"), EnumMember(Value = "ADD_INDIVIDUAL_TARIFFS_AGREEMENT")]
        AddIndividualTariffsAgreement = 130,
        [Description("Заявка на доставку"), EnumMember(Value = "DELIVERY_REQUEST")]
        DeliveryRequest = 131,
        [Description("Урегулирование задолженности"), EnumMember(Value = "DEBT_SETTLEMENT")]
        DebtSettlement = 132,
        [Description("Поручение экспедитору"), EnumMember(Value = "ORDER_FORWADER")]
        OrderForwader = 133,
        [Description("Договор на оказание услуг по таможенному оформлению"), EnumMember(Value = "CUSTOMS_ACT")]
        CustomsAct = 134,
        /// <summary>
        /// This kind and ActAwardZalverio (96) are the two members whose codes keep the Zalverio
        /// part only at 135. At 96 the code drops it entirely.
        /// </summary>
        [Description("Акт взаимозачета Тандер"), EnumMember(Value = "AVZ_ZALVERIO")]
        AvzZalverio = 135,
        [Description("Транспортная накладная Республики Беларусь"), EnumMember(Value = "BLRDLN")]
        Blrdln = 136,
        [Description("Бизнес-карты (договорная документация)"), EnumMember(Value = "BUSINESS_CARD")]
        BusinessCard = 137,
        [Description("Бизнес-карты (прочие документы)"), EnumMember(Value = "BUSINESS_CARD_OTHER")]
        BusinessCardOther = 138,
        [Description("Договор эскроу"), EnumMember(Value = "CONTRACT_ESCROW")]
        ContractEscrow = 139,
        /// <summary>
        /// ACT_MH1 and ACT_MH3 are consecutive numbers for two different storage acts. No member
        /// exists for any other MH number.
        /// </summary>
        [Description("Акт о приеме-передаче товарно-материальных ценностей на хранение (МХ-1)"), EnumMember(Value = "ACT_MH1")]
        ActMh1 = 140,
        [Description("Акт о возврате товарно-материальных ценностей, сданных на хранение (МХ-3)"), EnumMember(Value = "ACT_MH3")]
        ActMh3 = 141,
        [Description("Проект договора"), EnumMember(Value = "DRAFT_AGREEMENT")]
        DraftAgreement = 142,
        [Description("Заказ"), EnumMember(Value = "ORDER_REQUEST")]
        OrderRequest = 143,
        [Description("Заявление 'Овердрафт за 1 день'"), EnumMember(Value = "APPLICATION_OVERDRAFT")]
        ApplicationOverdraft = 144,
        /// <summary>
        /// This member and PriceSpecification (157) both use mixed-case codes ending in
        /// _specification in lower case. Upper-casing these codes before lookup would break exact
        /// matching for both.
        /// </summary>
        [Description("Спецификация цен поставки"), EnumMember(Value = "Delivery_price_specification")]
        DeliveryPriceSpecification  = 145,
        [Description("Акт приемки товаров по количеству и качеству (акт расхождений) в РБ"), EnumMember(Value = "BLRADF")]
        Blradf = 146,
        /// <summary>
        /// The guarantee claim sequence runs from 147 to 152: a requirement, its arrival notice, a
        /// decision notice, then the same three steps for a rejection. Each step has its own code.
        /// </summary>
        [Description("Требование о полной/частичной уплате по гарантии"), EnumMember(Value = "REQUIREMENT_GUARANTEE")]
        RequirementGuarantee = 147,
        [Description("Уведомление о поступлении Требования о полной/частичной уплате по гарантии"), EnumMember(Value = "NOTIFICATION_REQUIREMENT")]
        NotificationRequirement = 148,
        [Description("Уведомление о решении по Требованию"), EnumMember(Value = "NOTIFICATION_DECISION")]
        NotificationDecision = 149,
        [Description("Отказ от прав требований по гарантии"), EnumMember(Value = "REJECTION_GUARANTEE")]
        RejectionGuarantee = 150,
        [Description("Уведомление о поступлении Отказа от прав требований по гарантии"), EnumMember(Value = "NOTIFICATION_REJECTION")]
        NotificationRejection = 151,
        [Description("Уведомление о решении об Отказе"), EnumMember(Value = "NOTIFICATION_DECISION_REJECTION")]
        NotificationDecisionRejection = 152,
        [Description("Информация о торгово-сервисных точках"), EnumMember(Value = "INFORMATION_RCP")]
        InformationRcp = 153,
        [Description("Доверенность"), EnumMember(Value = "POWER_OF_ATTORNEY")]
        PowerOfAttorney = 154,
        [Description("Заявление для Росреестра"), EnumMember(Value = "APPLICATION_ROSREESTR")]
        ApplicationRosreestr = 155,
        [Description("Документы по услуге электронной регистрации"), EnumMember(Value = "ELECTRONIC_REG_ROSREESTR")]
        ElectronicRegRosreestr = 156,
        [Description("Ценовая спецификация"), EnumMember(Value = "Price_specification")]
        PriceSpecification = 157,
        [Description("Банковское сопровождение Контрактов"), EnumMember(Value = "ACCOMPANIMENT_CONTRACT")]
        AccompanimentContract = 158,
        [Description("Банковское сопровождение Контрактов (прочие документы)"), EnumMember(Value = "ACCOMPANIMENT_CONTRACT_OTHER")]
        AccompanimentContractOther = 159,
        [Description("Акт выполненных работ по контракту"), EnumMember(Value = "ACT_CONTRACT")]
        ActContract = 160,
        /// <summary>
        /// ACT_VZAIMOZACHETA here and the codes at 162 and 172 are separate kinds. The code at 162
        /// starts with this one, so it must not be matched by prefix.
        /// </summary>
        [Description("Акт взаимозачета"), EnumMember(Value = "ACT_VZAIMOZACHETA")]
        OffsettingAct = 161,
        [Description("Двусторонний акт взаимозачёта (X5)"), EnumMember(Value = "ACT_VZAIMOZACHETA_2_X5")]
        TwoSidedOffsettingActX5 = 162,
        [Description("Договор/доп.соглашение КИО Финансовые институты"), EnumMember(Value = "AGREEMENT_FINLINE")]
        AgreementFinLine = 163,
        [Description("Акт о выявленных недостатках"), EnumMember(Value = "DEF_ACT")]
        DefAct = 164,
        [Description("График поставок на РЦ"), EnumMember(Value = "DELFOR_RC")]
        DelForRc = 165,
        [Description("Документ по коммунальным услугам"), EnumMember(Value = "DOC_KOMMUN")]
        DocKommun = 166,
        [Description("Глобальные рынки - Письмо"), EnumMember(Value = "GMMAIL")]
        GlobalMarketMail = 167,
        [Description("Заявка на грант"), EnumMember(Value = "GRANT_APPLICATION")]
        GrantApplication = 168,
        [Description("Уведомление о расчете суммы премии (вознаграждения)"), EnumMember(Value = "LEVEL_BONUS")]
        LevelBonus = 169,
        [Description("Уведомление о расчете штрафа"), EnumMember(Value = "LEVEL_FINE")]
        LevelFine = 170,
        [Description("Условия поставки"), EnumMember(Value = "LOGSET")]
        LogSet = 171,
        [Description("Односторонний акт взаимозачёта (X5)"), EnumMember(Value = "OVZ_FROM_X5")]
        OneSideOffsettingActX5 = 172,
        [Description("Платежное требование"), EnumMember(Value = "PAYMENT_REQUEST")]
        PaymentRequest = 173,
        [Description("Прайс-лист (структурированный)"), EnumMember(Value = "PRICAT_XML")]
        PriceXml = 174,
        [Description("Аудиторская справка"), EnumMember(Value = "REFERENCE_AUDIT")]
        JaltarioNoteAudit = 175,
        [Description("Счет-фактура Республики Армения"), EnumMember(Value = "SF_RA")]
        InvoiceRA = 176,
        /// <summary>
        /// The UCD and UPD variants at 177 to 180 extend families that start at 32 to 37. A kind's
        /// family therefore cannot be inferred from its number range; it has to be taken from the
        /// code or listed explicitly.
        /// </summary>
        [Description("УКД. Документ, включающий в себя сведения о согласии (факте уведомления) на изменение стоимости товаров комитента (принципала), ранее реализованных покупателю комиссионером (агентом, действующим от собственного имени)"), EnumMember(Value = "UCD_SVISRK")]
        UcdSvisrk = 177,
        [Description("УКД. Документ, включающий в себя сведения о согласии (факте уведомления) на изменение стоимости товаров, ранее приобретенных для комитента (принципала) комиссионером (агентом, действующим от собственного имени)"), EnumMember(Value = "UCD_SVISZK")]
        UcdSviszk = 178,
        [Description("УПД. Документ, включающий в себя сведения о факте реализации комиссионером (агентом, действующим от собственного имени), товаров комитента"), EnumMember(Value = "UPD_SVRK")]
        UpdSvrk = 179,
        [Description("УПД. Документ, включающий в себя сведения о факте закупки комиссионером агентом, действующим от собственного имени) товаров для комитента (принципала)"), EnumMember(Value = "UPD_SVZK")]
        UpdSvzk = 180,
        /// <summary>
        /// ZAYAVLENIE_O_ZACHETE is a transliterated code that shares no text with
        /// StatementStandings.
        /// </summary>
        [Description("Заявление о зачете"), EnumMember(Value = "ZAYAVLENIE_O_ZACHETE")]
        StatementStandings = 181,
        /// <summary>
        /// A new kind takes the next free number and needs its own unique
        /// EnumMember code, because two members with the same code could not be told apart when a
        /// value is read back.
        /// </summary>
        [Description("Доверенность (структурированный)"), EnumMember(Value = "ON_DOVEKSP")]
        OnDoveksp = 182,
        /// <summary>
        /// Corrected types of the older correction filter (settings migration, version 14).
        /// </summary>
        [Description("Извещение о получении"), EnumMember(Value = "IZVPOL")]
        IzvPol = 183,
        /// <summary>
        /// The 520 and 530 variants add _520 and _530 to the base code IZVPOL. Each variant is its
        /// own member, 184 and 185, so code that handles IzvPol (183) does not cover them unless it
        /// lists them.
        /// </summary>
        [Description("Извещение о получении (520)"), EnumMember(Value = "IZVPOL_520")]
        IzvPol520Diadoc = 184,
        [Description("Извещение о получении (530)"), EnumMember(Value = "IZVPOL_530")]
        IzvPol530Diadoc = 185,
        /// <summary>
        /// UKDOPPER at 186 has its _520 and _530 variants at 187 and 188, the same layout as IZVPOL
        /// at 183 to 185. Each of the six values is matched separately.
        /// </summary>
        [Description("Уведомление об уточнении"), EnumMember(Value = "UKDOPPER")]
        UKDopPer = 186,
        [Description("Уведомление об уточнении (520)"), EnumMember(Value = "UKDOPPER_520")]
        UKDopPer520Diadoc = 187,
        /// <summary>
        /// With 189 as the highest value, the members count 190 in total, and Enum.GetValues lists
        /// them in ascending numeric order. Casting 190 or any larger int still compiles and runs,
        /// but Enum.IsDefined reports it as false.
        /// </summary>
        [Description("Уведомление об уточнении (530)"), EnumMember(Value = "UKDOPPER_530")]
        UKDopPer530Diadoc = 188,
        /// <summary>
        /// Its description is the placeholder for codes without one (the document types list).
        /// </summary>
        [Description("Нет описания"), EnumMember(Value = "NOT_CHECK_TO_CUSTOMS")]
        NOT_CHECK_TO_CUSTOMS = 189
    }
}
