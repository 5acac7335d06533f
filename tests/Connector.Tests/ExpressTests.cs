/*
 * Runs the Express exchange end to end against a server started by ExpressEdiServer.Program.Start
 * on a free loopback port, with two users whose relations mirror each other, and tests
 * EcodDatabase on its own for relation activity, document rows, status refresh and schema
 * migration. Each test instance gets its own temporary root holding account folders and the
 * server's data folder, and Dispose removes it. In the exchange test the order of calls matters. A
 * first exchange per account brings in the relations, they are switched on, files are put in
 * place, and then each round runs beta before alpha.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Linq;
using Connector.Common;
using ExpressPlatform.Core;
using ExpressPlatform.Core.Interfaces;
using ExpressPlatform.ExpressEDI;
using ExpressPlatform.Settings;
using ExpressPlatform.Settings.Prizma;
using License;
using Ninject;
using Xunit;

namespace Connector.Tests
{
	public class ExpressTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so every test gets a fresh folder named by a
		/// new GUID.
		/// </summary>
		private readonly string _root = Path.Combine(Path.GetTempPath(), "express-tests-" + Guid.NewGuid().ToString("N"));

		public void Dispose()
		{
			// Only IOException is ignored. That includes DirectoryNotFoundException, raised when a
			// test never created the root.
			try { Directory.Delete(_root, true); }
			catch (IOException) { }
		}

		/// <summary>
		/// Each account's Directory is a subfolder of the root named by its login, so two accounts
		/// of one test never share a folder.
		/// </summary>
		private LicenseEDIAccount Account(string login) => new LicenseEDIAccount
		{
			Login = login, Password = "pw", Directory = Path.Combine(_root, login), ExchangePlatform = ExchangePlatform.Express,
		};

		/// <summary>
		/// The relation id given here later appears as the folder suffix, as in ORDERS_1, and as
		/// the database key used by Status.
		/// </summary>
		private static XElement Relation(string id, string partnerIln, string partnerName, string direction, string type) =>
			new XElement("relation", new XElement("relation-id", id), new XElement("partner-iln", partnerIln), new XElement("partner-name", partnerName),
				new XElement("direction", direction), new XElement("document-type", type), new XElement("document-version", "1"),
				new XElement("document-standard", "XML"), new XElement("document-test", "P"), new XElement("description", partnerName + " -> " + type),
				new XElement("test", "0"), new XElement("with-declaration", "false"));

		/// <summary>
		/// Lays out the data root later passed to the server: one folder per login, holding
		/// user.xml with password and ILN and relations.xml with the relation list.
		/// </summary>
		private static void User(string data, string login, string iln, params XElement[] relations)
		{
			Directory.CreateDirectory(Path.Combine(data, login));
			new XElement("user", new XElement("password", "pw"), new XElement("iln", iln)).Save(Path.Combine(data, login, "user.xml"));
			new XElement("relation-response", relations).Save(Path.Combine(data, login, "relations.xml"));
		}

		[Fact]
		public void Exchange_sends_the_out_folder_receives_by_mask_and_brings_back_the_status()
		{
			var data = Path.Combine(_root, "service");
			// Alpha sends ORDERS on relation 1 and receives DESADV on 2. Beta mirrors it,
			// receiving ORDERS on 3 and sending DESADV on 4, so each file sent by one side has a
			// receiving relation on the other.
			User(data, "alpha", "4600000000001", Relation("1", "4600000000002", "Бета", "OUT", "ORDERS"), Relation("2", "4600000000002", "Бета", "IN", "DESADV"));
			User(data, "beta", "4600000000002", Relation("3", "4600000000001", "Альфа", "IN", "ORDERS"), Relation("4", "4600000000001", "Альфа", "OUT", "DESADV"));
			// Port 0 lets the OS pick a free port; the listener is stopped at once so the server
			// can bind that number.
			var socket = new TcpListener(IPAddress.Loopback, 0);
			socket.Start();
			var port = ((IPEndPoint)socket.LocalEndpoint).Port;
			socket.Stop();
			var service = ExpressEdiServer.Program.Start(port, data);
			try
			{
				var kernel = new StandardKernel();
				// OnLoad registers the platform's bindings in the kernel, and every later Get in
				// this test resolves through them.
				new global::ExpressPlatform.ExpressPlatform().OnLoad(kernel);
				var settings = kernel.Get<IExpressSettings>();
				settings.ServerAddress = "http://127.0.0.1:" + port + "/";
				// With this mask a received DESADV whose NUMBER is D5 is saved as DESADV_D5_
				// followed by its DATE and .xml, which the first-round assertion checks.
				settings.NameReceivedFileMasksByDocumentType.Add(new DocumentTypeMaskFileName("DESADV", "%DocType%_%DocNumber%_%DocDate%.xml"));
				// A file dropped in this Prizma folder is expected to leave with alpha's exchange
				// and end up in relation 1's sent folder.
				settings.PrizmaSettings = new PrizmaSettings { Enabled = true, Directory = Path.Combine(_root, "prizma") };
				var alpha = Account("alpha");
				var beta = Account("beta");

				void Exchange(ILicenseEDIAccount account)
				{
					// A fresh router is taken for each call and disposed when its exchange ends.
					using (var router = kernel.Get<IRouterFactory>().Get(account, ExchangePlatform.Express))
						router.Exchange(CancellationToken.None);
				}

				// Single fails unless all documents of the relation share exactly one status, and
				// also when the relation has none.
				string Status(ILicenseEDIAccount account, string relationId) =>
					kernel.Get<IEcodDatabaseUIFactory>().Get(account).GetDocMetaDataForRelation(relationId).Select(x => x.Status).Distinct().Single();

				// Relations come inactive; they are switched on as the settings form does.
				foreach (var account in new[] { alpha, beta })
				{
					// The first exchange brings the relations into the account's database; they
					// arrive inactive and must be switched on before any file moves.
					Exchange(account);
					var database = kernel.Get<IEcodDatabaseUIFactory>().Get(account);
					foreach (var relation in database.GetRelationsThisAttribute("ALL", false))
						database.RefreshRelationSetting(relation.Id, "UTF-8", relation.Path, true, false);
				}

				// The layout is account folder, partner ILN, direction, then document type joined
				// to relation id. Writing here fails unless the first exchange created the folder.
				var ordersOut = Path.Combine(alpha.Directory, "4600000000002", "OUT", "ORDERS_1");
				File.WriteAllText(Path.Combine(ordersOut, "order.xml"), "<?xml version=\"1.0\"?><ORDERS><NUMBER>77</NUMBER><DATE>2024-03-05</DATE></ORDERS>");
				Directory.CreateDirectory(settings.PrizmaSettings.Directory);
				File.WriteAllText(Path.Combine(settings.PrizmaSettings.Directory, "ORDERS_4600000000002_2.xml"), "<ORDERS><NUMBER>78</NUMBER></ORDERS>");
				File.WriteAllText(Path.Combine(beta.Directory, "4600000000001", "OUT", "DESADV_4", "desadv.xml"), "<DESADV><NUMBER>D5</NUMBER><DATE>2024-03-06</DATE></DESADV>");
				// Beta runs first so its DESADV is already on the server when alpha's pass sends
				// ORDERS and receives in the same call.
				Exchange(beta);
				Exchange(alpha);

				Assert.False(File.Exists(Path.Combine(ordersOut, "order.xml")));
				Assert.True(File.Exists(Path.Combine(ordersOut, "sent", "order.xml")));
				Assert.Empty(Directory.GetFiles(settings.PrizmaSettings.Directory));
				Assert.True(File.Exists(Path.Combine(ordersOut, "sent", "ORDERS_4600000000002_2.xml")));
				Assert.Equal("<DESADV><NUMBER>D5</NUMBER><DATE>2024-03-06</DATE></DESADV>",
					File.ReadAllText(Path.Combine(alpha.Directory, "4600000000002", "IN", "DESADV_2", "DESADV_D5_2024-03-06.xml")));
				// Beta ran before alpha sent anything, so it has not fetched the order and the
				// server still reports N for relation 1.
				Assert.Equal("Ecod: N Новый", Status(alpha, "1"));

				// In the second round beta receives both orders, and alpha's pass afterwards
				// brings back the changed status.
				Exchange(beta);
				Exchange(alpha);

				// Directory order is not fixed, so contents are sorted before comparing. Both the
				// folder file and the Prizma file must arrive.
				Assert.Equal(new[] { "<ORDERS><NUMBER>77</NUMBER><DATE>2024-03-05</DATE></ORDERS>", "<ORDERS><NUMBER>78</NUMBER></ORDERS>" },
					Directory.GetFiles(Path.Combine(beta.Directory, "4600000000001", "IN", "ORDERS_3")).Select(File.ReadAllText).OrderBy(x => x));
				Assert.Equal("Ecod: R Прочитан получателем", Status(alpha, "1"));
			}
			finally
			{
				service.Close();
			}
		}

		[Fact]
		public void Database_keeps_new_relations_inactive_and_deletes_a_relation_with_its_files()
		{
			// The database is built straight from an account with no server, so only the storage
			// rules are tested.
			using (var database = new EcodDatabase(Account("gamma")))
			{
				database.AddRelation(new EcodRelation { Id = "7", PartnerIln = "1", PartnerName = "П", Direction = "OUT", DocumentType = "ORDERS", Path = Path.Combine(_root, "out"), WithDeclaration = true });

				var relation = database.GetRelations().Single();
				// AddRelation leaves the relation inactive. WithDeclaration keeps the given value,
				// and Encoding, not set here, comes back as UTF-8.
				Assert.False(relation.Activity);
				Assert.True(relation.WithDeclaration);
				Assert.Equal("UTF-8", relation.Encoding);
				// With true as the second argument only active relations match, so this stays
				// empty until SetRelationActivity.
				Assert.Empty(database.GetRelationsThisAttribute("OUT", true));

				database.SetRelationActivity("7", true);
				Assert.Single(database.GetRelationsThisAttribute("OUT", true));
				Assert.Empty(database.GetRelationsThisAttribute("IN", false));

				// LastFileId starts at 0 on an empty database, and one added document makes it 1.
				Assert.Equal(0, database.LastFileId);
				database.AddDocumentAndDocumentStatus(new ListPBResponseCntDocumentstatusitem { trackingid = "T1", submissiondate = "2024-03-05T10:00:00", documentstatus = "N", documentstatusdescription = "Новый" },
					Path.Combine(_root, "out", "sent", "a.xml"), "7");
				Assert.Equal(1, database.LastFileId);
				Assert.True(database.DocumentExist("T1"));

				// Deleting a relation also removes its documents, so the tracking id is no longer
				// found.
				database.DelRelation("7");
				Assert.Empty(database.GetRelations());
				Assert.False(database.DocumentExist("T1"));
			}
		}

		[Fact]
		public void Database_records_the_server_status_of_a_sent_file_and_refreshes_it_when_it_changes()
		{
			using (var database = new EcodDatabase(Account("delta")))
			{
				var relation = new Relation { Id = "8", Direction = "OUT", DocumentType = "ORDERS", Encoding = "UTF-8", Path = Path.Combine(_root, "out8") };
				database.AddRelation(relation);
				// The submission date cannot be parsed, yet the document is still stored.
				var item = new ListPBResponseCntDocumentstatusitem { trackingid = "T2", submissiondate = "не дата", documentstatus = "N", documentstatusdescription = "Новый" };
				database.AddDocumentAndDocumentStatus(item, Path.Combine(_root, "out8", "sent", "b.xml"), "8");

				var document = database.GetDocMetaDataForRelation("8").Single();
				// Until a server status is applied, the row shows the connector's own loaded text,
				// which ends with a space.
				Assert.Equal("СФЕРА Коннектор: Загружен ", document.Status);
				Assert.Equal("T2", document.TrackerID);

				item.documentstatus = "R";
				item.documentstatusdescription = "Прочитан получателем";
				// The refreshed status is Ecod: followed by the code and the description,
				// separated by spaces.
				database.RefreshSendedFileStatus(item, relation);
				Assert.Equal("Ecod: R Прочитан получателем", database.GetDocMetaDataForRelation("8").Single().Status);
			}
		}

		[Fact]
		public void Database_of_an_older_version_is_migrated()
		{
			var account = Account("epsilon");
			// Builds an older schema by hand. Relations has no WithDeclaration column, and
			// user_version stays at SQLite's default of 0.
			using (var connection = new SQLiteConnection("Data Source=" + account.EcodDbName))
			{
				connection.Open();
				using (var command = new SQLiteCommand("CREATE TABLE Relations (Id TEXT PRIMARY KEY, PartnerIln TEXT, PartnerName TEXT, Direction TEXT, DocumentType TEXT, DocumentVersion TEXT, DocumentStandard TEXT, DocumentTest TEXT, Description TEXT, Test TEXT, Form TEXT, Encoding TEXT, Activity BOOLEAN, Directory TEXT);" +
					"CREATE TABLE Files (Id INTEGER PRIMARY KEY, TrackingId TEXT, RelationId TEXT, FilePath TEXT, FileName TEXT);" +
					"CREATE TABLE FilesStatus (FileId INTEGER, Time DATETIME, Status TEXT, StatusDescription TEXT);" +
					"INSERT INTO Relations VALUES ('9', '1', 'П', 'IN', 'DESADV', '1', 'XML', 'P', '', '0', '', 'UTF-8', 1, '');", connection))
					command.ExecuteNonQuery();
			}

			using (var database = new EcodDatabase(account))
			{
				var relation = database.GetRelations().Single();
				// Opening the old file migrates it and keeps existing values: Activity stays true,
				// WithDeclaration reads false and user_version becomes 3.
				Assert.True(relation.Activity);
				Assert.False(relation.WithDeclaration);
			}
			using (var connection = new SQLiteConnection("Data Source=" + account.EcodDbName))
			{
				connection.Open();
				using (var command = new SQLiteCommand("PRAGMA user_version;", connection))
					Assert.Equal(3L, command.ExecuteScalar());
			}
		}
	}
}
