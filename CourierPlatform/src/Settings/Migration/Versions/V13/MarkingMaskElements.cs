namespace CourierPlatform.Settings.Migration.Versions.V13
{
    /// <summary>
    /// Доступные в настройках для формиования значения маркировки элементы
    /// </summary>
    public static class MarkingMaskElements
    {
        /// <summary>
        /// Идентификатор документа
        /// </summary>
        public const string Id = "{id}";

        /// <summary>
        /// Идентификатор квитанции
        /// </summary>
        public const string TechnologicalTicketId = "{TechnologicalTicketId}";

        /// <summary>
        /// Дата-время загрузки документа
        /// </summary>
        public const string CreatedDateTime = "{CreatedDateTime}";

        /// <summary>
        /// Внутренний номер пакета
        /// </summary>
        public const string TransportPackageIdInternal = "{TransportPackageIdInternal}";
    }
}
