/*
 * Six independent flags for the correction part of a structured upload, referenced by
 * BaseUploadStruct.Correction.
 */
namespace CourierPlatform.Settings.Migration.Versions.V15
{
	public class CorrectionStruct
	{
		public bool OperatorEdoInfo { get; set; }
		public bool SenderAndReceiverEdiCodes { get; set; }
		public bool FileId { get; set; }
		public bool FileName { get; set; }
		public bool TotalSums { get; set; }
		public bool CustomsDeclarationNumber { get; set; }
	}
}
