/*
 * Lets the user choose license XML files and checks each through the licenses worker. A file that
 * passes is copied into the license folder taken from the kernel's static settings. Every chosen
 * file gets exactly one result entry whatever the outcome, so the list is empty only when the
 * dialog is not confirmed. Each failure is shown in a message box rather than thrown, and a file
 * that breaks the check is packed with the error into a zip next to it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Connector.Common;
using ExpressPlatform.Core;
using Ninject;

namespace ExpressPlatform.UI
{
	/// <summary>
	/// Добавление файлов лицензий: выбор файлов, проверка через ILicensesWorker и копирование
	/// принятых в папку лицензий.
	/// </summary>
	public static class ComplexChallenge
	{
		/// <summary>
		/// Item1 — файл, Item2 — лицензия принята, Item3 — её учётная запись.
		/// </summary>
		public static List<Tuple<string, bool, ILicenseAccountBase>> AddLicenses(ILicensesWorker licensesWorker)
		{
			var res = new List<Tuple<string, bool, ILicenseAccountBase>>();
			using (var dialog = new OpenFileDialog { Filter = "License file (*.xml)|*.xml", Multiselect = true })
			{
				if (dialog.ShowDialog() != DialogResult.OK)
				{
					return res;
				}

				foreach (var fileName in dialog.FileNames)
				{
					var accepted = false;
					ILicenseAccountBase account = null;
					try
					{
						account = licensesWorker.GetAccount(fileName);
						// TimeRange is checked for -1 (expired) and 1 (not yet valid); any other
						// value, for example 0, accepts the license.
						if (account is null)
							MessageBox.Show(@"Неверный лицензионный файл.");
						else if (account.TimeRange() == -1)
							MessageBox.Show(@"Срок действия выбранной лицензии истек.");
						else if (account.TimeRange() == 1)
							MessageBox.Show(@"Срок действия выбранной лицензии ещё не наступил.");
						else
						{
							// The copy overwrites, so a license with the same file name replaces
							// the one already in the folder.
							File.Copy(fileName, Path.Combine(global::ExpressPlatform.ExpressPlatform.Kernel.Get<IStaticSettings>().GetLicenseFolder(), Path.GetFileName(fileName)), true);
							accepted = true;
						}
					}
					catch (Exception ex)
					{
						// For example, "C:\lic\a.xml" gives "C:\lic\a_ErrorData.zip".
						var zipPath = Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName) + "_ErrorData.zip");
						Helper.PackagingErrorToZipArchive(zipPath, ex, new[] { File.ReadAllBytes(fileName) });
						MessageBox.Show(@"Файл " + fileName + @" не является лицензией. Файл и описание ошибки помещены в архив " + zipPath + @".");
					}

					// The account can be non-null with accepted false, as for an expired license
					// or a copy that threw after the account was read.
					res.Add(Tuple.Create(fileName, accepted, account));
				}
			}

			return res;
		}
	}
}
