/*
 * Per-account settings shape whose Sign and Download sections resolve to the CourierSign and
 * DownloadSettings declared in this namespace.
 */
using System;
using System.Xml.Serialization;
using CourierPlatform.Settings.Migration.Versions.V11;
using CourierPlatform.Settings.Migration.Versions.V13;

namespace CourierPlatform.Settings.Migration.Versions.V14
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
		public CourierSign Sign { get; set; }
		public DownloadSettings Download { get; set; }
		/// <summary>
		/// Explicit qualification takes Upload from V13 regardless of what the imports or this
		/// namespace declare.
		/// </summary>
		public V13.CourierUpload Upload { get; set; }
		public UsePathSetting Reject { get; set; }
		public CourierFactoring Factoring { get; set; }
	}
}
