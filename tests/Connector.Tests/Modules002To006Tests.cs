/*
 * Runs five client modules end to end against the local server. Each test first sends documents.
 * It then writes input files that quote those documents' ids, such as status messages, aperaks
 * placed in an SFTP user's home folder, or a city/GLN list. It saves one module's settings on a
 * new buyer or supplier account and runs the platform once. Finally it checks which files were
 * moved into subfolders and what status, ticket text and comments the server now holds for each
 * document. Comments reads the server's saved state directly, and Shell prepares the local sshd
 * that the Valrolia test needs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Connector.Common;
using Connector.Common.Core;
using Connector.Common.Settings;
using Connector.Modules.Fennorex;
using Connector.Modules.Garrano;
using Connector.Modules.PelroRo.UI;
using Connector.Modules.Valrolia;
using Connector.Modules.Valrolia.Deferred.Settings;
using CourierPlatform.Core.Interfaces;
using CourierPlatform.Settings;
using Ninject;
using Syletro.Eds.Api;
using Syletro.Eds.Core;
using Xunit;
using static Connector.Tests.CourierEnvironment;
using Document = Syletro.Eds.Api.Document;

namespace Connector.Tests
{
	/// <summary>
	/// Client modules 002-006 run by the Courier platform for the store's supplier and buyer, each test under a
	/// connector login of its own, its input files in a temporary folder, its results on the server.
	/// </summary>
	public class Modules002To006Tests
	{
		/// <summary>
		/// The system account created by the Valrolia test and the module settings both use these
		/// values, so the two must stay equal.
		/// </summary>
		private const string SftpUser = "valroliatest", SftpPassword = "Vt-Pass-1";

		/// <summary>The comments on a document, read from the local server's state.</summary>
		private static List<string> Comments(long id)
		{
			object state;
			// The state path is built from the SYLETRO_EDS_STORE variable, the host of the demo
			// stand URL and state.bin, and the whole file is deserialized on every call.
			using (var stream = File.OpenRead(Path.Combine(Environment.GetEnvironmentVariable("SYLETRO_EDS_STORE"), new Uri(CourierSettings.Demo1ApiStandUrl).Host, "state.bin")))
				state = new BinaryFormatter().Deserialize(stream);
			// Reads a public field by name through reflection, so renaming Docs, Doc, Comments or
			// Text in the server's state types breaks this helper at run time.
			Func<object, string, object> field = (o, name) => o.GetType().GetField(name).GetValue(o);
			// Single throws unless exactly one stored record has this id.
			var record = ((IEnumerable)field(state, "Docs")).Cast<object>().Single(r => ((Document)field(r, "Doc")).Id == id);
			return ((IEnumerable)field(record, "Comments")).Cast<object>().Select(c => (string)field(c, "Text")).ToList();
		}

		private static void Shell(string command)
		{
			// The command is wrapped in single quotes for sh -c, so it must contain none itself;
			// the exit code is not checked, only awaited.
			using (var process = Process.Start(new ProcessStartInfo("/bin/sh", "-c '" + command + "'") { UseShellExecute = false }))
				process.WaitForExit();
		}

		[Fact]
		public void Garrano_signs_accepts_with_a_buyer_title_or_rejects_by_status_message()
		{
			var folder = Folder("garrano");
			// The third document, sent as signable content, is expected to end Signed rather than
			// Accepted after an Accept message.
			long accepted = Send().Id, signed = Send("PRICE_CATALOG", content: Encoding.UTF8.GetBytes("price list"), requestSign: true).Id, rejected = Send("UCD_CSF_DIC").Id;
			// Builds one status message; the status, comment and document id are the only parts
			// that differ between the files below.
			Func<long, string, string, string> message = (id, status, comment) => $"<StatusMessage><DocumentID>{id}</DocumentID><DocumentProcessing><Comment>{comment}</Comment><DocumentStatus>{status}</DocumentStatus><StatusDate>{Today}</StatusDate></DocumentProcessing></StatusMessage>";
			File.WriteAllText(Path.Combine(folder, "a.xml"), message(accepted, "accept", "Товар принят"));
			// Lower-case "accept" in a.xml and "Accept" here both lead to an outcome, so the
			// status is read without regard to case.
			File.WriteAllText(Path.Combine(folder, "s.xml"), message(signed, "Accept", ""));
			File.WriteAllText(Path.Combine(folder, "r.xml"), message(rejected, "Error", "Неверная цена"));
			// A rejection of the same document with an empty comment is expected to fail and land
			// in ProcessingError.
			File.WriteAllText(Path.Combine(folder, "bad.xml"), message(rejected, "Error", ""));
			var buyer = Account(Buyer, "buyer-garrano");
			Settings(buyer, new GarranoSettings { EnableProcess = true, AperakFolder = folder });

			Run(buyer);

			// GetFiles sees only top-level files, so this passes once every message has been moved
			// into some subfolder.
			Assert.Empty(Directory.GetFiles(folder));
			Assert.True(File.Exists(Path.Combine(folder, "ProcessingError", "bad.xml")));
			var (document, tickets) = Seen(accepted);
			Assert.Equal(DocumentStatus.Accepted, document.Status);
			// The acceptance ticket must carry the buyer title element and the signer's surname.
			Assert.Contains("РабОргПок", tickets);
			Assert.Contains("Иванов", tickets);
			Assert.Equal(DocumentStatus.Signed, Seen(signed).Item1.Status);
			(document, tickets) = Seen(rejected);
			Assert.Equal(DocumentStatus.ClarificationRequested, document.Status);
			Assert.Contains("Неверная цена", tickets);
		}

		[Fact]
		public void Fennorex_accepts_or_answers_the_tickets_and_rejects_by_status_message()
		{
			var folder = Folder("fennorex");
			long accepted = Send().Id, rejected = Send().Id;
			File.WriteAllText(Path.Combine(folder, "a.xml"), $"<StatusMessage><DocumentID>{accepted}</DocumentID><DocumentNumber>7</DocumentNumber><DocumentProcessing><Comment>Принято полностью</Comment><DocumentStatus>Accept</DocumentStatus><StatusDate>{Today}</StatusDate></DocumentProcessing></StatusMessage>");
			File.WriteAllText(Path.Combine(folder, "r.xml"), $"<StatusMessage><DocumentID>{rejected}</DocumentID><DocumentNumber>7</DocumentNumber><DocumentProcessing><Comment>Нет заказа</Comment><DocumentStatus>Error</DocumentStatus><StatusDate>{Today}</StatusDate></DocumentProcessing></StatusMessage>");
			var buyer = Account(Buyer, "buyer-fennorex");
			Settings(buyer, new FennorexSettings { EnableAperak = true, AperakPath = folder });

			Run(buyer);

			// Both messages, accepted and rejected, are moved to Processed; the names are sorted
			// because directory order is not fixed.
			Assert.Equal(new[] { "a.xml", "r.xml" }, Directory.GetFiles(Path.Combine(folder, "Processed")).Select(Path.GetFileName).OrderBy(x => x));
			var (document, tickets) = Seen(accepted);
			Assert.Equal(DocumentStatus.Accepted, document.Status);
			Assert.Contains("Принято полностью", tickets);
			(document, tickets) = Seen(rejected);
			Assert.Equal(DocumentStatus.ClarificationRequested, document.Status);
			// The rejection ticket must hold this code next to the comment text.
			Assert.Contains("1115110", tickets);
			Assert.Contains("Нет заказа", tickets);
		}

		[Fact]
		public void Fennorex_downloads_by_subscription_into_the_folder_of_the_consignee_city()
		{
			var supplier = Account(Supplier, "supplier-fennorex");
			Subscribe(supplier);
			// The consignee GLN travels inside the document's info field, and the download step
			// must read it to pick a city folder.
			var id = Send(inner: "<ИнфПолФХЖ1><ТекстИнф Идентиф=\"gln_грузополучателя\" Значен=\"4600000000017\" /></ИнфПолФХЖ1>").Id;
			using (var buyer = Wrapper(Buyer))
				Assert.True(buyer.AcceptDocumentWithTicket(new SignedContent { Content = Encoding.UTF8.GetBytes("<Титул />") }, id));
			var gln = Path.Combine(Folder("fennorex-gln"), "gln.txt");
			// Each line ends with a GLN and begins with a city, with extra spaces and words
			// allowed between; 4600000000017 maps to Kazan here.
			File.WriteAllText(gln, "Kazan  склад 1  4600000000017\nSamara 4600000000024\n");
			// The chained assignment sets the account's download path and keeps the same folder
			// for the checks.
			var folder = supplier.Download.Document.Path = Folder("fennorex-in");
			supplier.Download.Document.Form = DocumentForm.SingleMode;
			Settings(supplier, new FennorexSettings { EnableDownloadBySubscription = true, GlnFilePath = gln });

			Run(supplier);

			// The search is recursive and uses the document's own file name; Single requires that
			// exactly one copy was written.
			var file = Directory.GetFiles(folder, Seen(id).Item1.Filename, SearchOption.AllDirectories).Single();
			Assert.Equal(Path.Combine(folder, "Kazan", SupplierInn, "Xml"), Path.GetDirectoryName(file));
			Assert.Contains("4600000000017", File.ReadAllText(file));
		}

		[Fact]
		public void PelroRo_accepts_with_the_acceptor_in_the_title_and_a_comment_or_rejects_from_two_folders()
		{
			string accepts = Folder("pelroro-accept"), rejects = Folder("pelroro-reject");
			long accepted = Send().Id, rejected = Send().Id;
			File.WriteAllText(Path.Combine(accepts, "a.xml"), $"<Accept><Comment>Принято складом</Comment><DocumentId>{accepted}</DocumentId><AcceptanceDate>{DateTime.Today:yyyy-MM-dd}</AcceptanceDate><AcceptancePerson>Сидоров Сидор Сидорович</AcceptancePerson><PersonType>5</PersonType><WarrantyNumber>Д-15</WarrantyNumber></Accept>");
			File.WriteAllText(Path.Combine(rejects, "r.xml"), $"<Reject><DocumentId>{rejected}</DocumentId><RejectReason>Пересорт</RejectReason></Reject>");
			var buyer = Account(Buyer, "buyer-pelroro");
			// This module's settings go to a file with its own name, passed explicitly here.
			Settings(buyer, new PelroRoSettings { EnableProcess = true, AperakAcceptFolder = accepts, AperakRejectFolder = rejects }, "LMSettings.xml");

			Run(buyer);

			Assert.True(File.Exists(Path.Combine(accepts, "Success", "a.xml")));
			Assert.True(File.Exists(Path.Combine(rejects, "Success", "r.xml")));
			var (document, tickets) = Seen(accepted);
			Assert.Equal(DocumentStatus.Accepted, document.Status);
			// The accepting person, surname and warranty number given in the Accept file are
			// expected in the buyer title.
			Assert.Contains("ФЛПрин", tickets);
			Assert.Contains("Сидоров", tickets);
			Assert.Contains("Д-15", tickets);
			// The Comment element is also stored once as a server comment, apart from the ticket.
			Assert.Equal(new[] { "Принято складом" }, Comments(accepted));
			(document, tickets) = Seen(rejected);
			Assert.Equal(DocumentStatus.ClarificationRequested, document.Status);
			Assert.Contains("Пересорт", tickets);
		}

		[Fact]
		public void Valrolia_takes_aperaks_from_sftp_and_accepts_or_rejects_with_a_comment()
		{
			// Creates the SFTP user only if it is missing, and starts sshd with fresh host keys
			// only if none is running; this needs root.
			Shell($"id {SftpUser} >/dev/null 2>&1 || (useradd -m {SftpUser} && echo {SftpUser}:{SftpPassword} | chpasswd); pgrep -x sshd >/dev/null || (ssh-keygen -A && mkdir -p /run/sshd && /usr/sbin/sshd)");
			// A fresh GUID folder per run keeps files from earlier runs out of this one.
			var remote = Directory.CreateDirectory($"/home/{SftpUser}/aperak-{Guid.NewGuid():N}").FullName;
			var local = Folder("valrolia");
			long accepted = Send().Id, rejected = Send().Id, other = Send().Id;
			var buyer = Account(Buyer, "buyer-valrolia");
			// The id is typed as object so that a non-numeric id can be written for bad.xml.
			Func<object, string, string, string> aperak = (id, login, sg4) => $"<APERAK><UNH><E0062>{id}</E0062></UNH><DTM><C507><E2005>137</E2005><E2380>{DateTime.Today:yyyyMMdd}</E2380></C507></DTM><SG2><RFF><C506><E1153>ACD</E1153><E1154>{login}</E1154></C506></RFF></SG2><SG4>{sg4}</SG4></APERAK>";
			// The login is upper-cased here, so matching the message to the account ignores case.
			File.WriteAllText(Path.Combine(remote, "ok.xml"), aperak(accepted, buyer.ConnectorLogin.ToUpperInvariant(), "<ERC><C901><E9321>OK</E9321></C901></ERC><SG5><FTX><C108><E4440>Товар получен</E4440></C108></FTX></SG5>"));
			// The two reason texts are expected joined with a comma and a space in the rejection
			// ticket.
			File.WriteAllText(Path.Combine(remote, "err.xml"), aperak(rejected, buyer.ConnectorLogin, "<ERC><C901><E9321>ERR</E9321></C901></ERC><FTX><C108><E4440>Нет заказа</E4440><E4440>Неверная цена</E4440></C108></FTX>"));
			// A message for another login is copied into the local folder and leaves its document
			// Sended.
			File.WriteAllText(Path.Combine(remote, "other.xml"), aperak(other, "someone-else", "<ERC><C901><E9321>OK</E9321></C901></ERC>"));
			File.WriteAllText(Path.Combine(remote, "bad.xml"), aperak("abc", buyer.ConnectorLogin, "<ERC><C901><E9321>OK</E9321></C901></ERC>"));
			// The files were written by the test process, so ownership moves to the SFTP user,
			// which allows them to be moved into Processed.
			Shell($"chown -R {SftpUser} {remote}");
			Settings(buyer, new ValroliaSettings { EnableProcess = true, FtpAdress = "127.0.0.1", FtpUserName = SftpUser, FtpUserPassword = SftpPassword, FtpFolderPath = remote, AperakFolderPath = local });

			Run(buyer);

			// Every remote file, including the failed and foreign ones, ends in the remote
			// Processed folder.
			Assert.Equal(new[] { "bad.xml", "err.xml", "ok.xml", "other.xml" }, Directory.GetFiles(Path.Combine(remote, "Processed")).Select(Path.GetFileName).OrderBy(x => x));
			Assert.Equal(new[] { "other.xml" }, Directory.GetFiles(local).Select(Path.GetFileName));
			Assert.True(File.Exists(Path.Combine(local, "ProcessingError", "bad.xml")));
			var (document, tickets) = Seen(accepted);
			Assert.Equal(DocumentStatus.Accepted, document.Status);
			Assert.Contains("Товар получен", tickets);
			// The server comment begins with the signer's name after the fixed prefix.
			Assert.StartsWith("Подписан Коннектором: Иванов Иван", Comments(accepted).Single());
			(document, tickets) = Seen(rejected);
			Assert.Equal(DocumentStatus.ClarificationRequested, document.Status);
			Assert.Contains("Нет заказа, Неверная цена", tickets);
			Assert.StartsWith("Отклонен Коннектором: Иванов Иван", Comments(rejected).Single());
			Assert.Equal(DocumentStatus.Sended, Seen(other).Item1.Status);
			// The remote folder is removed before the host key check, which uses no folder.
			Directory.Delete(remote, true);
			// The same server under a name whose stored key is another one is refused.
			File.AppendAllLines(Path.Combine(Connector.Common.Settings.StaticSettings.Paths.Courier, "ValroliaKnownHosts.txt"), new[] { "localhost ssh-ed25519 " + Convert.ToBase64String(new byte[51]) });
			// CheckFtpConnection reports by returning a message string, which is expected to start
			// with the connection error text.
			Assert.StartsWith("Ошибка подключения к FTP", Connector.Modules.Valrolia.Core.FtpWeb.CheckFtpConnection(new ValroliaSettings { FtpAdress = "localhost", FtpUserName = SftpUser, FtpUserPassword = SftpPassword }));
		}

		[Fact]
		public void ValroliaDeferred_saves_waybill_cards_by_date_and_signs_the_cards_of_today()
		{
			var folder = Folder("deferred");
			var buyer = Account(Buyer, "buyer-deferred");
			Subscribe(buyer);
			// Only the document of type TN should be picked up; the other one serves as a control.
			long waybill = Send("TN").Id, other = Send().Id;
			Settings(buyer, new ValroliaDeferredSettings { EnableProcess = true, SelectedPath = folder });

			Run(buyer);

			// Cards are saved under a folder named by today's date and moved to Processed once
			// they are signed.
			Assert.True(File.Exists(Path.Combine(folder, DateTime.Today.ToString("yyyy-MM-dd"), "Processed", waybill + ".xml")));
			Assert.Equal(DocumentStatus.Signed, Seen(waybill).Item1.Status);
			// The other document is expected neither saved nor signed.
			Assert.False(File.Exists(Path.Combine(folder, DateTime.Today.ToString("yyyy-MM-dd"), other + ".xml")));
			Assert.Equal(DocumentStatus.Sended, Seen(other).Item1.Status);
		}

		[Fact]
		public void The_settings_controls_of_the_modules_show_and_save_their_settings()
		{
			// One buyer account serves all five settings types, which are edited and saved in this
			// order.
			EditAndSave(Account(Buyer, "buyer-controls-m002"), typeof(GarranoSettings), typeof(FennorexSettings), typeof(PelroRoSettings), typeof(ValroliaSettings), typeof(ValroliaDeferredSettings));
		}
	}
}
