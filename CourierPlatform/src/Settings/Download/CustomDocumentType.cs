using System.ComponentModel;
using System.Runtime.Serialization;
using CourierPlatform.Settings.Extensions;


namespace CourierPlatform.Settings.Download
{
    /// <summary>
    /// Тип документа
    /// </summary>
    public enum CustomDocumentType
    {
        // Это не наш тип. Такого значения нет на сервере
        /// <summary>
        /// Все
        /// </summary>
        [Description("Все")]
        All,

        /// <summary>
        /// 1. Акт выполненных работ (неструктурированный)
        /// </summary>
        [Description("Акт выполненных работ (неструктурированный)")]
        [EnumMember(Value = "ACT")]
        Act,

        /// <summary>
        /// 2. Акт сдачи-приемки продукции
        /// </summary>
        [Description("Акт сдачи-приемки продукции")]
        [EnumMember(Value = "ACT_PROD")]
        ActProd,

        /// <summary>
        /// 3. Акт выполненных работ (ФНС)
        /// </summary>
        [Description("Акт выполненных работ (ФНС)")]
        [EnumMember(Value = "ACTFNS")]
        AcceptanceCertificate,

        /// <summary>
        /// 4. Акт сверки
        /// </summary>
        [Description("Акт сверки")]
        [EnumMember(Value = "VERIFICATION")]
        ReconciliationReport,

        /// <summary>
        /// 5. Договор
        /// </summary>
        [Description("Договор")]
        [EnumMember(Value = "AGREEMENT")]
        Agreement,

        /// <summary>
        /// 6. Документ
        /// </summary>
        [Description("Документ")]
        [EnumMember(Value = "DOCUMENT")]
        Document,

        /// <summary>
        /// 7. Корректировочный счёт-фактура
        /// </summary>
        [Description("Корректировочный счёт-фактура")]
        [EnumMember(Value = "CSF")]
        CorrectionInvoice,

        /// <summary>
        /// 8. Прайс-лист
        /// </summary>
        [Description("Прайс-лист")]
        [EnumMember(Value = "PRICAT")]
        PriceList,

        /// <summary>
        /// 9. Прайс-лист согласование
        /// </summary>
        [Description("Прайс-лист согласование")]
        [EnumMember(Value = "PRICAT_validation")]
        PriceListReconciliation,

        /// <summary>
        /// 10. Приложение к акту о выполнении работ (оказании услуг)
        /// </summary>
        [Description("Приложение к акту о выполнении работ (оказании услуг)")]
        [EnumMember(Value = "ACTADD")]
        ActAdd,

        /// <summary>
        /// 11. Счет
        /// </summary>
        [Description("Счет")]
        [EnumMember(Value = "BILL")]
        Bill,

        /// <summary>
        /// 12. Счет (неструктурированный)
        /// </summary>
        [Description("Счет (неструктурированный)")]
        [EnumMember(Value = "ACCOUNT")]
        PlainBill,

        /// <summary>
        /// 13. Счёт-фактура
        /// </summary>
        [Description("Счёт-фактура")]
        [EnumMember(Value = "SF")]
        Invoice,

        /// <summary>
        /// 14. Товарная накладная
        /// </summary>
        [Description("Товарная накладная")]
        [EnumMember(Value = "WAYBILL")]
        Torg12,

        /// <summary>
        /// 15. Уведомление о расчете скидки
        /// </summary>
        [Description("Уведомление о расчете скидки")]
        [EnumMember(Value = "LEVEL")]
        NoticeDiscounts,

        /// <summary>
        /// 16. Заявление об участнике ЭДО
        /// </summary>
        [Description("Заявление об участнике ЭДО")]
        [EnumMember(Value = "INFSOOB")]
        Infsoob,

        /// <summary>
        /// 17. Дополнительное соглашение
        /// </summary>
        [Description("Дополнительное соглашение")]
        [EnumMember(Value = "ADD_AGREEMENT")]
        AddAgreement,

        /// <summary>
        /// 18. Договор автоматической оплаты счетов-фактур
        /// </summary>
        [Description("Договор автоматической оплаты счетов-фактур")]
        [EnumMember(Value = "DIRECT_DEBIT_CONTRACT")]
        DirectDebitContract,

        /// <summary>
        /// 19. Поставка
        /// </summary>
        [Description("Поставка")]
        [EnumMember(Value = "FACT_DELIVERY")]
        Delivery,

        /// <summary>
        /// 20. Реестр переданных денежных требований
        /// </summary>
        [Description("Реестр переданных денежных требований")]
        [EnumMember(Value = "FACT_REGISTRYUDT")]
        RegistryUdt,
        
        /// <summary>
        /// 21. Реестр подтвержденных денежных требований
        /// </summary>
        [Description("Реестр подтвержденных денежных требований")]
        [EnumMember(Value = "FACT_REGISTRYPDT")]
        RegistryPdt,
        
        /// <summary>
        /// 22. Заказ (EDI)
        /// </summary>
        [Description("Заказ (EDI)")]
        [EnumMember(Value = "ORDERS")]
        Orders,
        
        /// <summary>
        /// 23. Уведомление о приемке (EDI) 
        /// </summary>
        [Description("Уведомление о приемке (EDI)")]
        [EnumMember(Value = "RECADV")]
        Recadv,
        
        /// <summary>
        /// 24. Уведомление об отгрузке (EDI)
        /// </summary>
        [Description("Уведомление об отгрузке (EDI)")]
        [EnumMember(Value = "DESADV")]
        Desadv,

        /// <summary>
        /// 25. Запрос на получение кредита/гарантии
        /// </summary>
        [Description("Запрос на получение кредита/гарантии")]
        [EnumMember(Value = "CREDIT_REQUEST_FORM")]
        CreditRequest,
        
        /// <summary>
        /// 26. Заявка/изменение на кредит, гарантию
        /// </summary>
        [Description("Заявка/изменение на кредит, гарантию")]
        [EnumMember(Value = "CREDIT_APPLICATION")]
        CreditApplication,
        
        /// <summary>
        /// 27. Ответ на требование
        /// </summary>
        [Description("Ответ на требование")]
        [EnumMember(Value = "CREDIT_REQUEST_REPLY")]
        CreditRequestReply,
        
        /// <summary>
        /// 28. Кредитно-обеспечительная документация
        /// </summary>
        [Description("Кредитно-обеспечительная документация")]
        [EnumMember(Value = "CREDIT_DOCUMENTATION")]
        CreditDocumentation,
        
        /// <summary>
        /// 29. Кредитно-обеспечительная документация - подтверждение
        /// </summary>
        [Description("Кредитно-обеспечительная документация - подтверждение")]
        [EnumMember(Value = "CREDIT_DOCUMENTATION_CONF")]
        CreditDocumentationConf,
        
        /// <summary>
        /// 30. Подтверждающий документ (ГОЗ)
        /// </summary>
        [Description("Подтверждающий документ (ГОЗ)")]
        [EnumMember(Value = "POD_DOC")]
        ConfirmationDocument,
        
        /// <summary>
        /// 31. Реестр платежей (инвест-проекты)
        /// </summary>
        [Description("Реестр платежей (инвест-проекты)")]
        [EnumMember(Value = "FEES_REGISTER_INVESTMENT")]
        FeesRegisterInvestment,
        
        /// <summary>
        /// 32. Универсальный передаточный документ - счёт фактура
        /// </summary>
        [Description("Универсальный передаточный документ - счёт фактура")]
        [EnumMember(Value = "UPD_SF")]
        UpdInvoice,
        
        /// <summary>
        /// 33. УПД. Документ об отгрузке товаров (выполнении работ), передаче имущественных прав (об оказании услуг)
        /// </summary>
        [Description("УПД. Документ об отгрузке товаров (выполнении работ), передаче имущественных прав (об оказании услуг)")]
        [EnumMember(Value = "UPD_DOP")]
        UpdInfo,
        
        /// <summary>
        /// 34. УПД. Счет-фактура и документ об отгрузке товаров (выполнении работ), передаче имущественных прав (об оказании услуг)
        /// </summary>
        [Description("УПД. Счет-фактура и документ об отгрузке товаров (выполнении работ), передаче имущественных прав (об оказании услуг)")]
        [EnumMember(Value = "UPD_SF_DOP")]
        UpdInvoiceInfo,
        
        /// <summary>
        /// 35. УКД. Корректирующий счет-фактура.
        /// </summary>
        [Description("УКД. Корректирующий счет-фактура.")]
        [EnumMember(Value = "UCD_CSF")]
        UcdInvoice,
        
        /// <summary>
        /// 36. УКД. Документ об изменении стоимости
        /// </summary>
        [Description("УКД. Документ об изменении стоимости")]
        [EnumMember(Value = "UCD_DIC")]
        UcdDic,
        
        /// <summary>
        /// 37. УКД. Корректирующий счет-фактура и документ об изменении стоимости
        /// </summary>
        [Description("УКД. Корректирующий счет-фактура и документ об изменении стоимости")]
        [EnumMember(Value = "UCD_CSF_DIC")]
        UcdInvoiceDic,
        
        /// <summary>
        /// 38. Запрос на оценку
        /// </summary>
        [Description("Запрос на оценку")]
        [EnumMember(Value = "SERVICE_APPLICATION")]
        ServiceRequest,
        
        /// <summary>
        /// 39. Заявка на дофинансирование
        /// </summary>
        [Description("Заявка на дофинансирование")]
        [EnumMember(Value = "PROPOSAL_FINANC")]
        AdditionalFinancingRequest,
        
        /// <summary>
        /// 40. Заявка на отмену финансирования
        /// </summary>
        [Description("Заявка на отмену финансирования")]
        [EnumMember(Value = "PROPOSAL_FIN_CNCL")]
        CancelFinancingRequest,
        
        /// <summary>
        /// 41. Документ о передаче товаров
        /// </summary>
        [Description("Документ о передаче товаров")]
        [EnumMember(Value = "TOVTORG")]
        GoodsDeliveryReport,
        
        /// <summary>
        /// 42. Документ о передаче результатов работ
        /// </summary>
        [Description("Документ о передаче результатов работ")]
        [EnumMember(Value = "REZRU")]
        WorksDeliveryReport,
        
        /// <summary>
        /// 43. Коммерческое предложение
        /// </summary>
        [Description("Коммерческое предложение")]
        [EnumMember(Value = "SERVICE_KP")]
        ServiceKp,
        
        /// <summary>
        /// 44. Задание на проведение оценки в целях залога
        /// </summary>
        [Description("Задание на проведение оценки в целях залога")]
        [EnumMember(Value = "SERVICE_TASK")]
        ServiceTask,
        
        /// <summary>
        /// 45. Договор оценки в целях залога
        /// </summary>
        [Description("Договор оценки в целях залога")]
        [EnumMember(Value = "SERVICE_CONTRACT")]
        ServiceContract,
        
        /// <summary>
        /// 46. Запрос дополнительных документов
        /// </summary>
        [Description("Запрос дополнительных документов")]
        [EnumMember(Value = "SERVICE_DOC_REQUEST")]
        ServiceDocRequest,
        
        /// <summary>
        /// 47. Платежное поручение
        /// </summary>
        [Description("Платежное поручение")]
        [EnumMember(Value = "PAYMENT_ORDER")]
        PaymentOrder,
        
        /// <summary>
        /// 48. Дополнительный документ
        /// </summary>
        [Description("Дополнительный документ")]
        [EnumMember(Value = "SERVICE_DOC_RESPONSE")]
        ServiceDocResponse,
        
        /// <summary>
        /// 49. Проект отчета об оценке
        /// </summary>
        [Description("Проект отчета об оценке")]
        [EnumMember(Value = "SERVICE_PEPORT_PROJECT")]
        ServiceReportProject,
        
        /// <summary>
        /// 50. Отчет об оценке
        /// </summary>
        [Description("Отчет об оценке")]
        [EnumMember(Value = "SERVICE_REPORT")]
        ServiceReport,
        
        /// <summary>
        /// 51. Договор гранта
        /// </summary>
        [Description("Договор гранта")]
        [EnumMember(Value = "AGREEMENT_FPG")]
        AgreementFpg,
        
        /// <summary>
        /// 52. Отчет
        /// </summary>
        [Description("Отчет")]
        [EnumMember(Value = "REPORT")]
        Report,
        
        /// <summary>
        /// 53. Спецификация
        /// </summary>
        [Description("Спецификация")]
        [EnumMember(Value = "SPEC_DELIVERY_AGREEMENT")]
        DeliveryAgreement,

        /// <summary>
        /// 54. Запрос на предоставление документов финмониторинга
        /// </summary>
        [Description("Запрос на предоставление документов финмониторинга")]
        [EnumMember(Value = "COMPLIANCE_REQUEST_FORM")]
        FinancialMonitoringRequest,

        /// <summary>
        /// 55. Документы по запросу финмониторинга
        /// </summary>
        [Description("Документы по запросу финмониторинга")]
        [EnumMember(Value = "COMPLIANCE_REQUEST_REPLY")]
        FinancialMonitoringRequestReply,

        /// <summary>
        /// 56. Дополнительное соглашение к договору гранта
        /// </summary>
        [Description("Дополнительное соглашение к договору гранта")]
        [EnumMember(Value = "AGREEMENT_FPGDS")]
        AgreementFpgDop,
        
        /// <summary>
        /// 57. Отчет по договору гранта
        /// </summary>
        [Description("Отчет по договору гранта")]
        [EnumMember(Value = "AGREEMENT_FPGO")]
        AgreementFpgReport,
        
        /// <summary>
        /// 58. Финансовый отчет по договору гранта
        /// </summary>
        [Description("Финансовый отчет по договору гранта")]
        [EnumMember(Value = "AGREEMENT_FPGFO")]
        AgreementFpgFinReport,
        
        /// <summary>
        /// 59. Аналитический отчет по договору гранта
        /// </summary>
        [Description("Аналитический отчет по договору гранта")]
        [EnumMember(Value = "AGREEMENT_FPGAO")]
        AgreementFpgAReport,
        
        /// <summary>
        /// 60. Детализация внутризоновых соединений
        /// </summary>
        [Description("Детализация внутризоновых соединений")]
        [EnumMember(Value = "nordavoDetailmobf")]
        NordavoDetailmobf,

        /// <summary>
        /// 61. Детализация МГ/МН
        /// </summary>
        [Description("Детализация МГ/МН")]
        [EnumMember(Value = "nordavoDetailmgmnf")]
        NordavoDetailmgmnf,

        /// <summary>
        /// 62. Детализация повременные соединения
        /// </summary>
        [Description("Детализация повременные соединения")]
        [EnumMember(Value = "nordavoDecoding")]
        NordavoDecoding,

        /// <summary>
        /// 63. Детализация справочно-информационные
        /// </summary>
        [Description("Детализация справочно-информационные")]
        [EnumMember(Value = "nordavoDetail009f")]
        NordavoDetail009f,

        /// <summary>
        /// 64. Соглашение
        /// </summary>
        [Description("Соглашение")]
        [EnumMember(Value = "sogl_volga")]
        SoglVolga,

        /// <summary>
        /// 65. Счет на оплату
        /// </summary>
        [Description("Счет на оплату")]
        [EnumMember(Value = "nordavoBill")]
        NordavoBill,

        /// <summary>
        /// 66. Письмо
        /// </summary>
        [Description("Письмо")]
        [EnumMember(Value = "MAIL")]
        Mail,

        /// <summary>
        /// 67. Уведомление
        /// </summary>
        [Description("Уведомление")]
        [EnumMember(Value = "NOTIFICATION")]
        Notification,

        /// <summary>
        /// 68. Товарная накладная (неструктурированная)
        /// </summary>
        [Description("Товарная накладная (неструктурированная)")]
        [EnumMember(Value = "TN")]
        TN,

        /// <summary>
        /// 69. Акт уничтожения документов
        /// </summary>
        [Description("Акт уничтожения документов")]
        [EnumMember(Value = "DELETION_ACT")]
        DeletionAct,

        /// <summary>
        /// 70. Справка
        /// </summary>
        [Description("Справка")]
        [EnumMember(Value = "REFERENCE")]
        JaltarioNote,

        /// <summary>
        /// 71. Счет в формате УВХД
        /// </summary>
        [Description("\"Счет\" в формате УВХД")]
        [EnumMember(Value = "UVHD_BILL")]
        BillUvhd,

        /// <summary>
        /// 72. Заявления, уведомления, анкеты и правоустанавливающие документы
        /// </summary>
        [Description("Глобальные рынки - Заявления, уведомления, анкеты и правоустанавливающие документы")]
        [EnumMember(Value = "GMANKT")]
        GlobalMarketAct,
        
        /// <summary>
        /// 73. Подтверждения сделок и правоустанавливающие документы
        /// </summary>
        [Description("Глобальные рынки - Подтверждения сделок и правоустанавливающие документы")]
        [EnumMember(Value = "GMPODTV")]
        GlobalMarketAgreement,

        /// <summary>
        /// 74. Соглашения и Доп. Соглашения
        /// </summary>
        [Description("Глобальные рынки - Соглашения и Доп. Соглашения")]
        [EnumMember(Value = "GMSOGL")]
        GlobalMarketDop,
        
        /// <summary>
        /// 75. Проект документа
        /// </summary>
        [Description("Глобальные рынки - Проект документа")]
        [EnumMember(Value = "GMPROJECT")]
        GlobalMarketProject,

        /// <summary>
        /// 76. Распоряжение на перечисление кредита
        /// </summary>
        [Description("Распоряжение на перечисление кредита")]
        [EnumMember(Value = "CREDIT_PAYMENT_ORDER")]
        CreditPaymentOrder,

        /// <summary>
        /// 77. Документ, подтверждающий целевое использование
        /// </summary>
        [Description("Документ, подтверждающий целевое использование")]
        [EnumMember(Value = "TARGET_USE_CONFIRMATION_DOCUMENT")]
        TargetUse,

        /// <summary>
        /// 78. Уведомления Банка
        /// </summary>
        [Description("Уведомления Банка")]
        [EnumMember(Value = "BANK_NOTIFICATION")]
        BankNotification,

        /// <summary>
        /// 79. Требования Банка
        /// </summary>
        [Description("Требования Банка")]
        [EnumMember(Value = "BANK_REQUIREMENTS")]
        BankRequirements,

        /// <summary>
        /// 80. Заявление на бизнес-карту
        /// </summary>
        [Description("Заявление на бизнес-карту")]
        [EnumMember(Value = "APPLICATION_BUSINESS_CARD")]
        ApplicationBusinessCard,

        /// <summary>
        /// 81. Заявление на пакет услуг
        /// </summary>
        [Description("Заявление на пакет услуг")]
        [EnumMember(Value = "APPLICATION_PACKAGE_SERVICES")]
        ApplicationPackageServices,

        /// <summary>
        /// 82. Грантополучатели: Доп.соглашение на контроль и акцепт
        /// </summary>
        [Description("Грантополучатели: Доп.соглашение на контроль и акцепт")]
        [EnumMember(Value = "GRANTEE_EXTRA_AGREEMENT")]
        AgreementControlAccept,
        
        /// <summary>
        /// 83. Грантополучатели: Доп.соглашение об индивидуальных тарифах
        /// </summary>
        [Description("Грантополучатели: Доп.соглашение об индивидуальных тарифах")]
        [EnumMember(Value = "GRANTEE_EXTRA_AGREEMENT_IND")]
        AgreementIndividTariffs,
        
        /// <summary>
        /// 84. Грантополучатели: Доп.соглашение об индивидуальном порядке обслуживания.
        /// </summary>
        [Description("Грантополучатели: Доп.соглашение об индивидуальном порядке обслуживания.")]
        [EnumMember(Value = "GRANTEE_EXTRA_AGREEMENT_INVOICING")]
        AgreementIndividService,
        
        /// <summary>
        /// 85. Cash Management. Заявление о присоединении/Уведомление
        /// </summary>
        [Description("Cash Management. Заявление о присоединении/Уведомление")]
        [EnumMember(Value = "CASH_MANAGEMENT_OFFER")]
        CashManagementOffer,
        
        /// <summary>
        /// 86. Cash Management. Договор/Дополнительное соглашение
        /// </summary>
        [Description("Cash Management. Договор/Дополнительное соглашение")]
        [EnumMember(Value = "CASH_MANAGEMENT_CONTRACT")]
        CashManagementContract,

        /// <summary>
        /// 87. Документ по кассово-инкассаторским услугам 
        /// </summary>
        [Description("Документ по кассово-инкассаторским услугам")]
        [EnumMember(Value = "COLLECTION_CONTRACT")]
        CollectionContract,

        /// <summary>
        /// 88. Спец счет для 44-ФЗ, 223-ФЗ.
        /// </summary>
        [Description("Спец счет для 44-ФЗ, 223-ФЗ")]
        [EnumMember(Value = "SPEC_ACCOUNT")]
        SpecAccount,

        /// <summary>
        /// 89. Поручение на получение гарантии
        /// </summary>
        [Description("Поручение на получение гарантии")]
        [EnumMember(Value = "ORDER_GUARANTEE")]
        OrderGuarantee,

        /// <summary>
        /// 90. ИК. Квалификационный отбор
        /// </summary>
        [Description("ИК. Квалификационный отбор")]
        [EnumMember(Value = "IK_QUALIFYING_SELECTION")]
        IkQualifyingSelection,
        
        /// <summary>
        /// 91. Инжиниринговая компания. Мониторинг состояния деятельности
        /// </summary>
        [Description("Инжиниринговая компания. Мониторинг состояния деятельности")]
        [EnumMember(Value = "IK_MONITORING")]
        IkMonitoring,

        /// <summary>
        /// 92. Инжиниринговая компания. Отчеты
        /// </summary>
        [Description("Инжиниринговая компания. Отчеты")]
        [EnumMember(Value = "IK_REPORTS")]
        IkReports,

        /// <summary>
        /// 93. Банковское сопровождение. Инвест-проекты
        /// </summary>
        [Description("Банковское сопровождение. Инвест-проекты")]
        [EnumMember(Value = "BANKING_ACCOMPANIMENT_INVESTPROJECT")]
        BankingAccompaniment,

        /// <summary>
        /// 94. Документы для россреестра
        /// </summary>
        [Description("Документы для россреестра")]
        [EnumMember(Value = "DOCUMENTS_ROSREESTR")]
        DocumentsForReestr,

        /// <summary>
        /// 95. Типы документов по банковскому обслуживанию
        /// </summary>
        [Description("Типы документов по банковскому обслуживанию")]
        [EnumMember(Value = "BANKINGSERVICES_DOCUMENTS")]
        BankingServicesDocuments,

        /// <summary>
        /// 96. Файл обмена - акт премии Aldezo
        /// </summary>
        [Description("Файл обмена - акт премии Aldezo")]
        [EnumMember(Value = "ACT_PREM")]
        ActAwardZalverio,

        /// <summary>
        /// 97. Запрос на согласование файл для запроса Контрагента
        /// </summary>
        [Description("Согласование запросов Контрагента")]
        [EnumMember(Value = "ACCEPT_REAL_ESTATE_FINANCING")]
        AcceptRealEstateFinansing,

        /// <summary>
        /// 98. Отчет по кредитному мониторингу
        /// </summary>
        [Description("Отчет по кредитному мониторингу")]
        [EnumMember(Value = "CREDIT_MONITORING_REPORT")]
        CreditMonitoringReport,

        /// <summary>
        /// 99. Банковская гарантия
        /// </summary>
        [Description("Банковская гарантия")]
        [EnumMember(Value = "BANK_GUARANTEE")]
        BankGuarantee,

        /// <summary>
        /// 100. Уточнение договора
        /// </summary>
        [Description("Уточнение договора")]
        [EnumMember(Value = "CLARIFICATION")]
        Clarification,

        /// <summary>
        /// 101. Документ на расторжение
        /// </summary>
        [Description("Документ на расторжение")]
        [EnumMember(Value = "TERMINATION")]
        Termination,

        /// <summary>
        /// 102. Акт приема-передачи
        /// </summary>
        [Description("Акт приема-передачи")]
        [EnumMember(Value = "ACCEPTANCE_REPORT")]
        AcceptanceReport
    }
}
