/*
 * Tests of the RalleRex exchange against an HTTP server that each instance starts under a fresh
 * temporary root, using a Ninject kernel of its own. IDalnerixSettings is rebound to the shared
 * _settings object, so changes a test makes between exchanges reach every router created
 * afterwards. The constructor writes a user.xml and a relations.xml for two accounts, shop and
 * supplier, whose relations mirror each other: ORDERS goes from shop to supplier and DESADV comes
 * back. Tests drive SynchRelationship and Exchange through routers, then inspect the local
 * EcodDatabase and the server's documents folder. Dispose closes the server and the kernel, then
 * deletes the root.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Connector.Common;
using Connector.Common.Core;
using License;
using Ninject;
using RalleRex.Core;
using RalleRex.Settings;
using Xunit;

namespace Connector.Tests
{
	/// <summary>
	/// Dalnerix EDI exchange (RalleRex) against the stand-in service in stubs/DalnerixEdiServer, started on the
	/// address RalleRex uses by default (RalleRex.Properties.Settings).
	/// </summary>
	public class RalleRexTests : IDisposable
	{
		private const int Port = 8096;
		/// <summary>
		/// A unique root per instance keeps server data and account folders apart between tests.
		/// </summary>
		private readonly string _root = Path.Combine(Path.GetTempPath(), "rallerex-" + Guid.NewGuid().ToString("N"));
		private readonly HttpListener _server;
		private readonly StandardKernel _kernel = new StandardKernel();
		private readonly DalnerixSettings _settings = new DalnerixSettings();
		private readonly ILicenseEDIAccount _shop, _supplier;

		public RalleRexTests()
		{
			// The server is started before any router exists, and its data folder lies under
			// _root.
			_server = DalnerixEdiServer.Program.Start(Port, Path.Combine(_root, "server"));
			new RalleRex.RalleRex().OnLoad(_kernel);
			// ToMethod returns the same _settings object on every resolve, so masks added or
			// ChangeReceiveDocStatus set by a test apply to later routers.
			_kernel.Rebind<IDalnerixSettings>().ToMethod(x => _settings);
			// Shop has ILN 111 and supplier 222. Each relation names the other account as partner,
			// with the opposite direction for the same document type.
			_shop = User("shop", "111", Relation("1", "222", "OUT", "ORDERS"), Relation("2", "222", "IN", "DESADV"));
			_supplier = User("supplier", "222", Relation("3", "111", "IN", "ORDERS"), Relation("4", "111", "OUT", "DESADV"));
		}

		public void Dispose()
		{
			_server.Close();
			_kernel.Dispose();
			// The server is closed before the delete, because its folder is part of the tree being
			// removed.
			Directory.Delete(_root, true);
		}

		private static string Relation(string id, string partnerIln, string direction, string type) =>
			$"<relation><relation-id>{id}</relation-id><partner-iln>{partnerIln}</partner-iln><partner-name>Partner {partnerIln}</partner-name>" +
			$"<direction>{direction}</direction><document-type>{type}</document-type><document-version>1.0</document-version>" +
			$"<document-standard>XML</document-standard><document-test>P</document-test><description>{direction} -> {type}</description>" +
			"<test>0</test><with-declaration>false</with-declaration></relation>";

		/// <summary>
		/// SetRelations runs first because it creates the server folder that user.xml is written
		/// into. The returned account's local Directory is under _root/login, separate from the
		/// server's folder.
		/// </summary>
		private ILicenseEDIAccount User(string login, string iln, params string[] relations)
		{
			SetRelations(login, relations);
			File.WriteAllText(Path.Combine(_root, "server", login, "user.xml"), $"<user><password>pw-{login}</password><iln>{iln}</iln></user>");
			return new LicenseEDIAccount { Login = login, Password = "pw-" + login, Directory = Path.Combine(_root, login), ExchangePlatform = ExchangePlatform.EDI_DALNERIX };
		}

		/// <summary>
		/// Replaces the whole relations.xml, so a later call, as in the sync test, swaps in a new
		/// set of relations.
		/// </summary>
		private void SetRelations(string login, params string[] relations)
		{
			Directory.CreateDirectory(Path.Combine(_root, "server", login));
			File.WriteAllText(Path.Combine(_root, "server", login, "relations.xml"), "<relation-response>" + string.Concat(relations) + "</relation-response>");
		}

		private IRouter Router(ILicenseEDIAccount account)
		{
			var router = _kernel.Get<IRouterFactory>().Get(account, ExchangePlatform.EDI_DALNERIX);
			router.ProgressbarActivity += x => { };
			router.ProgressbarTextLabel += x => { };
			return router;
		}

		/// <summary>
		/// A new router is made and disposed for every exchange, so it picks up the current
		/// _settings.
		/// </summary>
		private void Exchange(ILicenseEDIAccount account)
		{
			using (var router = Router(account))
				router.Exchange(CancellationToken.None);
		}

		/// <summary>Synchronises the relations and switches them on, as the settings dialog does.</summary>
		private IRelation[] Activate(ILicenseEDIAccount account, string encoding = "UTF-8", bool declaration = false)
		{
			using (var router = Router(account))
				router.SynchRelationship();
			using (var db = new EcodDatabase(account))
			{
				foreach (var r in db.GetRelations())
					db.RefreshRelationSetting(r.Id, encoding, r.Path, true, declaration);
				// The relations are read again so that the caller sees the updated settings.
				return db.GetRelations().ToArray();
			}
		}

		/// <summary>
		/// Single throws if an account has more than one relation in a direction. Every account
		/// here has exactly one per direction.
		/// </summary>
		private static string Folder(IRelation[] relations, string direction) => relations.Single(x => x.Direction == direction).Path;

		private XElement[] ServerDocuments() => Directory.GetFiles(Path.Combine(_root, "server", "documents")).Select(XElement.Load).ToArray();

		[Fact]
		public void Exchange_synchronises_relations_sends_a_file_with_its_status_and_receives_by_mask()
		{
			using (var router = Router(_shop))
				router.SynchRelationship();
			using (var db = new EcodDatabase(_shop))
			{
				// A first sync creates relations 1 and 2 inactive, each with an existing local
				// folder.
				Assert.Equal(new[] { "1", "2" }, db.GetRelations().Select(x => x.Id).OrderBy(x => x));
				Assert.All(db.GetRelations(), x => Assert.False(x.Activity));
				Assert.All(db.GetRelations(), x => Assert.True(Directory.Exists(x.Path)));
			}

			var supplier = Activate(_supplier);
			File.WriteAllText(Path.Combine(Folder(supplier, "OUT"), "desadv.xml"), "<?xml version=\"1.0\"?><DESADV><NUMBER>D-7</NUMBER><DATE>2024-05-02</DATE></DESADV>");
			Exchange(_supplier);

			// %DocType%, %DocNumber% and %DocDate% are filled from the DESADV, giving
			// "DESADV_D-7_2024-05-02.xml", which is read below. The mask is added before shop's
			// router is created.
			_settings.NameReceivedFileMasksByDocumentType.Add(new DocumentTypeMaskFileName("DESADV", "%DocType%_%DocNumber%_%DocDate%.xml"));
			// Shop's relations use windows-1251 with a declaration, and the order is written in
			// that encoding.
			var shop = Activate(_shop, "windows-1251", true);
			var win1251 = Encoding.GetEncoding(1251);
			File.WriteAllText(Path.Combine(Folder(shop, "OUT"), "order.xml"), "<ORDERS><NUMBER>O-1</NUMBER><NAME>Молоко</NAME></ORDERS>", win1251);
			Exchange(_shop);

			// A sent file leaves OUT and is kept under its name in a "sent" subfolder.
			Assert.Empty(Directory.GetFiles(Folder(shop, "OUT")));
			Assert.Equal("order.xml", Path.GetFileName(Directory.GetFiles(Path.Combine(Folder(shop, "OUT"), "sent")).Single()));
			var received = File.ReadAllText(Path.Combine(Folder(shop, "IN"), "DESADV_D-7_2024-05-02.xml"), win1251);
			// The supplier's own declaration was stripped before sending. This one is added
			// because shop's relations have declarations on, and it names the relation's encoding.
			Assert.Equal("<?xml version=\"1.0\" encoding=\"windows-1251\"?>" + Environment.NewLine + "<DESADV><NUMBER>D-7</NUMBER><DATE>2024-05-02</DATE></DESADV>", received);
			// Once shop has received the DESADV, the server records status R for it.
			Assert.Equal("R", (string)ServerDocuments().Single(x => (string)x.Element("document-type") == "DESADV").Element("document-status"));

			Thread.Sleep(1100);
			Exchange(_supplier);
			var order = Directory.GetFiles(Folder(supplier, "IN")).Single();
			// The supplier's relations keep the default UTF-8, which ReadAllText also assumes, so
			// finding the Cyrillic name shows the windows-1251 order was re-encoded.
			Assert.Contains("<NAME>Молоко</NAME>", File.ReadAllText(order));
			// Shop exchanges again to pick up the order's status after the supplier received it.
			Exchange(_shop);

			using (var db = new EcodDatabase(_shop))
			{
				var sent = db.GetDocMetaDataForRelation(shop.Single(x => x.Direction == "OUT").Id).Single();
				Assert.StartsWith("Ecod: R", sent.Status);
				// The stored tracker id must equal the server's tracking-id for the order, and the
				// stored path points to the moved copy.
				Assert.Equal((string)ServerDocuments().Single(x => (string)x.Element("document-type") == "ORDERS").Element("tracking-id"), sent.TrackerID);
				Assert.True(db.DocumentExist(sent.TrackerID));
				Assert.EndsWith("sent\\order.xml", sent.FilePath);
			}
		}

		[Fact]
		public void SynchRelationship_updates_known_relations_keeping_their_settings_adds_new_ones_inactive_and_drops_the_rest()
		{
			// Relation 1 gets a non-default encoding and is activated, so that the sync below can
			// show these settings are kept.
			Activate(_shop, "koi8-r");
			// The server now lists relation 1 with a new partner, 333, and a new relation 5.
			// Relation 2 is no longer listed.
			SetRelations("shop", Relation("1", "333", "OUT", "ORDERS"), Relation("5", "222", "IN", "INVOIC"));
			using (var router = Router(_shop))
				router.SynchRelationship();

			using (var db = new EcodDatabase(_shop))
			{
				var relations = db.GetRelations().OrderBy(x => x.Id).ToArray();
				Assert.Equal(new[] { "1", "5" }, relations.Select(x => x.Id));
				// Relation 1 takes the new partner data but stays active with koi8-r. Relation 5
				// arrives inactive with the default UTF-8 and its own folder, and relation 2 is
				// removed.
				Assert.Equal(new object[] { "333", "Partner 333", true, "koi8-r" }, new object[] { relations[0].PartnerIln, relations[0].PartnerName, relations[0].Activity, relations[0].Encoding });
				Assert.Equal(new object[] { false, "UTF-8" }, new object[] { relations[1].Activity, relations[1].Encoding });
				Assert.True(Directory.Exists(relations[1].Path));
			}
		}

		[Fact]
		public void Inactive_relations_are_not_exchanged_and_a_wrong_password_is_refused()
		{
			// The relations are only synchronised and never activated, so both stay inactive.
			using (var router = Router(_shop))
				router.SynchRelationship();
			string path;
			using (var db = new EcodDatabase(_shop))
				path = db.GetRelations().Single(x => x.Direction == "OUT").Path;
			File.WriteAllText(Path.Combine(path, "order.xml"), "<ORDERS/>");
			Exchange(_shop);
			Assert.True(File.Exists(Path.Combine(path, "order.xml")));
			Assert.Empty(ServerDocuments());

			_shop.Password = "wrong";
			using (var router = Router(_shop))
				Assert.Contains("00000001", Assert.ThrowsAny<Exception>(() => router.SynchRelationship()).Message);
		}

		[Fact]
		public void Empty_files_are_deleted_unsent_and_declarations_are_stripped_before_sending()
		{
			var shop = Activate(_shop);
			File.WriteAllText(Path.Combine(Folder(shop, "OUT"), "empty.xml"), "");
			File.WriteAllText(Path.Combine(Folder(shop, "OUT"), "order.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?><ORDERS><NUMBER>1</NUMBER></ORDERS>");
			Exchange(_shop);

			// Both files leave OUT, yet the server holds a single document, so the zero-length
			// file was deleted without being sent.
			Assert.Empty(Directory.GetFiles(Folder(shop, "OUT")));
			Assert.Equal("<ORDERS><NUMBER>1</NUMBER></ORDERS>", (string)ServerDocuments().Single().Element("content"));
		}

		[Fact]
		public void A_document_left_new_on_the_server_is_received_once()
		{
			var supplier = Activate(_supplier);
			File.WriteAllText(Path.Combine(Folder(supplier, "OUT"), "desadv.xml"), "<DESADV><NUMBER>5</NUMBER></DESADV>");
			Exchange(_supplier);
			// Set after the supplier's exchange, so it only affects shop's receiving. Shop then
			// leaves the server status at N.
			_settings.ChangeReceiveDocStatus = false;
			var shop = Activate(_shop);
			Exchange(_shop);
			Exchange(_shop);

			// Although the server still offers the document as N on the second exchange, exactly
			// one file appears in IN.
			Assert.Equal("DESADV15.xml", Path.GetFileName(Directory.GetFiles(Folder(shop, "IN")).Single()));
			Assert.Equal("N", (string)ServerDocuments().Single().Element("document-status"));
		}
	}
}
