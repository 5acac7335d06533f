namespace Connector.Common.Settings.FilterSettings
{
    /// <summary>
    /// Direction switches plus two filters. Both filters are reference types and are cloned
    /// separately.
    /// </summary>
    public class BaseFilters : IDeepCloneable<BaseFilters>
    {
        public BaseFilters DeepClone()
        {
            var clone = (BaseFilters)this.MemberwiseClone();
            // Consumers expect both filters to be non-null. That holds after cloning only as long
            // as the source members are non-null.
            clone.ContragentFilter = this.ContragentFilter?.DeepClone();
            clone.DocumentTypeFilter = this.DocumentTypeFilter?.DeepClone();

            return clone;
        }

        /// <summary>
        /// Выгружать входящие
        /// </summary>
        public bool DirectionIn { get; set; } = true;

        /// <summary>
        /// Выгружать исходящие
        /// </summary>
        public bool DirectionOut { get; set; } = true;

        /// <summary>
        /// Фильтры для выгружаемых документов.
        /// Свойство всегда должно быть инициализированным.
        /// </summary>
        public ContragentFilter ContragentFilter { get; set; } = new ContragentFilter();

        /// <summary>
        /// Виды выгружаемых документов (вида ДО, УПД и т.п).
        /// Свойство всегда должно быть инициализированным.
        /// </summary>
        public DocumentTypeFilter DocumentTypeFilter { get; set; } = new DocumentTypeFilter();
    }
}
