/*
 * Sign filter for correction documents: an Enabled flag, lists of allowed codes for the correcting
 * and the corrected documents, and a fixed set of custom document types.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Connector.Common.Core;

namespace Connector.Common.Settings.FilterSettings;

/// <summary>
/// AvailableTypes builds a new set on every read and is marked XmlIgnore, so it is not saved with
/// the settings.
/// </summary>
public class CorrectionDocumentTypeFilter : IDeepCloneable<CorrectionDocumentTypeFilter>
{
    /// <summary>
    /// КНД УПД:
    /// 1115131
    /// 1115125
    /// 1115127
    /// 1115133
    /// </summary>
    [XmlIgnore]
    public static HashSet<CustomDocumentType> AvailableTypes => new HashSet<CustomDocumentType>()
    {
        CustomDocumentType.UpdInfo,
        CustomDocumentType.UpdInvoice,
        CustomDocumentType.UpdInvoiceInfo,
        CustomDocumentType.UcdDic,
        CustomDocumentType.UcdInvoice,
        CustomDocumentType.UcdInvoiceDic,
    };

    /// <summary>
    /// Использовать фильтр
    /// </summary>
    public bool Enabled { get; set; }

    /// <summary>
    /// Разрешённые типы исправляющих документов (коды КНД)
    /// </summary>
    [XmlArrayItem("DocumentTypeCode")]
    public List<string> CorrectedTypeCodes { get; set; } = new();

    /// <summary>
    /// Разрешённые типы исправляемых документов (коды КНД)
    /// </summary>
    [XmlArrayItem("DocumentTypeCode")]
    public List<string> OriginalTypeCodes { get; set; } = new();

    /// <summary>
    /// Each list is replaced by its own DeepClone result instead of sharing the source's reference;
    /// a null list stays null.
    /// </summary>
    public CorrectionDocumentTypeFilter DeepClone()
    {
        var cf = (CorrectionDocumentTypeFilter)this.MemberwiseClone();

        cf.CorrectedTypeCodes = CorrectedTypeCodes?.DeepClone();
        cf.OriginalTypeCodes = OriginalTypeCodes?.DeepClone();

        return cf;
    }
}
