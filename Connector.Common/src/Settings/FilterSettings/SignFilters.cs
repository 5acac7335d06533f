/*
 * Sign-time filters: the base direction, contragent and type filters plus a correction-document
 * filter.
 */
namespace Connector.Common.Settings.FilterSettings
{
    public class SignFilters : BaseFilters, IDeepCloneable<SignFilters>
    {
        /// <summary>
        /// Разрешить подпись документов вида УКД
        /// </summary>
        public CorrectionDocumentTypeFilter CorrectionDocumentTypeFilter { get; set; } = new();

        /// <summary>
        /// Hides the base DeepClone, so a call through a BaseFilters reference runs the base
        /// version and shares CorrectionDocumentTypeFilter with the source.
        /// </summary>
        public new SignFilters DeepClone()
        {
            var clone = (SignFilters)this.MemberwiseClone();
            clone.DocumentTypeFilter = this.DocumentTypeFilter?.DeepClone();
            clone.ContragentFilter = this.ContragentFilter?.DeepClone();
            clone.CorrectionDocumentTypeFilter = this.CorrectionDocumentTypeFilter?.DeepClone();
            return clone;
        }
    }
}
