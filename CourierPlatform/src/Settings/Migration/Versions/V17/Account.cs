/*
 * Per-account settings shape that takes Sign and Download from V16 and Upload from V15 by explicit
 * qualification, and adds an Mchd section.
 */
using System;
using System.Xml.Serialization;
using CourierPlatform.Settings.Migration.Versions.V11;
using CourierPlatform.Settings.Migration.Versions.V15;
using CourierPlatform.Settings.Migration.Versions.V16;

namespace CourierPlatform.Settings.Migration.Versions.V17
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
		public V16.CourierSign Sign { get; set; }
		public V16.DownloadSettings Download { get; set; }
		public V15.CourierUpload Upload { get; set; }
		public UsePathSetting Reject { get; set; }
		public CourierFactoring Factoring { get; set; }
		/// <summary>
		/// Mchd resolves to the MchdSettings declared in this namespace and stays null when the
		/// element is absent.
		/// </summary>
		public MchdSettings Mchd { get; set; }
	}
}
