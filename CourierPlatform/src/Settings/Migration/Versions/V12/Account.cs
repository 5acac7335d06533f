/*
 * Per-account settings shape with the same members as the V11 account.
 */
using System;
using CourierPlatform.Settings.Migration.Versions.V11;

namespace CourierPlatform.Settings.Migration.Versions.V12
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
		/// <summary>
		/// Download resolves to the DownloadSettings declared in this namespace; the other section
		/// types are looked up here first, then through the V11 import.
		/// </summary>
		public DownloadSettings Download { get; set; }
		public CourierUpload Upload { get; set; }
		public UsePathSetting Reject { get; set; }
		public CourierFactoring Factoring { get; set; }
	}
}
