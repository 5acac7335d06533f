/*
 * Mchd section shape with a switch, a view type that defaults to All, identifiers, file paths and
 * two optional dates.
 */
using System;
using System.Xml.Serialization;
using Syletro.Eds.Core;

namespace CourierPlatform.Settings.Migration.Versions.V17
{
	public class MchdSettings
	{
		public bool Enabled { get; set; }
		public MchdViewType MchdViewType { get; set; } = MchdViewType.All;
		public string Uuid { get; set; }
		public string AccessMode { get; set; }
		public string FileName { get; set; }
		public string FilePath { get; set; }
		public string SignaturePath { get; set; }
		/// <summary>
		/// IsNullable makes a null date serialize as an element marked xsi:nil instead of being
		/// left out.
		/// </summary>
		[XmlElement(IsNullable = true)]
		public DateTime? StartDate { get; set; }
		public string InternalRegistrationNumber { get; set; }
		[XmlElement(IsNullable = true)]
		public DateTime? InternalRegistrationDate { get; set; }
	}
}
