/*
 * Integration tests that each prepare input folders, documents and settings for one account, call
 * Run for it, and then check the outcome through the exchange API and the file system. Inputs are
 * always written before Run and checked after it, usually through a client wrapper for the other
 * party of the exchange. Title reads back the accept ticket a module produced and is shared by the
 * Belritro and Telvovik tests. The last test loads the five modules' settings controls into
 * WinForms forms and then reads the XML files their settings were saved to.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Connector.Common;
using Connector.Common.Settings;
using Connector.Modules.Belritro.Settings;
using Connector.Modules.MirerelUpload;
using Connector.Modules.PririVia.UI;
using Connector.Modules.Telvovik;
using Connector.Modules.Welraria.UI;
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
	/// The client modules run by the Courier factories for an account of the local store, each
	/// account with its own connector login (settings, tables), subscribed to its company's events where a test needs them.
	/// </summary>
	public class Modules012To016Tests
	{
		/// <summary>
		/// Fetches the document's tickets as the supplier and decodes the content of the
		/// TicketAccept one with code page 1251. SingleOrDefault returns null when there is no
		/// accept ticket, which the Telvovik test relies on for the plainly accepted document, and
		/// throws if there are several.
		/// </summary>
		private static string Title(long id)
		{
			using (var client = Wrapper(Supplier))
				return client.ComClient.TicketsGet(id, true, false).Where(x => x.Type == TransportDocumentType.TicketAccept)
					.Select(x => Encoding.GetEncoding(1251).GetString(x.Content.Content)).SingleOrDefault();
		}

		[Fact]
		public void MirerelUpload_sends_the_agreement_to_the_valid_receivers_of_the_csv_as_a_delayed_dispatch()
		{
			var supplier = Account(Supplier, "supplier_mirerel");
			var root = Folder("mirerel");
			Settings(supplier, new MirerelUploadSettings { EnableProcess = true, AgreementFilePath = root });
			var folder = Directory.CreateDirectory(root + "\\Out\\Agreement").FullName;
			var pdf = Encoding.ASCII.GetBytes("%PDF-1.4 " + Guid.NewGuid());
			File.WriteAllBytes(Path.Combine(folder, "Agreement_Cooperation.pdf"), pdf);
			// Only the first row names the buyer in full. The other rows vary the shape: a letter
			// inside the second field, a 15-digit value with an empty third field, four fields,
			// and the buyer's INN again with no third field. Because of the Single below, the
			// buyer must end up with exactly one copy of this PDF.
			File.WriteAllText(Path.Combine(folder, "clients.csv"), $"1,{BuyerInn},770201001\n2,77A2000002,770201001\n3,123456789012345,\n4,1,2,3\n5,{BuyerInn}");

			Run(supplier);

			// GetFiles is not recursive, so this requires the PDF and the CSV to leave the folder
			// itself; subfolders are not checked.
			Assert.Empty(Directory.GetFiles(folder));
			using (var buyer = Wrapper(Buyer))
			{
				// The file name filter can match agreements left by earlier runs, so the copy is
				// chosen by byte equality with this run's PDF, which carries a fresh Guid.
				var received = buyer.ComClient.DocumentList(new ApiDocumentFilter { FileName = "Agreement_Cooperation.pdf" })
					.Single(d => buyer.ComClient.DocumentContent(d.Id).Content.SequenceEqual(pdf));
				// The type code is the PDF's file name without its extension.
				Assert.Equal("Agreement_Cooperation", received.DocumentTypeCode);
				Assert.Equal("Б/Н", received.Number);
			}
		}

		[Fact]
		public void PririVia_sends_the_documents_of_its_cards_linking_the_parent_found_by_ticket_for_Other()
		{
			// The parent document is sent first so that it exists when the module resolves
			// ParentDocumentId, which holds the parent's Filename and not its id.
			var parent = Send();
			var cards = Folder("pririvia");
			string Card(string number, string relation) => $"<DocumentCard><ParentDocumentId>{parent.Filename}</ParentDocumentId><Content><Filename>{number}.pdf</Filename></Content>" +
				$"<Relation>{relation}</Relation><Number>{number}</Number><ReceiverIuedo>{BuyerCode}</ReceiverIuedo><TypeCode>Act</TypeCode></DocumentCard>";
			// Random eight-character suffixes keep the PDF names unique across runs, because
			// Received below filters by file name and uses Single.
			var linked = "L" + Guid.NewGuid().ToString("N").Substring(0, 8);
			var plain = "P" + Guid.NewGuid().ToString("N").Substring(0, 8);
			foreach (var (number, relation) in new[] { (linked, "Other"), (plain, "Main") })
			{
				File.WriteAllText(Path.Combine(cards, number + ".xml"), Card(number, relation));
				File.WriteAllText(Path.Combine(cards, number + ".pdf"), "%PDF-1.4 " + number);
			}
			var supplier = Account(Supplier, "supplier_pririvia");
			Settings(supplier, new PririViaSettings { EnableProcess = true, FolderPath = cards }, "PririviaSettings.xml");

			Run(supplier);

			Assert.Empty(Directory.GetFiles(cards));
			// Two cards and two PDFs give the four files that must end up in Processed.
			Assert.Equal(4, Directory.GetFiles(Path.Combine(cards, "Processed")).Length);
			using (var buyer = Wrapper(Buyer))
			{
				Document Received(string number) => buyer.ComClient.DocumentList(new ApiDocumentFilter { FileName = number + ".pdf" }).Single();
				// Only the card whose relation is Other gets a link to the parent. The Main card
				// is sent with no relations but still keeps its own type code.
				Assert.Equal(parent.Id, Received(linked).Relations.Single().ParentId);
				Assert.Empty(Received(plain).Relations);
				Assert.Equal("Act", Received(plain).DocumentTypeCode);
			}
		}

		[Fact]
		public void Belritro_applies_aperaks_and_uploads_torg2_acts_named_by_the_mask()
		{
			var accepted = Send();
			var rejected = Send();
			var aperaks = Folder("aperak");
			// Builds a status message that points at a sent document by its Filename. The status
			// and the Comment text drive the outcome checked after Run.
			string Aperak(Document document, string status) => $"<StatusMessage><DocumentDate>01.02.2024</DocumentDate><DocumentNumber>7</DocumentNumber>" +
				$"<DocumentProcessing><Comment>Нет товара</Comment><DocumentStatus>{status}</DocumentStatus><СодОпер>Товар принят без претензий</СодОпер>" +
				$"<StatusDate>02.02.2024</StatusDate></DocumentProcessing><FileName>{document.Filename}</FileName></StatusMessage>";
			File.WriteAllText(Path.Combine(aperaks, "1.xml"), Aperak(accepted, "Accept"));
			File.WriteAllText(Path.Combine(aperaks, "2.xml"), Aperak(rejected, "Error"));
			// An unclosed root element that cannot be parsed, so the test expects it to be moved
			// into the ERROR subfolder.
			File.WriteAllText(Path.Combine(aperaks, "3.xml"), "<StatusMessage>");
			var acts = Folder("torg2");
			var number = Guid.NewGuid().ToString("N").Substring(0, 8);
			var act = $"{SupplierInn}__770101001__TORG2__12__01022024__{number}__02022024.pdf";
			File.WriteAllText(Path.Combine(acts, act), "%PDF-1.4 torg2");
			// A name with only two fields, which the module must reject into ERROR.
			File.WriteAllText(Path.Combine(acts, "bad__name.pdf"), "%PDF-1.4");
			var buyer = Account(Buyer, "buyer_belritro");
			Settings(buyer, new BelritroFileSettings
			{
				Enabled = true,
				Aperak = new AperakSettings { Enabled = true, Directory = aperaks },
				DivergenceAct = new DivergenceActSettings { Enabled = true, Directory = acts }
			});

			Run(buyer);

			// An Accept status accepts the document and produces an accept ticket. The surname
			// checked here is not in the aperak text.
			Assert.Equal(DocumentStatus.Accepted, Seen(accepted.Id).Item1.Status);
			Assert.Contains("Иванов", Title(accepted.Id));
			// An Error status maps to ClarificationRequested, and the aperak's Comment becomes the
			// reject reason.
			var clarification = Seen(rejected.Id).Item1;
			Assert.Equal(DocumentStatus.ClarificationRequested, clarification.Status);
			Assert.Equal("Нет товара", clarification.RejectReason);
			Assert.Empty(Directory.GetFiles(aperaks));
			Assert.True(File.Exists(Path.Combine(aperaks, "ERROR", "3.xml")));
			Assert.Empty(Directory.GetFiles(acts));
			Assert.True(File.Exists(Path.Combine(acts, "ERROR", "bad__name.pdf")));
			using (var supplier = Wrapper(Supplier))
			{
				var torg2 = supplier.ComClient.DocumentList(new ApiDocumentFilter { FileName = act }).Single();
				Assert.Equal(("TORG2", number, new DateTime(2024, 2, 2), "Номер УПД - 12, дата УПД - 01.02.2024"), (torg2.DocumentTypeCode, torg2.Number, torg2.Date, torg2.Comment));
			}
		}

		[Fact]
		public void Telvovik_accepts_a_Mercury_document_with_a_buyer_title_signed_for_the_route_stage_and_others_plainly()
		{
			// The extra information element added to this document is what the test treats as the
			// Mercury case. The second document is sent without it.
			var mercury = Send(inner: "<ИнфПолФХЖ1><ТекстИнф Идентиф=\"ВСД\" Значен=\"4f8a1c2e-0b1d-4c7e-9a51-2d6f3e8b7c10\" /></ИнфПолФХЖ1>");
			var plain = Send();
			var buyer = Account(Buyer, "buyer_telvovik");
			// A chained assignment sets all three flags to true.
			buyer.Sign.Enabled = buyer.Sign.Folder.OnProcess = buyer.Sign.Folder.DocumentsSubscription = true;
			buyer.Sign.Filters.DocumentTypeFilter.Enabled = true;
			Settings(buyer, new TelvovikSettings
			{
				EnableProcess = true, AuthorityScope = "MemberOrgInvoicer", Condition = "MemberOrgBuyer", Upd820Condition = "GoodsBuyer",
				Ucd736AuthorityScope = "Buyer", Ucd736Condition = "GoodsBuyer", RouteStage = "N"
			});

			Run(buyer);

			Assert.Equal(DocumentStatus.Accepted, Seen(mercury.Id).Item1.Status);
			// Collapses whitespace between tags so that the one-line fragment below matches
			// however the title is indented.
			var title = Regex.Replace(Title(mercury.Id), @">\s+<", "><");
			Assert.Contains("<СвЛицПрин><РабОргПок Должность=\"Директор\" ОснПолн=\"Должностные обязанности\"><ФИО Фамилия=\"Иванов\" Имя=\"Иван\" />", title);
			Assert.Contains(TelvovikSettings.DealSummaryUpdList.First(), title);
			Assert.Equal(DocumentStatus.Accepted, Seen(plain.Id).Item1.Status);
			// The document without the element is accepted without a buyer title, so Title finds
			// no accept ticket and returns null.
			Assert.Null(Title(plain.Id));
		}

		[Fact]
		public void Welraria_saves_an_incoming_xml_document_of_an_event_as_a_zip()
		{
			var buyer = Account(Buyer, "buyer_welraria");
			// The subscription comes before Send and DocumentAccept so that the module has events
			// for this document to process.
			Subscribe(buyer);
			var name = Guid.NewGuid().ToString("N") + ".xml";
			var document = Send("ORDERS", content: Encoding.UTF8.GetBytes("<ORDER/>"), fileName: name);
			using (var client = Wrapper(Buyer))
				client.ComClient.DocumentAccept(document.Id);
			var folder = Folder("welraria");
			// With DocumentMask "{id}_{1}" the expected archive is named by the document id, an
			// underscore and 7, as opened below.
			Settings(buyer, new WelrariaSettings { EnableProcess = true, DocumentPath = folder, DocumentMask = "{id}_{1}", TicketPath = folder, TicketMask = "{id}" });

			Run(buyer);

			// The zip entry keeps the sent file name, and its content must come back byte for byte
			// as the original XML.
			using (var zip = ZipFile.Read(Path.Combine(folder, $"{document.Id}_7.zip")))
				Assert.Equal("<ORDER/>", new StreamReader(zip[name].OpenReader()).ReadToEnd());
		}

		[Fact]
		public void The_settings_controls_show_and_save_the_module_settings()
		{
			var account = Account(Supplier, "supplier_controls");
			using (var wrapper = Kernel.Get<IClientWrapperFactory>().GetClientWrapper(account))
			{
				// Modules are kept by namespace prefix, so exactly five of the account's modules
				// must come from these namespaces.
				var modules = Kernel.Get<IUserModulesFactory>().GetUserModules(account, wrapper)
					.Where(m => new[] { "MirerelUpload", "PririVia", "Belritro", "Telvovik", "Welraria" }.Any(n => m.GetType().Namespace.StartsWith("Connector.Modules." + n))).ToList();
				Assert.Equal(5, modules.Count);
				foreach (var module in modules)
					using (module)
					using (var form = new Form())
					{
						form.Controls.Add(module.UserControl);
						// Each module's control is placed on a form and EventProcessed is called.
						// The nested usings then dispose the form and the module.
						module.EventProcessed();
					}
			}
			// Reads the settings file from the Courier folder beside the assembly, under the
			// account's connector login and named after the settings type.
			string Saved(Type type) => File.ReadAllText(Path.Combine(Path.GetDirectoryName(type.Assembly.Location), "Courier", account.ConnectorLogin, type.Name + ".xml"));
			// This test writes no settings of its own, so both files must have been written by the
			// modules during the loop above.
			Assert.Matches("<AuthorityScope>\\w+</AuthorityScope>", Saved(typeof(TelvovikSettings)));
			Assert.Contains("<DocumentMask>{id}</DocumentMask>", Saved(typeof(WelrariaSettings)));
		}
	}
}
