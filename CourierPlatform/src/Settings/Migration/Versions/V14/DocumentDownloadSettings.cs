/*
 * Sealed document download shape with Need flags, reload switches, masks, a date range and a
 * type-code priority list, added to the inherited Form and Mask.
 */
using System;
using CourierPlatform.Settings.Migration.Versions.V11;

namespace CourierPlatform.Settings.Migration.Versions.V14
{
	public sealed class DocumentDownloadSettings : BaseDownloadSettings
	{
		public bool IsDocflowCompleted { get; set; }
		public bool NeedDownloadTicket { get; set; }
		public bool NeedDownloadSign { get; set; }
		public bool NeedDownloadProtocol { get; set; }
		/// <summary>
		/// The protocol and PDF masks default to the OriginalName placeholder; ExternMask has no
		/// default and stays null when absent.
		/// </summary>
		public string ProtocolMask { get; set; } = "{OriginalName}";
		public bool CanReloadProtocol { get; set; }
		public bool NeedDownloadPdf { get; set; }
		public string PdfMask { get; set; } = "{OriginalName}";
		public bool CanReloadPdf { get; set; }
		public bool CanReloadZip { get; set; }
		public string ExternMask { get; set; }
		public DateTime DateFrom { get; set; }
		public DateTime DateTo { get; set; }
		public DocumentTypeCodesPriority Priority { get; set; } = new DocumentTypeCodesPriority();
	}
}
