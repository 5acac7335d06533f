/*
 * Set of correction flags for upload: operator info, EDI codes, file id and name, totals, and
 * customs declaration number.
 */
using Connector.Common.Core;

namespace Connector.Common.Settings.UploadSettings
{
    public class CorrectionStruct : IDeepCloneable<CorrectionStruct>
    {
        public bool OperatorEdoInfo { get; set; }
        public bool SenderAndReceiverEdiCodes { get; set; }
        public bool FileId { get; set; }
        public bool FileName { get; set; }
        public bool TotalSums { get; set; }
        public bool CustomsDeclarationNumber { get; set; }

        /// <summary>
        /// Every member is a bool, so a memberwise copy is already complete.
        /// </summary>
        public CorrectionStruct DeepClone()
        {
            return (CorrectionStruct)this.MemberwiseClone();
        }
    }
}
