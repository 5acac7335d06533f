/*
 * Sealed download shape that adds per-document switches, masks, a date range, and Contragent and
 * type-code lists to the Form and Mask it inherits.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using CourierPlatform.Settings.Migration.Versions.V06;
using CourierPlatform.Settings.Migration.Versions.V11;

namespace CourierPlatform.Settings.Migration.Versions.V12
{
	public sealed class Document : BaseDownloadSettings
	{
		public bool IsDocflowCompleted { get; set; }
		public bool IsTicket { get; set; }
		public bool IsSign { get; set; }
		public bool IsProtocol { get; set; }
		public string ProtocolMask { get; set; }
		public bool CanReloadProtocol { get; set; }
		public bool IsPdf { get; set; }
		public string PdfMask { get; set; }
		public bool CanReloadPdf { get; set; }
		public bool CanReloadZip { get; set; }
		public string ExternMask { get; set; }
		/// <summary>
		/// These properties are non-nullable, so an absent DateFrom or DateTo element deserializes
		/// as DateTime.MinValue.
		/// </summary>
		public DateTime DateFrom { get; set; }
		public DateTime DateTo { get; set; }
		public bool ByContragents { get; set; }
		/// <summary>
		/// XmlArrayItem names each list entry; both type-code lists use TypeCode items and differ
		/// only in their wrapper element names.
		/// </summary>
		[XmlArrayItem("Contragent")]
		public List<Contragent> Contragents { get; set; }
		public bool ByTypeCode { get; set; }
		[XmlArrayItem("TypeCode")]
		public List<string> TypeCodes { get; set; }
		public bool ByTypeCodesPriority { get; set; }
		[XmlArrayItem("TypeCode")]
		public List<string> TypeCodesPriority { get; set; }
	}
}
