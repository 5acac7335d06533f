/*
 * Integration tests for five more modules, each preparing folders, documents and settings, calling
 * Run for one account, and checking document statuses, tickets and where the input files were
 * moved. xUnit constructs the class once for every test, so _dir is taken from Folder afresh each
 * time, and each test places its files in or under it. Some tests route documents or subscribe the
 * account first, because the module under test acts on routed documents or on events. The last
 * test opens and saves the five modules' settings controls through EditAndSave.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Connector.Common;
using Connector.Common.Settings;
using Connector.Modules.Calmelor.UI;
using Connector.Modules.Duckbill.UI;
using Connector.Modules.SignBuyerTitleModule.UI;
using Connector.Modules.Talnerex.UI;
using Connector.Modules.Tele2Module.UI;
using CourierPlatform.Core.Interfaces;
using Ionic.Zip;
using Ninject;
using Syletro.Eds.Api;
using Syletro.Eds.Core;
using Xunit;
using static Connector.Tests.CourierEnvironment;
using Document = Syletro.Eds.Api.Document;

namespace Connector.Tests
{
	/// <summary>
	/// The client modules run by the Courier factories for an account of the local store. The accounts
	/// have their own connector logins (settings and tables); those that need events subscribe to their company's.
	/// </summary>
	public class Modules017To024Tests
	{
		private readonly string _dir = Folder("m017");

		[Fact]
		public void Duckbill_accepts_and_rejects_routed_documents_by_feedback_statuses()
		{
			var accepted = Send();
			var rejected = Send();
			// Both documents are put on the buyer's route before Run, since the module handles
			// routed documents.
			using (var buyerClient = Wrapper(Buyer))
				foreach (var document in new[] { accepted, rejected })
					buyerClient.ComClient.ChangeRoute(document.Id, 1, Buyer, UserDirectory.Contractors_ART);
			// Builds a feedback status that refers to the document by its Filename. The signer
			// string ends with a space.
			string Status(Document document, string result, string signer) =>
				$"<FeedBackStatus><Result>{result}</Result><DocumentParentId>{document.Filename}</DocumentParentId><TextComment>Нет товара</TextComment>" +
				$"<AcceptDate>2024-02-02</AcceptDate><Signer>{signer}</Signer></FeedBackStatus>";
			File.WriteAllText(Path.Combine(_dir, "1.xml"), Status(accepted, "Accept", "Иванов Иван "));
			File.WriteAllText(Path.Combine(_dir, "2.xml"), Status(rejected, "Reject", "Иванов Иван "));
			File.WriteAllText(Path.Combine(_dir, "3.xml"), Status(rejected, "Reject", "Петров Пётр "));
			// An unclosed element that cannot be parsed, so it is expected under ProcessingError.
			File.WriteAllText(Path.Combine(_dir, "4.xml"), "<FeedBackStatus>");
			var buyer = Account(Buyer, "buyer_duckbill");
			Settings(buyer, new DuckbillSettings { AperakFolder = _dir, EnableProcess = true });

			Run(buyer);

			Assert.Equal(DocumentStatus.Accepted, Seen(accepted.Id).Item1.Status);
			var clarification = Seen(rejected.Id).Item1;
			Assert.Equal(DocumentStatus.ClarificationRequested, clarification.Status);
			Assert.Equal("Нет товара", clarification.RejectReason);
			using (var supplier = Wrapper(Supplier))
			{
				// The accept ticket of the accepted document must carry the СвЛицПрин element.
				var title = supplier.ComClient.TicketsGet(accepted.Id, true, true).Single(x => x.Type == TransportDocumentType.TicketAccept);
				Assert.Contains("СвЛицПрин", Encoding.GetEncoding(1251).GetString(title.Content.Content));
			}
			// 1.xml and 2.xml must be gone from the folder and 4.xml moved into ProcessingError,
			// which leaves only 3.xml.
			Assert.Equal(new[] { "3.xml" }, Directory.GetFiles(_dir).Select(Path.GetFileName));
			Assert.True(File.Exists(Path.Combine(_dir, "ProcessingError", "4.xml")));
		}

		[Fact]
		public void Calmelor_takes_an_unassigned_document_onto_the_route_and_saves_it_as_a_zip()
		{
			var buyer = Account(Buyer, "buyer_calmelor");
			// Subscribing before Send gives the module an event for the new document.
			Subscribe(buyer);
			var document = Send();
			var settings = new CalmelorSettings
			{
				EnableProcess = true, ProcessInDocuments = true, InDocumentFolder = _dir, InDocumentFileNameMask = "{id}_{1}",
				ProcessInTickets = true, InTicketsFolder = Path.Combine(_dir, "tickets"), InTicketsFileNameMask = "{id}_{1}"
			};
			Settings(buyer, settings);

			Run(buyer);

			// The document is saved as "{id}_7.zip", holding one entry under the sent file name.
			using (var zip = ZipFile.Read(Path.Combine(_dir, $"{document.Id}_7.zip")))
				Assert.Equal(document.Filename, zip.Entries.Single().FileName);
			using (var client = Wrapper(Buyer))
			{
				// The buyer heads the route afterwards, which is how the test sees the unassigned
				// document taken onto it.
				Assert.Equal(Buyer, client.ComClient.DocumentRoute(document.Id)[0].UserLogin);
				var receipt = client.ComClient.TicketsGet(document.Id, true, true).Single(x => x.ExtendedType == ExtendedDocumentType.INVOICE);
				// For tickets the same mask "{id}_{1}" yields the ticket id followed by the
				// document id. For a document id of 40 and a receipt id of 41, for example, the
				// name is "41_40.zip".
				Assert.True(File.Exists(Path.Combine(settings.InTicketsFolder, $"{receipt.Id}_{document.Id}.zip")));
			}
		}

		[Fact]
		public void SignBuyerTitle_signs_the_title_named_by_a_card_and_accepts_the_document_with_it_and_the_power_of_attorney()
		{
			var document = Send();
			var cards = Directory.CreateDirectory(Path.Combine(_dir, "cards")).FullName;
			var titles = Directory.CreateDirectory(Path.Combine(_dir, "titles")).FullName;
			var title = Encoding.UTF8.GetBytes("<Файл ИдФайл=\"ON_NSCHFDOPPOK_1\" />");
			File.WriteAllBytes(Path.Combine(titles, "Title.xml"), title);
			// The card names "title.XML" while the file on disk is "Title.xml", so the title must
			// be found even though the case differs.
			File.WriteAllText(Path.Combine(cards, "card.xml"), $"<BuyerTitleCard><DocumentId>{document.Id}</DocumentId><FileName>title.XML</FileName></BuyerTitleCard>");
			var buyer = Account(Buyer, "buyer_signbuyertitle");
			// A default power of attorney identified by its Uuid. The signature checked below must
			// carry this same value.
			buyer.Mchd = new MchdSettings { Enabled = true, DefaultMchd = new DefaultMchd { Enabled = true, MchdViewType = MchdViewType.Uuid, Uuid = "mchd-1", AccessMode = "1" } };
			Settings(buyer, new SignBuyerTitleSettings { CardPath = cards, TitlePath = titles, EnableProcess = true, MaxDayAllow = 1 });

			Run(buyer);

			Assert.Equal(DocumentStatus.Accepted, Seen(document.Id).Item1.Status);
			using (var supplier = Wrapper(Supplier))
			{
				var ticket = supplier.ComClient.TicketsGet(document.Id, true, true).Single(x => x.Type == TransportDocumentType.TicketAccept);
				// The title is sent byte for byte as it was written, with exactly one non-empty
				// signature.
				Assert.Equal(title, ticket.Content.Content);
				Assert.NotEmpty(ticket.Signature.Single().Content);
				Assert.Equal("mchd-1", ticket.Signature.Single().MchdUuid);
			}
			// Both the title and the card are moved into Processing subfolders of their own
			// folders.
			Assert.True(File.Exists(Path.Combine(titles, "Processing", "Title.xml")));
			Assert.True(File.Exists(Path.Combine(cards, "Processing", "card.xml")));
		}

		[Fact]
		public void Talnerex_saves_delivery_receipts_of_its_events_as_zips()
		{
			var supplier = Account(Supplier, "supplier_talnerex");
			Subscribe(supplier);
			var document = Send();
			long reply;
			using (var buyerClient = Wrapper(Buyer))
			{
				// The buyer answers the ticket that needs a reply. The resulting
				// DOCUMENT_RECEIPT_RECEIPT is the event the supplier's module is expected to save.
				Assert.True(buyerClient.CreateSignedTicketReply(buyerClient.ComClient.TicketsGet(document.Id, true, true).Single(x => x.NeedReply)));
				reply = buyerClient.ComClient.TicketsGet(document.Id, true, true).Single(x => x.ExtendedType == ExtendedDocumentType.DOCUMENT_RECEIPT_RECEIPT).Id;
			}
			Settings(supplier, new TalnerexSettings { EnableProcess = true, DownLoadFilePath = _dir, TicketNameMask = "{id}_{1}" }, "HSettings.xml");

			Run(supplier);

			// Exactly one file may appear in _dir. The archive is named by the reply id alone,
			// while an entry inside follows the mask "{id}_{1}" with the document id, and the
			// archive holds two entries in all.
			using (var zip = ZipFile.Read(Assert.Single(Directory.GetFiles(_dir))))
			{
				Assert.Equal($"{reply}.zip", Path.GetFileName(zip.Name));
				Assert.Contains($"{reply}_{document.Id}.xml", zip.EntryFileNames);
				Assert.Equal(2, zip.Count);
			}
		}

		[Fact]
		public void Tele2_signs_the_ticket_named_by_a_card_and_accepts_the_document()
		{
			var document = Send();
			var ticket = Encoding.UTF8.GetBytes("<Ticket />");
			File.WriteAllBytes(Path.Combine(_dir, "t.xml"), ticket);
			File.WriteAllText(Path.Combine(_dir, "card_1.xml"), $"<DocumentCard><Content><Filename>t.xml</Filename></Content><Id>{document.Id}</Id></DocumentCard>");
			// This card's file name climbs out of TicketPath through a parent-directory segment,
			// and it is expected to fail into ProcessingError.
			File.WriteAllText(Path.Combine(_dir, "card_2.xml"), $"<DocumentCard><Content><Filename>../t.xml</Filename></Content><Id>{document.Id}</Id></DocumentCard>");
			var buyer = Account(Buyer, "buyer_tele2");
			Settings(buyer, new Tele2Settings { EnableProcess = true, TicketPath = _dir });

			Run(buyer);

			Assert.Equal(DocumentStatus.Accepted, Seen(document.Id).Item1.Status);
			using (var supplier = Wrapper(Supplier))
				Assert.Equal(ticket, supplier.ComClient.TicketsGet(document.Id, true, true).Single(x => x.Type == TransportDocumentType.TicketAccept).Content.Content);
			// Only the valid card and the ticket it named move to Processed.
			Assert.True(File.Exists(Path.Combine(_dir, "Processed", "card_1.xml")));
			Assert.True(File.Exists(Path.Combine(_dir, "Processed", "t.xml")));
			Assert.True(File.Exists(Path.Combine(_dir, "ProcessingError", "card_2.xml")));
		}

		[Fact]
		public void The_settings_controls_show_the_settings_and_save_them()
		{
			var account = Account(Buyer, "buyer_controls");
			// A stored 0 days, below the spinner's minimum, still lets the control open.
			Settings(account, new SignBuyerTitleSettings { MaxDayAllow = 0 });
			// Opens and saves each listed module's settings control for the account.
			EditAndSave(account, typeof(DuckbillSettings), typeof(CalmelorSettings), typeof(SignBuyerTitleSettings), typeof(TalnerexSettings), typeof(Tele2Settings));
		}
	}
}
