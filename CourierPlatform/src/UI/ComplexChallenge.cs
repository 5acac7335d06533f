/*
 * Lets the user pick license XML files and checks each one through the kernel's ILicensesWorker.
 * Files that pass are copied into the configured license folder. AddLicenses returns one entry per
 * accepted file (Item2 true, Item3 the account) and one per file whose check threw (Item2 false).
 * Files rejected as invalid or out of date are reported in a message box and left out of the
 * result. Copying starts only after every selected file has been checked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Connector;
using Connector.Common;
using CourierPlatform.Core;
using Eds.Api.Public;
using Ninject;

namespace CourierPlatform.UI
{
    public class ComplexChallenge
    {
        internal static List<CustomTuple<string, bool, ILicenseAccountBase>>
            AddLicenses(ExchangePlatform platform)
        {
            var fileNames = new List<string>();
            var staticSettings = CourierPlatform.Kernel.Get<IStaticSettings>();
            var dialog = new OpenFileDialog
            {
                Filter = "License file (*.xml)|*.xml",
                Multiselect = true
            };
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                fileNames.AddRange(dialog.FileNames);
            }
            else
            {
                // Any dialog result other than OK, such as cancelling, yields an empty list and
                // checks nothing.
                return new List<CustomTuple<string, bool, ILicenseAccountBase>>();
            }

            var res = new List<CustomTuple<string, bool, ILicenseAccountBase>>();
            foreach (var fileName in fileNames)
            {
                // The default entry marks the file as not accepted, and it reaches the result only
                // when the check below throws.
                var tpl = new CustomTuple<string, bool, ILicenseAccountBase>
                {
                    Item1 = fileName,
                    Item2 = false
                };
                try
                {
                    var licAccount = CourierPlatform.Kernel.Get<ILicensesWorker>().GetAccount(fileName);
                    // A null account means the worker could not read a license from the file, so
                    // it is reported and skipped.
                    if (licAccount is null)
                    {
                        MessageBox.Show(@"Неверный лицензионный файл.");
                        continue;
                    }
                    // A TimeRange result of -1 or 1 rejects the license, and any other value lets
                    // it through.
                    if (licAccount.TimeRange() == -1)
                    {
                        MessageBox.Show(@"Срок действия выбранной лицензии истек.");
                        continue;
                    }
                    if (licAccount.TimeRange() == 1)
                    {
                        MessageBox.Show(@"Срок действия выбранной лицензии ещё не наступил.");
                        continue;
                    }

                    tpl = new CustomTuple<string, bool, ILicenseAccountBase>
                    {
                        Item1 = fileName,
                        Item2 = true,
                        Item3 = licAccount
                    };
                }
                catch (Exception ex)
                {
                    // The exception and the file's bytes are packed into a zip beside the file, so
                    // C:\l\a.xml gives C:\l\a_ErrorData.zip.
                    string archivePath =
                        Path.GetFileNameWithoutExtension(fileName) + "_ErrorData.zip";
                    string zipPath = Path.Combine(Path.GetDirectoryName(fileName),
                        archivePath);
                    global::CourierPlatform.Core.Helper.PackagingErrorToZipArchive(zipPath, ex, new[] { File.ReadAllBytes(fileName) });
                    MessageBox.Show(@"Файл " + fileName +
                        @" не является лицензией. Файл и описание ошибки помещены в архив " +
                        zipPath + @".");
                }

                res.Add(tpl);
            }

            foreach (var t in res)
            {
                if (t.Item2)
                {
                    var fileName = t.Item1;
                    // Passing true overwrites a license of the same file name already in the
                    // folder.
                    File.Copy(fileName,
                        Path.Combine(staticSettings.GetLicenseFolder(),
                            Path.GetFileName(fileName)), true);
                }
            }

            return res;
        }
    }

    /// <summary>
    /// Mutable two-item holder whose items are set after construction.
    /// </summary>
    public class CustomTuple<T1, T2>
    {
        public T1 Item1 { get; set; }
        public T2 Item2 { get; set; }
    }
    
    /// <summary>
    /// Mutable three-item holder that AddLicenses fills with the file path, an accepted flag and
    /// the license account.
    /// </summary>
    public class CustomTuple<T1, T2, T3>
    {
        public T1 Item1 { get; set; }
        public T2 Item2 { get; set; }
        public T3 Item3 { get; set; }
    }
}
