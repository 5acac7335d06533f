/*
 * Folder entry for upload by name, with a file-name mask and a date format.
 */
using System;
using CourierPlatform.Settings.Migration.Versions.V11;

namespace CourierPlatform.Settings.Migration.Versions.V15
{
	public class NotStructByNameFolder : UsePathSetting
	{
		public static readonly string PathView = "Обзор...";
		/// <summary>
		/// Four NotStructByNameMask placeholders in braces joined by __; if the members print as
		/// their names, the result is {ReceiverId}__{Number}__{Date}__{TypeCode}.
		/// </summary>
		public static readonly string DefaultMask = $"{{{NotStructByNameMask.ReceiverId}}}{UploadNotStructByName.Delimiter}" +
			$"{{{NotStructByNameMask.Number}}}{UploadNotStructByName.Delimiter}" +
			$"{{{NotStructByNameMask.Date}}}{UploadNotStructByName.Delimiter}" +
			$"{{{NotStructByNameMask.TypeCode}}}";
		public string Mask { get; set; } = DefaultMask;

		/// <summary>
		/// Produces eight digits: day, month, then four-digit year.
		/// </summary>
		public string FormatDate { get; set; } = "ddMMyyyy";
	}
}
