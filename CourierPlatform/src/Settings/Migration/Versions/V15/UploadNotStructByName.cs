/*
 * Upload-by-name section with switches and a folder list that starts empty; the static Delimiter
 * is not serialized and joins mask placeholders.
 */
using System.Collections.Generic;

namespace CourierPlatform.Settings.Migration.Versions.V15
{
	public class UploadNotStructByName
	{
		public static readonly string Delimiter = "__";
		public bool Enabled { get; set; }
		public bool WithSignature { get; set; }
		public List<NotStructByNameFolder> Folders { get; set; } = new List<NotStructByNameFolder>();
	}
}
