namespace CourierPlatform.Settings.Migration.Versions.V15
{
    /// <summary>
    /// Элементы свойств не структурированных по имени
    /// </summary>
    public enum NotStructByNameMask
    {
        /// <summary>
        /// Получатель
        /// </summary>
        ReceiverId,

        /// <summary>
        /// ИНН КПП
        /// </summary>
        InnKpp,

        /// <summary>
        /// Номер документа
        /// </summary>
        Number,

        /// <summary>
        /// Дата документа
        /// </summary>
        Date,

        /// <summary>
        /// Тип документа
        /// </summary>
        TypeCode,

        /// <summary>
        /// Комментарий
        /// </summary>
        Comment,

        /// <summary>
        /// Признак запроса ЭЦП
        /// </summary>
        RequestSign,

        /// <summary>
        /// Сумма без НДС
        /// </summary>
        NetSum,

        /// <summary>
        /// Общая сумма
        /// </summary>
        TotalSum,

        /// <summary>
        /// Сумма НДС
        /// </summary>
        VatSum,

        /// <summary>
        /// Основание документа
        /// </summary>
        Relation,

        /// <summary>
        /// Владелец номерного документа
        /// </summary>
        ParentDocumentId,

        /// <summary>
        /// Тип штриходового кода
        /// </summary>
        BarcodeType,

        /// <summary>
        /// Значение штриходового кода
        /// </summary>
        BarcodeValue,

        /// <summary>
        /// Номер контракта
        /// </summary>
        ContractNumber,
        
        /// <summary>
        /// Дата контракта
        /// </summary>
        ContractDate,

        /// <summary>
        /// Mime-тип файла передаходового документа/квитанции
        /// </summary>
        ContentMimeType,

        /// <summary>
        /// Атрибут маски
        /// </summary>
        AttributeKey,

        /// <summary>
        /// Мусор, ничего далее не применяется
        /// </summary>
        Trash
    }
}
