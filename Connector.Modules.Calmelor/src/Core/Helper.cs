/*
 * Builds file names from placeholder masks, packs documents and tickets with their signature files
 * into zip archives, and reads and writes the module's settings as XML. BuildDocumentName and
 * BuildTicketName fill masks from document or ticket fields, and TicketSaveToZip takes the mask
 * and target folder from CalmelorSettings. LoadSettings writes a defaults file when none exists
 * before it deserializes, and it shares the per-account path from SettingsFilePath with
 * SaveSettings. The zip and save helpers log their errors and do not rethrow them.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using Connector.Common;
using Connector.Common.Core;
using Connector.Modules.Calmelor.UI;
using Ionic.Zip;
using Syletro.Eds.Api;
using Syletro.Eds.Core;
using Sphere.Shared.Core;

#endregion

namespace Connector.Modules.Calmelor.Core
{
	/// <summary>
	/// Вспомогательный класс для работы с модулем
	/// </summary>
	public static class Helper
	{
		/// <summary>
		/// Code page passed to Encoding.GetEncoding for every archive built here, so entry names
		/// are written in that single-byte encoding.
		/// </summary>
		private const int CodePage = 866;
		private const string OriginalNameMask = "{OriginalName}";

		/// <summary>
		/// Создает имя документа по маске.
		/// </summary>
		public static string BuildDocumentName(string mask, IDocinfo docInfo)
		{
            Ensure.NotNull(docInfo, "docInfo");

			// A null mask stays null through the chain, so the result is only the extension.
			// Slashes are replaced after substitution, so separators inside field values also
			// become underscores: mask "{1}" with Number "12/A" gives "12_A".
			mask = mask
			?.Replace(OriginalNameMask, Path.GetFileNameWithoutExtension(docInfo.Filename))
			.Replace("{id}", docInfo.Id.ToString(CultureInfo.InvariantCulture))
			.Replace("{0}", docInfo.DateCreated.ToString("ddMMyyyy", CultureInfo.InvariantCulture))
			.Replace("{1}", docInfo.Number)
			.Replace("{2}", docInfo.ParticipantName)
			.Replace("{3}", docInfo.Date.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture))
			.Replace("{4}", docInfo.Date.Month.ToString(CultureInfo.InvariantCulture))
			.Replace("{5}", docInfo.SenderInn)
			.Replace("{6}", docInfo.ReceiverInn)
			.Replace("{7}", docInfo.FormTypeStr)
			.Replace("{8}", docInfo.DocumentTypeCode)
			.Replace('/', '_')
			.Replace('\\', '_');

			// The extension always comes from the original file name, e.g. "12_A" + ".xml".
			return mask + Path.GetExtension(docInfo.Filename);
		}

		/// <summary>
		/// Сохраняет документ в zip-архив.
		/// </summary>
		public static void DocumentSaveToZip(IClientWrapper clientWrapper, long documentId, string fullFileName)
		{
			try
			{
				// The name without extension is taken from this adjusted path and later becomes
				// the archive name.
				fullFileName = CommonHelper.GetFreeFileName(fullFileName);
				var fileContent = clientWrapper.GetDocumentContent(documentId);
				string name = Path.GetFileNameWithoutExtension(fullFileName);

                var signsInfo = clientWrapper.GetSignatures(documentId);
                var failed = signsInfo.Item1;
                var documentSigns = signsInfo.Item2;

                // If fetching signatures failed, the method returns without saving or logging
                // anything.
                if (failed)
                    return;
                
                Ensure.NotNull(fileContent, "fileContent");
                Ensure.NotNull(documentSigns, "documentSigns");
                
                using (var zip = new ZipFile(System.Text.Encoding.GetEncoding(CodePage)))
				{
					zip.AddEntry(fileContent.Filename, fileContent.Content);

                    foreach (var file in documentSigns.GetSignFiles(fileContent.Filename))
                    {
                        var fileName = file.Item2;
                        var content = file.Item3;

                        // Signature entries are renamed, e.g. "doc_sgn1.sgn" becomes "doc.sgn".
                        var zipFileName = fileName.Replace("_sgn1.sgn", ".sgn");
						zip.AddEntry(zipFileName, content);
					}

					// When the path contains ".zip" nowhere, it is rebuilt in the same folder as
					// the zip name: "D:\out\inv.xml" becomes "D:\out\inv.zip".
					if (fullFileName != null && !fullFileName.Contains(".zip"))
						fullFileName = Path.Combine(Path.GetDirectoryName(fullFileName) ?? throw new InvalidOperationException(), name + ".zip");

                    // Checked again because the path may have changed to a new .zip name.
                    fullFileName = CommonHelper.GetFreeFileName(fullFileName);
					zip.Save(fullFileName);
					Logger.Write(string.Format("Документ c идентификатором [{0}] загружен [{1}]",
						documentId, fullFileName));
				}
			}
			catch (Exception ex)
			{
				// Every failure, including the Ensure checks, ends here; the caller is not told
				// that nothing was saved.
				Logger.Write("При скачивании документа возникла ошибка.", ex);
			}
		}

		/// <summary>
		/// Получить маску имени файла документа.
		/// </summary>
		public static string LoadFileNameMask(string downloadFileNameMask)
		{
			// Masks are stored with a "{id}" prefix added by SaveFileNameMask; this strips those
			// four characters, so "{id}_{1}" gives "_{1}". Without the prefix an empty mask is
			// returned.
			if (!downloadFileNameMask.StartsWith("{id}", StringComparison.Ordinal))
				return string.Empty;

			return downloadFileNameMask.Remove(0, 4);
		}

		/// <summary>
		/// Загружает настройки из xml.
		/// </summary>
		public static CalmelorSettings LoadSettings(IClientWrapper clientWrapper)
		{
			var settingsFilePath = SettingsFilePath(clientWrapper);

			if (!File.Exists(settingsFilePath))
			{
				// The first call creates the file with default settings so the read below can find
				// it.
				SaveSettings(new CalmelorSettings(), clientWrapper);
			}

			Logger.Write("Настройки модуля файл " + settingsFilePath + ".");
			// A null result from deserialization falls back to default settings.
			return Utils.DeserializeFromFile<CalmelorSettings>(settingsFilePath) ?? new CalmelorSettings();
		}

		/// <summary>
		/// Settings live per account under "Courier\&lt;login&gt;\CalmelorSettings.xml" next to the
		/// assembly.
		/// </summary>
		private static string SettingsFilePath(IClientWrapper clientWrapper) => Path.Combine(Path.Combine(Path.Combine(
			Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)  ?? throw new InvalidOperationException(), "Courier"), clientWrapper.AccountConfigurations.ConnectorLogin), "CalmelorSettings.xml");

		/// <summary> Сохранить маску имени файла документа. </summary>
		public static string SaveFileNameMask(string fileNameMask)
		{
			// Counterpart of LoadFileNameMask, which removes this prefix again.
			return "{id}" + fileNameMask;
		}

		/// <summary>
		/// Сохраняет настройки в xml в файл "CalmelorSettings.xml".
		/// </summary>
		public static void SaveSettings(CalmelorSettings settings, IClientWrapper clientWrapper)
		{
			try
			{
                // Overwrites any existing file; an exception here, such as a missing account
                // folder, is caught and logged.
                using (var file = new StreamWriter(SettingsFilePath(clientWrapper)))
				{
					var xml = new XmlSerializer(typeof(CalmelorSettings));
					var namespaces = new XmlSerializerNamespaces();
					xml.Serialize(file, settings, namespaces);
					Logger.Write("Настройки модуля сохранены успешно.");
				}
			}
			catch (Exception ex)
			{
				Logger.Write("Ошибка сохранения настроек в xml.", ex);
			}
		}

		/// <summary>
		/// Сохраняет квитанцию в zip-архив.
		/// </summary>
		public static void TicketSaveToZip(TicketDetails ticket, Direction direction, CalmelorSettings settings)
		{
            // Checked outside the try, so a null ticket throws to the caller, unlike the other
            // failures in this method.
            Ensure.NotNull(ticket, "ticket");

			try
			{
				using (var zip = new ZipFile(System.Text.Encoding.GetEncoding(CodePage)))
				{
					zip.AddEntry(ticket.Content.Filename, ticket.Content.Content);
                    foreach (var file in ticket.GetSignFiles((string)null))
                    {
                        var fileName = file.Item2;
                        var content = file.Item3;

                        var zipFileName = fileName.Replace("_sgn1.sgn", ".sgn");
						zip.AddEntry(zipFileName, content);
					}

					string zipPath;
					// Any direction other than In uses the outgoing mask and folder.
					if (direction == Direction.In)
					{
						// A null mask makes BuildTicketName return null, so the archive name is
						// just ".zip".
						var zipFileName = BuildTicketName(settings.InTicketsFileNameMask, ticket) + ".zip";
						zipPath = Path.Combine(settings.InTicketsFolder, zipFileName);
					}
					else
					{
						var zipFileName = BuildTicketName(settings.OutTicketsFileNameMask, ticket) + ".zip";
						zipPath = Path.Combine(settings.OutTicketsFolder, zipFileName);
					}
					zipPath = CommonHelper.GetFreeFileName(zipPath);

					zip.Save(zipPath);
					Logger.Write(string.Format("Квитанция c идентификатором [{0}] загружена [{1}]",
						ticket.Id, zipPath));
				}
			}
			catch (Exception ex)
			{
				Logger.Write("При скачивании квитанции возникла ошибка.", ex);
			}
		}

		/// <summary>
		/// Unlike BuildDocumentName, this adds no extension and does not replace slashes. For
		/// example, mask "{id}_{1}" with Id 42 and DocumentId 7 gives "42_7".
		/// </summary>
		private static string BuildTicketName(string mask, Ticket ticket)
		{
            Ensure.NotNull(ticket, "ticket");

			return mask?
				.Replace("{id}", ticket.Id.ToString(CultureInfo.InvariantCulture))
				.Replace("{0}", ticket.Date.ToString("ddMMyyyy", CultureInfo.InvariantCulture))
				.Replace("{1}", ticket.DocumentId.ToString())
				.Replace("{2}", ticket.Direction.ToString())
				.Replace("{3}", ticket.Type.ToString())
				.Replace("{4}", ticket.ExtendedType.ToString());
		}
	}
}
