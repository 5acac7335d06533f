/*
 * Writes licence XML files for one fixed INN into the licence folder and checks that
 * LicensesWorker refuses each one with Error_Read. Each refused file must leave an error archive
 * beside it holding the file unchanged. Files whose names contain the INN are deleted afterwards.
 * A separate test checks how LicenseCourierAccount merges work ranges and where it places the
 * current time.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Connector.Common.Core;
using Connector.Common.Settings;
using Ionic.Zip;
using License;
using Xunit;

namespace Connector.Tests
{
	/// <summary>
	/// License.dll without the verification key (it is not strong-named) and without the resource
	/// ElrotorConnectorRandomData0: every licence file is refused.
	/// </summary>
	public class LicenseTests
	{
		private const string Inn = "7799000111";

		/// <summary>
		/// Each Data string is stored as Base64 of its UTF-8 bytes. LastWorkDate lies a year ahead
		/// in the current culture's short date form, so the date has not passed.
		/// </summary>
		private static string Licence(string name, string platformType, params string[] data)
		{
			var path = Path.Combine(StaticSettings.Paths.License, name);
			File.WriteAllText(path, $"<License><PlatformType>{platformType}</PlatformType><INN>{Inn}</INN><Login>edi-{Inn}</Login>" +
				$"<LastWorkDate>{DateTime.Today.AddYears(1):d}</LastWorkDate>" +
				string.Concat(data.Select(x => $"<Data>{Convert.ToBase64String(Encoding.UTF8.GetBytes(x))}</Data>")) +
				"<Signature xmlns=\"http://www.w3.org/2000/09/xmldsig#\"><SignedInfo>" +
				"<CanonicalizationMethod Algorithm=\"http://www.w3.org/TR/2001/REC-xml-c14n-20010315\" />" +
				"<SignatureMethod Algorithm=\"http://www.w3.org/2000/09/xmldsig#rsa-sha1\" />" +
				"<Reference URI=\"\"><Transforms><Transform Algorithm=\"http://www.w3.org/2000/09/xmldsig#enveloped-signature\" /></Transforms>" +
				"<DigestMethod Algorithm=\"http://www.w3.org/2000/09/xmldsig#sha1\" /><DigestValue>AAAAAAAAAAAAAAAAAAAAAAAAAAA=</DigestValue></Reference>" +
				"</SignedInfo><SignatureValue>AAAA</SignatureValue></Signature></License>");
			return path;
		}

		private static void AssertErrorArchive(string licence)
		{
			// The archive name is the licence file name without extension plus _ErrorData.zip.
			// Entry 0 must equal the licence bytes exactly.
			var archive = Path.Combine(StaticSettings.Paths.License, Path.GetFileNameWithoutExtension(licence) + "_ErrorData.zip");
			using (var zip = ZipFile.Read(archive))
			using (var raw = new MemoryStream())
			{
				Assert.Contains("ErrorDescription.xml", zip.EntryFileNames);
				zip["0"].Extract(raw);
				Assert.Equal(File.ReadAllBytes(licence), raw.ToArray());
			}
		}

		[Fact]
		public void Licence_files_are_refused_without_the_key()
		{
			var worker = new LicensesWorker();
			// The courier and EDI licences differ here in file name prefix, C or EC, and in
			// PlatformType.
			var courier = Licence($"C{Inn}.xml", "ElrotorCourier", "<Company />");
			var edi = Licence($"EC{Inn}.xml", "express", "<Company />", "<Private />");
			try
			{
				Assert.Equal(StatusLicense.Error_Read, worker.GetStatusLicense(Inn));
				AssertErrorArchive(courier);
				Assert.Null(worker.GetCourierAccount(Inn, null));
				Assert.ThrowsAny<Exception>(() => worker.GetAccount(courier));

				Assert.Empty(worker.GetLicenseEdiAccounts());
				AssertErrorArchive(edi);
			}
			finally
			{
				// Removes every file with the INN in its name, covering both licences and their
				// archives, even when an assertion failed.
				foreach (var file in Directory.GetFiles(StaticSettings.Paths.License, "*" + Inn + "*"))
					File.Delete(file);
			}
		}

		[Fact]
		public void Missing_licence_file_gives_Not_found_file()
		{
			// No file exists for this INN and KPP, so the result is Not_found_file rather than
			// Error_Read.
			Assert.Equal(StatusLicense.Not_found_file, new LicensesWorker().GetStatusLicense("7799000222", "770101001"));
		}

		[Fact]
		public void ExtendRange_keeps_sorted_merged_intervals_and_TimeRange_places_now()
		{
			var now = DateTime.Now;
			var account = new LicenseCourierAccount();
			// TimeRange gives -1 when no range holds now or lies ahead, 0 when now is inside a
			// range, and 1 when the next range is yet to come.
			Assert.Equal(-1, account.TimeRange());
			// A range whose start equals its end is refused.
			Assert.ThrowsAny<Exception>(() => account.ExtendRange(Tuple.Create(now, now)));

			account.ExtendRange(Tuple.Create(now.AddDays(10), now.AddDays(20)));
			Assert.Equal(1, account.TimeRange());
			// A past range added later is sorted to the front. TimeRange stays 1 because now falls
			// in the gap before the future range.
			account.ExtendRange(Tuple.Create(now.AddDays(-20), now.AddDays(-10)));
			Assert.Equal(Tuple.Create(now.AddDays(-20), now.AddDays(-10)), account.WorkRange[0]);
			Assert.Equal(1, account.TimeRange());

			// Days -10 to 10 touch both ranges, so all three merge into one range from -20 to 20
			// that contains now.
			account.ExtendRange(Tuple.Create(now.AddDays(-10), now.AddDays(10)));
			Assert.Equal(new[] { Tuple.Create(now.AddDays(-20), now.AddDays(20)) }, account.WorkRange);
			Assert.Equal(0, account.TimeRange());

			var ended = new LicenseCourierAccount();
			ended.ExtendRange(Tuple.Create(now.AddDays(-2), now.AddDays(-1)));
			Assert.Equal(-1, ended.TimeRange());
		}
	}
}
