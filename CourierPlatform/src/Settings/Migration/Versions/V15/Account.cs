/*
 * Per-account settings shape that takes Sign and Download from V14 by explicit qualification and
 * takes Upload from this namespace's CourierUpload.
 */
using System;
using System.Xml.Serialization;
using CourierPlatform.Settings.Migration.Versions.V11;
using CourierPlatform.Settings.Migration.Versions.V14;

namespace CourierPlatform.Settings.Migration.Versions.V15
{
	[Serializable]
	public class Account
	{
		public string ApiKey { get; set; }
		public string ConnectorLogin { get; set; }
		public string Folder { get; set; }
		public string IdEdo { get; set; }
		public string Inn { get; set; }
		public string Kpp { get; set; }
		public string Login { get; set; }
		public string Password { get; set; }
		public V14.CourierSign Sign { get; set; }
		public V14.DownloadSettings Download { get; set; }
		public CourierUpload Upload { get; set; }
		public UsePathSetting Reject { get; set; }
		/// <summary>
		/// Reject and Factoring are looked up in this namespace first, then through the imports.
		/// </summary>
		public CourierFactoring Factoring { get; set; }
	}
}
